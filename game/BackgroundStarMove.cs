using UnityEngine;

public class BackgroundStarMove : MonoBehaviour
{
	public float speed = 1.0f;
	public float speedRatio = 1.0f;
	public float loopHeight = 9.6f;	// one background's height; the stars wrap round after it

	private float startY;

	// Use this for initialization
	void Start ()
	{
		startY = transform.localPosition.y;
	}

	// Update is called once per frame
	void Update ()
	{
		Vector3 pos = transform.localPosition;
		pos.y -= speed * speedRatio * Time.deltaTime;
		if ( pos.y <= startY - loopHeight )
		{
			pos.y += loopHeight;
		}
		transform.localPosition = pos;
	}
}
