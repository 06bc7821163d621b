using UnityEngine;
using UnityEngine.UI;

public delegate void CDFinishCallBack();

public class CountDownResume : MonoBehaviour
{
	public Text cdText;
	public int cdSeconds = 3;

	private CDFinishCallBack finishCallBack;
	private float leftTime;

	void OnEnable()
	{
		leftTime = cdSeconds;
		cdText.text = cdSeconds.ToString();
	}

	// Update is called once per frame
	void Update()
	{
		// The game is paused (Time.timeScale is 0) while counting, so the count runs on real time.
		leftTime -= Time.unscaledDeltaTime;
		if ( leftTime > 0.0f )
		{
			cdText.text = Mathf.CeilToInt( leftTime ).ToString();
			return;
		}

		gameObject.SetActive( false );
		if ( finishCallBack != null )
		{
			finishCallBack();
		}
	}

	public void SetCDFinishCallBack( CDFinishCallBack cb )
	{
		finishCallBack = cb;
	}
}
