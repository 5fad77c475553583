using UnityEngine;

/// <summary>
/// Grow-time bubble for the item named by the parent object; shown while touched and dragged beside
/// the finger.
/// </summary>
public class ItemPopup : MonoBehaviour
{
	#region UIElements
	exSpriteBorder m_Border;
	public exSpriteFont m_GrowTime;
	public exSprite m_Clock;
	#endregion

	public static ItemPopup sInstance;

	void Awake()
	{
		sInstance = this;
	}
	
	void Start()
	{
		m_Border = gameObject.GetComponent <exSpriteBorder>();

		SetGrowTime();

		m_ScreenWidth = Screen.width;
		m_ScreenHeight = Screen.height;
	}

	void Update()
	{
		if  (m_Border.enabled)
		{			
			// Hides the bubble once another object has been touched last.
			if ( PanelManager.sInstance.m_LastTouchObj != ( transform.parent.gameObject))
			{
				SwitchVisibility( false);
			}
		}
	}

#region Button Function
	Vector3 aInputPosition;
	Vector3 m_InitMousePos;
	float m_DialogPos_X;
	float m_DialogPos_Y;
	float m_ScreenWidth;
	float m_ScreenHeight;
	
	void SetTouchPos()
	{
		if( Input.touchCount > 0)
		{
			aInputPosition = Input.GetTouch ( 0).position;
		} else if ( Input.GetMouseButton ( 0)) {
			aInputPosition = Input.mousePosition;
		}
	}
	
	void SetDialogPos()
	{
		// Places the bubble on the side away from the touch, e.g. a touch at 30% of width puts it
		// right at x 330.
		if ( ( aInputPosition.x  /  m_ScreenWidth) < 0.4f) {
			m_DialogPos_X = 330f;
		}else {
			m_DialogPos_X = -150f;
		}
		if ( ( aInputPosition.y / m_ScreenHeight) < 0.3f) {
			m_DialogPos_Y = 220f;
		} else if (( aInputPosition.y / m_ScreenHeight) < 0.7f) {
			m_DialogPos_Y = 0f ;
		} else {
			m_DialogPos_Y = -200f;
		}
	}
	
	public void ButtonPressed(ButtonManager iButton)
	{
		SetTouchPos ();
		SetDialogPos ();

		SwitchVisibility( true);

		m_InitMousePos = aInputPosition;
		transform.localPosition = new Vector3 (m_DialogPos_X, m_DialogPos_Y, -30f);
	}
	
	public void ButtonScrolled(ButtonManager iButton)
	{
		SetTouchPos ();
		SetDialogPos ();

		if( !m_Border.enabled	)
		{
			m_InitMousePos = Input.mousePosition;
			transform.localPosition = new Vector3 (m_DialogPos_X, m_DialogPos_Y, -30f);
			SwitchVisibility( true);
		}
		else
		{
			// Follows the drag by shifting the base position by the finger's movement since the
			// press.
			transform.localPosition = new Vector3 (m_DialogPos_X, m_DialogPos_Y, -30f) - (m_InitMousePos - aInputPosition);
		}
	}
	
	public void ButtonReleased(ButtonManager iButton)
	{	
		SwitchVisibility( false);
	}
#endregion
	void SetGrowTime()
	{
		ItemListParam	itemParam = GameController.sInstance.m_ItemList;

		// The parent's name must exactly match an ItemList member, or Enum.Parse throws.
		m_GrowTime.text = ConvertTimer((int)itemParam.Param[(int)System.Enum.Parse(typeof(ItemList), transform.parent.name)].WaitTime);
	}

	/// <summary>
	/// Formats seconds as mm:ss under an hour and hh:mm:ss otherwise; e.g. 3725 gives "01:02:05",
	/// 75 gives "01:15".
	/// </summary>
	string ConvertTimer(int s)
	{
		int m = s / 60;
		if (s < 60)
		{
			return "00:" + ZeroCheck(s);
		}
		if (s < 3600)
		{
			return ZeroCheck(m) + ":" + ZeroCheck(s - 60 * m);
		}
		else
		{
			int h = m / 60;
			m -= 60 * h;
			return ZeroCheck(h) + ":" + ZeroCheck(m) + ":" + ZeroCheck(s % 60);
		}
	}

	string ZeroCheck(int num)
	{
		if (num < 10)
		{
			return "0" + num.ToString();
		}
		return num.ToString();
	}

	void SwitchVisibility(bool e)
	{
		m_Border.enabled = e;
		m_GrowTime.enabled = e;
		m_Clock.enabled = e;
	}
}
