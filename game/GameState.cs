using UnityEngine;

public class GameState : MonoBehaviour {
	public long updatedTimes;
	public double stateTime;
	public EGameState gameState;
	// Use this for initialization
	void Start ()
	{
		updatedTimes = 0;
		stateTime = 0.0f;
	}
	
	// Update is called once per frame
	void Update ()
	{
		// The counters build up from Start and are not reset when the object is re-enabled.
		updatedTimes ++;
		stateTime += Time.deltaTime;
	}
}
