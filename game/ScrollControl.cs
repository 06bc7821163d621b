using UnityEngine;

public delegate void ScrollValueChangedCallBack(float newValue);

/// <summary>
/// The shop's ship list: a vertical drag moves it between its two ends and reports 0 at the top
/// end and 1 at the bottom end.
/// </summary>
public class ScrollControl : MonoBehaviour
{
	public ScrollValueChangedCallBack onScrollValueChangedCallBack;
	public bool disabled = false;
	public float topPosY;		// the list's y when its first ships show
	public float bottomPosY;	// the list's y when its last ships show

	private bool dragging = false;
	private float lastTouchY;

	// Update is called once per frame
	void Update ()
	{
		if (disabled)
		{
			dragging = false;
			return;
		}

		if (Input.GetMouseButtonDown(0))
		{
			dragging = true;
			lastTouchY = Camera.main.ScreenToWorldPoint(Input.mousePosition).y;
			return;
		}
		if (!dragging)
		{
			return;
		}
		if (!Input.GetMouseButton(0))
		{
			dragging = false;
			return;
		}

		float touchY = Camera.main.ScreenToWorldPoint(Input.mousePosition).y;
		Vector3 pos = transform.localPosition;
		pos.y = Mathf.Clamp(pos.y + touchY - lastTouchY, topPosY, bottomPosY);
		lastTouchY = touchY;
		transform.localPosition = pos;

		if (onScrollValueChangedCallBack != null)
		{
			onScrollValueChangedCallBack((pos.y - topPosY) / (bottomPosY - topPosY));
		}
	}
}
