/*
 * Keeps at most one of the listed game-state objects active. gameStateEnumList and gameStateList
 * are parallel arrays, and SwitchState activates the object at the index whose enum matches.
 * mInstance is set in Start, after every state object has been deactivated.
 */
using UnityEngine;

public class GameLogic : MonoBehaviour {
	public EGameState[] gameStateEnumList;
	public GameObject[] gameStateList;
	public EGameState firstGameState;

	public static GameLogic mInstance = null;

	private GameObject curGameState;
	public int score;

	void Awake()
	{

	}

	// Use this for initialization
	void Start ()
	{
		mInstance = this;
	
		for(int i = 0; i < gameStateList.Length; i ++)
		{
			gameStateList[i].SetActive(false);
		}
		curGameState = null;

		SwitchState (firstGameState);
	}

	public void SwitchState(EGameState state)
	{
		if (curGameState != null) {
			curGameState.SetActive(false);
		}
		// If no entry matches, no state is activated and curGameState still refers to the object
		// just deactivated.
		for (int i = 0; i < gameStateEnumList.Length; i ++) {
			if(gameStateEnumList[i] == state)
			{
				gameStateList[i].SetActive(true);
				curGameState = gameStateList[i];
				break;
			}
		}
	}

	public EGameState GetCurState()
	{
		return curGameState.GetComponent<GameState> ().gameState;
	}
}
