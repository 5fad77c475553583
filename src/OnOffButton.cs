using UnityEngine;



public class OnOffButton : MonoBehaviour {

    public exSprite m_Button=null;
	
	public exSprite m_Icon=null;

	public GameObject m_OffGroup=null;

	public GameObject m_OnGroup=null;
	
	//ボタンをONにしたときの場所
	public Vector3 m_OnPosition=Vector3.zero;

	//ボタンをOFFにしたときの場所
	public Vector3 m_OffPosition=Vector3.zero;

	//ボタンがOnならTRUE
	public bool m_IsOn = false;

	//ボタン名
	public enum ButtonType{
		SE = 0,
		BGM,
		PUSH,
		STOPPER,
		SECURITY,
		
		NONE
	};

	

	public const string SEICON ="set_switchIcon_1";
	public const string BGMICON ="set_switchIcon_2";
	public const string PUSHICON ="set_switchIcon_3";

	public ButtonType m_ButtonType;
	// Use this for initialization
	void Start () {
		SetButtonType(m_ButtonType);
	}
	
	/// <summary>
	/// Only SE, BGM and PUSH get an icon; the other types keep their current sprite.
	/// </summary>
	public void SetButtonType(ButtonType type){
		int index = 0;
		switch(type){
		case ButtonType.SE:
			index = m_Icon.atlas.GetIndexByName(SEICON);
			break;
		case ButtonType.BGM:
			index = m_Icon.atlas.GetIndexByName(BGMICON);
			break;
		case ButtonType.PUSH:
			index = m_Icon.atlas.GetIndexByName(PUSHICON);
			break;
		}
		if( type != ButtonType.NONE &&
			type != ButtonType.SECURITY &&
			type != ButtonType.STOPPER ){
			if(m_Icon == null || m_Icon.atlas == null){
				return;
			}
			m_Icon.SetSprite(m_Icon.atlas,index,false);
			m_Icon.Commit();
		}
	}

	/// <summary>
	/// On and Off only move the knob and swap the groups; they change no setting.
	/// </summary>
	public void On(){
		m_Button.gameObject.transform.localPosition = m_OnPosition;
		m_OnGroup.SetActive(true);
		m_OffGroup.SetActive(false);

		m_IsOn = true;
	}

	public void Off(){
		m_Button.gameObject.transform.localPosition = m_OffPosition;
		m_OffGroup.SetActive(true);
		m_OnGroup.SetActive(false);
		m_IsOn = false;
	}

	public void toggle(){
        if (m_IsOn == true)
        {
            Off();
        }
        else if (m_IsOn == false)
        {
            On();
        }
    }
}
