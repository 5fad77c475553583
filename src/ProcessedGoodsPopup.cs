using UnityEngine;

public class ProcessedGoodsPopup : MonoBehaviour {

	public static ProcessedGoodsPopup sInstance;
	
	public exSpriteFont m_GrowTime;	// 추출시간
	public exSprite[] m_Materials;	// 재료
	 
	
	private float			m_DialogPos_X;
	private float			m_DialogPos_Y;
	private float			m_ScreenWidth;
	private float			m_ScreenHeight;
	
	Vector3	aInputPosition 	= new Vector3();
		
	void Awake() {
		sInstance = this;
	}

	void Start() {
		m_ScreenWidth 	= Screen.width;
		m_ScreenHeight 	= Screen.height;
	}
	
	void Update() {
		SetDialogPosition();
	}
	
	/// <summary>
	/// Keeps the last touch or mouse position when nothing is pressed, so the popup stays where it
	/// was instead of jumping.
	/// </summary>
	private void SetDialogPosition() {
		if (Input.touchCount > 0) {
			aInputPosition	= (Vector3)(Input.GetTouch (0).position);
		} else if (Input.GetMouseButton (0)) {
			aInputPosition 	= Input.mousePosition;
		} 
		
		// Thresholds are screen fractions: a touch at x=100 on a 1000-wide screen (0.1) pushes the
		// popup 260 right so it stays on screen.
		if (aInputPosition.x / m_ScreenWidth < 0.2f) {
			m_DialogPos_X = 260;
		} else if (aInputPosition.x / m_ScreenWidth < 0.8f) {
			m_DialogPos_X = 0;
		} else {
			m_DialogPos_X = -250;
		}
		
		// Screen y grows upward, so a touch in the upper half drops the popup below the finger and
		// a lower touch lifts it above.
		if (aInputPosition.y / m_ScreenHeight > 0.5f) {
			m_DialogPos_Y = -50;
		} else {
			m_DialogPos_Y = 250;
		}
		sInstance.transform.localPosition = new Vector3(m_DialogPos_X, m_DialogPos_Y, -10);
	}
	
	public void SetItemDetail(int itemIndex) {
		ItemListParam aItemList	= GameController.sInstance.m_ItemList;
		
		m_GrowTime.text = ConvertTimer((int)aItemList.Param[itemIndex].WaitTime);
		
		// Material sprites are found by offset from "Item000", so atlas order must follow ItemList
		// order.
		int spriteIndex = m_Materials[0].atlas.GetIndexByName("Item000");
		
		// Slots fill in order and the first NONE hides every later slot; if Material_0 is NONE, no
		// slot is changed and earlier visibility stays.
		if (aItemList.Param[itemIndex].Material_0 != ItemList.NONE) {
			m_Materials[0].gameObject.SetActive(true);
			m_Materials[0].SetSprite(m_Materials[0].atlas, spriteIndex + (int)aItemList.Param[itemIndex].Material_0, false);
			
			SetItemCount(m_Materials[0], aItemList.Param[itemIndex].Material_0, aItemList.Param[itemIndex].MaterialCount_0);
			
			if (aItemList.Param[itemIndex].Material_1 != ItemList.NONE) {
				m_Materials[1].gameObject.SetActive(true);
				m_Materials[1].SetSprite(m_Materials[1].atlas, spriteIndex + (int)aItemList.Param[itemIndex].Material_1, false);
				
				SetItemCount(m_Materials[1], aItemList.Param[itemIndex].Material_1, aItemList.Param[itemIndex].MaterialCount_1);
				
				if (aItemList.Param[itemIndex].Material_2 != ItemList.NONE) {
					m_Materials[2].gameObject.SetActive(true);
					m_Materials[2].SetSprite(m_Materials[2].atlas, spriteIndex + (int)aItemList.Param[itemIndex].Material_2, false);
					
					SetItemCount(m_Materials[2], aItemList.Param[itemIndex].Material_2, aItemList.Param[itemIndex].MaterialCount_2);
					
					if (aItemList.Param[itemIndex].Material_3 != ItemList.NONE) {
						m_Materials[3].gameObject.SetActive(true);
						m_Materials[3].SetSprite(m_Materials[3].atlas, spriteIndex + (int)aItemList.Param[itemIndex].Material_3, false);
						
						SetItemCount(m_Materials[3], aItemList.Param[itemIndex].Material_3, aItemList.Param[itemIndex].MaterialCount_3);
					} else {
						m_Materials[3].gameObject.SetActive(false);
					}
				} else {
					m_Materials[2].gameObject.SetActive(false);
					m_Materials[3].gameObject.SetActive(false);
				}
			} else {
				m_Materials[1].gameObject.SetActive(false);
				m_Materials[2].gameObject.SetActive(false);
				m_Materials[3].gameObject.SetActive(false);
			}
		}
	}
	
	
	/// <summary>
	/// The owned count turns red when it is below the needed count, and stays white when it is
	/// equal or higher.
	/// </summary>
	private void SetItemCount(exSprite material, ItemList item, int needCount)
	{
		int	itemCount		= PlayerController.GetItemCount(item);
		material.transform.FindChild("need").GetComponent<exSpriteFont>().text = needCount.ToString();
		
		exSpriteFont numFont		= material.transform.FindChild("count").GetComponent<exSpriteFont>();
	
		if (itemCount < needCount) {
			numFont.topColor = Color.red;
			numFont.botColor = Color.red;
		} else {
			numFont.topColor = Color.white;
			numFont.botColor = Color.white;
		}
		
		numFont.text	= PlayerController.GetItemCount(item).ToString();
	}
	
	/// <summary>
	/// Example: 3725 s gives hour 1, min 2, sec 5, shown as "01:02:05"; under an hour only mm:ss is
	/// shown.
	/// </summary>
	private string ConvertTimer(int s) {
		int sec, min, hour;
		sec = s;
		min = sec / 60;
		
		if (sec < 60) {
			return "00:" + ZeroCheck(s);
		} else if (sec < 3600) {
			return ZeroCheck(min) + ":" + ZeroCheck(sec - 60 * min);
		} else {
			hour = min / 60;
			min -= 60 * hour;
			
			return ZeroCheck(hour) + ":" + ZeroCheck(min) + ":" + ZeroCheck(sec - 3600 * hour - 60 * min);
		}
	}
	
	/// <summary>
	/// Pads single digits to two characters; negative values also get a leading "0".
	/// </summary>
	private string ZeroCheck(int num) {
		if (num < 10) {
			return "0" + num.ToString();
		} else {
			return num.ToString();
		}
	}
}
