/*
 * Scales and moves a 2D object in Awake, relative to a reference width-to-height aspect of 2/3. It
 * multiplies x and y scale by the current aspect over 2/3. It can then move a sprite so one of its
 * bounds sits on an edge of the main camera's view. Last, it shifts the local position by an
 * amount interpolated between zero at 2/3 and a set offset at 9:16. With useOffsetOnly set, only
 * that last shift runs.
 */
using UnityEngine;

public class UIAdapter : MonoBehaviour 
{
	public enum EKeepRatioType   // 尺寸保持类型
	{
		EKRT_AUTO = 0,
		EKRT_KeepWidth,
		EKRT_KeepHeight,
	}

	public enum EStickToEdgeType // 外边框对齐类型
	{
		ESTET_None = 0,
		ESTET_Left,
		ESTET_Right,
		ESTET_Top,
		ESTET_Down,
	}

	static float initialScreenRatio = 2f/3f;	// 3:2
	static float _9_16_ScreenRatio = 9f/16f;

	static Vector3 curScaleRatio = new Vector3( 1 , 1 , 1 );	//当前缩放值

	public EKeepRatioType keepRatioType;	// 尺寸保持类型
	public bool keepPosX = false;
	public bool adaptSimpleObject = false;
	public EStickToEdgeType stickToH = EStickToEdgeType.ESTET_None;	// 水平方向边缘对齐
	public EStickToEdgeType stickToV = EStickToEdgeType.ESTET_None;	// 垂直方向边缘对齐
	public bool useOffsetOnly = false;	//只用偏移量，防止重复适配
	public float offsetXWhenRatio9_16 = 0.0f; 	// 在16：9时的位置偏移
	public float offsetYWhenRatio9_16 = 0.0f;	// 在16：9时的位置偏移
	public bool alreadyAdapted = false;

	// Use this for initialization
	void Awake () 
	{
		// Scaling runs before sticking because it changes the renderer bounds that StickSprite
		// measures.
		if ( !useOffsetOnly )
		{
			AdaptGameObject();
			StickSprite();
		}
		SetOffset();
		alreadyAdapted = true;
	}

	// 对贴图对象进行自适应
	void AdaptGameObject()
	{
		float ratio = Screen.width * 1f/ Screen.height;
		// Example: 1080x1920 gives 0.5625 / 0.6667 = 0.84375, so an x scale of 2 becomes about
		// 1.69.
		float ratioVal = ratio / initialScreenRatio;
		
		curScaleRatio.x = ratioVal;
		curScaleRatio.y = ratioVal;
		curScaleRatio.z = ratioVal;

		transform.localScale = new Vector3( transform.localScale.x * ratioVal , transform.localScale.y * ratioVal , transform.localScale.z );
	}

	//设置对象与前个边缘对齐（只对Sprite 有效）
	void  StickSprite()
	{
		// An object without a SpriteRenderer or sprite is not moved here; the offset still
		// applies.
		SpriteRenderer renderer = GetComponent<SpriteRenderer>();
		if ( renderer == null )
		{
			return;
		}

		if ( renderer.sprite == null )
		{
			return;
		}

		float offsetVal = 0.0f;
		Vector3 worldPos;
		Vector3 maxPoint;
		Vector3 screenMaxPoint;
		Vector3 screenPos;
		float NDW;

		Vector3 pos = transform.position;
		switch( stickToH )
		{
		case EStickToEdgeType.ESTET_None:break;
		case EStickToEdgeType.ESTET_Left:
			worldPos = transform.position;
			maxPoint = renderer.bounds.min;
			screenPos = Camera.main.WorldToScreenPoint( worldPos );
			screenMaxPoint = Camera.main.WorldToScreenPoint( maxPoint );
			// ( worldPosx - worldModelMaxx ) / ( screenX - screenModelMaxx )
			// ( offestVal - 0 ) / ( screenX - 0 )
			offsetVal = screenMaxPoint.x * ( ( maxPoint.x - worldPos.x ) / ( screenMaxPoint.x - screenPos.x ) );
			pos.x -= offsetVal;
			transform.position = pos;
			break;
		case EStickToEdgeType.ESTET_Right:
			worldPos = transform.position;
			maxPoint = renderer.bounds.max;
			screenPos = Camera.main.WorldToScreenPoint( worldPos );
			screenMaxPoint = Camera.main.WorldToScreenPoint( maxPoint );
			NDW = Camera.main.pixelWidth ; //NormalDeviceWidth
			// Same factor applied to the pixels between the right bound and the camera's pixel
			// width, so the bound lands on the right edge.
			offsetVal = ( NDW - screenMaxPoint.x ) * ( ( maxPoint.x - worldPos.x ) / ( screenMaxPoint.x - screenPos.x ) );
			pos.x += offsetVal;
			transform.position = pos;
			break;
		}

		switch( stickToV )
		{
		case EStickToEdgeType.ESTET_None:break;
		case EStickToEdgeType.ESTET_Top:
			worldPos = transform.position;
			maxPoint = renderer.bounds.max;
			screenPos = Camera.main.WorldToScreenPoint( worldPos );
			screenMaxPoint = Camera.main.WorldToScreenPoint( maxPoint );
			NDW = Camera.main.pixelHeight ;
			offsetVal = ( NDW - screenMaxPoint.y ) * ( ( maxPoint.y - worldPos.y ) / ( screenMaxPoint.y - screenPos.y ) );
			pos.y += offsetVal;
			transform.position = pos;
			break;
		case EStickToEdgeType.ESTET_Down:
			worldPos = transform.position;
			maxPoint = renderer.bounds.min;
			screenPos = Camera.main.WorldToScreenPoint( worldPos );
			screenMaxPoint = Camera.main.WorldToScreenPoint( maxPoint );
			// ( worldPosx - worldModelMaxx ) / ( screenX - screenModelMaxx )
			// ( offestVal - 0 ) / ( screenX - 0 )
			offsetVal = screenMaxPoint.y * ( ( maxPoint.y - worldPos.y ) / ( screenMaxPoint.y - screenPos.y ) );
			pos.y -= offsetVal;
			transform.position = pos;
			break;

		}
	}

	// 设置偏移值
	void SetOffset()
	{
		float ratio = Screen.width * 1f/ Screen.height;

		Vector3 localPos = transform.localPosition;
		// Example: offsetXWhenRatio9_16 = 0.5 at an aspect of 0.6 adds 0.5 * (0.6 - 0.6667) /
		// (0.5625 - 0.6667), about 0.32; aspects outside the two points extrapolate.
		localPos.x += ( ratio - initialScreenRatio ) * offsetXWhenRatio9_16 / ( _9_16_ScreenRatio - initialScreenRatio );
		localPos.y += ( ratio - initialScreenRatio ) * offsetYWhenRatio9_16 / ( _9_16_ScreenRatio - initialScreenRatio );
		transform.localPosition = localPos;
	}

	// 对一个值进行自适应
	static float AdaptValue( float value3_2 , float value16_9 )
	{
		float ratio = Screen.width * 1f/ Screen.height;
		// Same interpolation for one value: 10 at 2/3 and 8 at 9:16 returns 8 when the aspect is
		// 0.5625.
		return value3_2 + ( ratio - initialScreenRatio ) * ( value16_9 - value3_2 ) / ( _9_16_ScreenRatio - initialScreenRatio );
	}


}
