using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class BlinkUIText : MonoBehaviour
{
	public Text text;

	// The text turns off and on every interval for the duration, then stays shown.
	public void Blink(float duration, float interval)
	{
		StartCoroutine(BlinkProcess(duration, interval));
	}

	IEnumerator BlinkProcess(float duration, float interval)
	{
		float blinkTime = 0.0f;
		while (blinkTime < duration)
		{
			text.enabled = !text.enabled;
			yield return new WaitForSeconds(interval);
			blinkTime += interval;
		}
		text.enabled = true;
	}
}
