using UnityEngine;

public class DingPlayer : MonoBehaviour
{
	public AudioSource ding1;

	// Called on every frame of a count-up; a ding still sounding is not restarted.
	public void PlayDing1()
	{
		if (!ding1.isPlaying)
		{
			ding1.Play();
		}
	}
}
