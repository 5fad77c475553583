using UnityEngine;

/// <summary>
/// Star shown where a crop or animal is harvested; after fading out it spawns a UI star that flies
/// to the experience gauge and carries the experience to add.
/// </summary>
public class ExperienceStar : MonoBehaviour {

	#region property
	[EnumProperty("ItemList")]
	public ItemListProperty m_GrowItem = (ItemListProperty)ItemList.WHEAT;
	#endregion
	
	/// <summary>
	/// 消滅時にUIのスターを表示するオペブジェ
	/// StarAnimationコンポーネント
	/// </summary>
	public GameObject m_UIStarObj;
	
	/// <summary>
	/// 自らを消す関数呼び出しをするかどうか
	/// true：消す。　
	/// false：オブジェクト側で管理しているので自分では消さない
	/// </summary>
	public bool m_DestroySelfFlag;
	
	/// <summary>
	/// アニメーションを切る処理を呼び出すためのコンポーネント
	/// </summary>
	private EX2D_AlphaAnimation m_AlphaScript;
	
	/// <summary>
	/// 初期化
	/// </summary>
	void Start () {
		
	}

	/// <summary>
	/// 更新
	/// </summary>
	void Update () {
		// m_AlphaScript is set only by StartAlphaAnimation, so nothing happens until that fade
		// starts.
		if(m_AlphaScript != null){
			if(!m_AlphaScript.IsAnimate()){
				SetUIStar ();
				m_AlphaScript = null;
				// Alpha is reset so the object looks normal when it is reactivated later.
				GetComponent<exSprite>().color = Color.white;
				//enabledをfalseにするだけだと、Updateが回り続けるので非アクティブにする
				gameObject.SetActive(false);
			}
		}
	}
	
	/// <summary>
	/// ここからEX2D.AlphaAnimationコンポーネントの関数呼び出し
	/// </summary>
	private void StartAlphaAnimation(){
		exSprite sprite = GetComponent<exSprite>();
		m_AlphaScript = GetComponent<EX2D_AlphaAnimation>();
		// Fade-out speed argument of 0.05.
		m_AlphaScript.SetAnimation(sprite, EX2D_AlphaAnimation.AnimationType.FADE_OUT, (0.05f));
	}
	
	/// <summary>
	/// UIのスターを生成する
	/// </summary>
	public void SetUIStar(){
		GameObject star = (GameObject)Instantiate(m_UIStarObj);
		star.transform.parent = UIController.sInstance.m_ExperienceGauge.transform;
		Vector3 worldPos = GameController.sInstance.m_MainCamera.WorldToScreenPoint(this.transform.position);
		// Converts the position from the game camera to the UI camera so the UI star appears over
		// the harvested object.
		star.transform.position = UIController.sInstance.m_UICamera.ScreenToWorldPoint(new Vector3(worldPos.x, worldPos.y, 0));
		// Z of -6 keeps the UI star in front of the gauge.
		star.transform.localPosition = new Vector3(star.transform.localPosition.x, star.transform.localPosition.y, -6.0f);
		star.GetComponent<UIExpStarAnimation>().m_AddExpItem = GameController.sInstance.m_ItemList.Param[(int)m_GrowItem].ObjectName;
		star.GetComponent<UIExpStarAnimation>().m_AddExpPoint = GameController.sInstance.m_ItemList.Param[(int)m_GrowItem].ExperiencePoint;
		if( this.transform.parent != null ){
			string name = this.transform.parent.name;
			// Animals override the crop experience with a fixed amount based on their parent's
			// clone name: mole 1, crab 2, fish 3, the big variants the same.
			switch(name){
			case "Mole(Clone)" :
			case "BigMole(Clone)" :
				star.GetComponent<UIExpStarAnimation>().m_AddExpPoint = 1;
				star.GetComponent<UIExpStarAnimation>().m_AddExpItemSpecial = "Animal_"+name;
				break;
			case "Crab(Clone)" :
			case "BigCrab(Clone)" :
				star.GetComponent<UIExpStarAnimation>().m_AddExpPoint = 2;
				star.GetComponent<UIExpStarAnimation>().m_AddExpItemSpecial = "Animal_"+name;
				break;
			case "Fish(Clone)" :
			case "BigFish(Clone)" :
				star.GetComponent<UIExpStarAnimation>().m_AddExpPoint = 3;
				star.GetComponent<UIExpStarAnimation>().m_AddExpItemSpecial = "Animal_"+name;
				break;
			}
		}
		// Destroy is called only when this object manages its own lifetime; otherwise the owner
		// removes it.
		if(this.m_DestroySelfFlag){
			Destroy (this.gameObject);
		}
	}
	
}
