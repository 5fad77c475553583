using UnityEngine;

/// <summary>
/// Plays a tap animation on every part at once, then returns all parts to their base clip once the
/// check target stops playing its tap clip.
/// </summary>
public class Akindo : MonoBehaviour {

	//Animation Part of Agrey
	public Animation[] m_AnimationParts;
	//Animation for Finishing Check Tapping Action
	public Animation m_TapFinishCheckTarget;
	//Animation Name of Tapping Action
	public string m_TapActionName = "Tap";

	//Flag of Tapping Action
	private bool m_TapActionFlag = false;
	
	void Start () {
	
	}
	
	void Update () {

		//Back to Normal Standing Position when Finishing Tapping Action
		if(m_TapActionFlag && !m_TapFinishCheckTarget.IsPlaying(m_TapFinishCheckTarget.clip.name+m_TapActionName)){
			m_TapActionFlag = false;
			for(int i=0; i<m_AnimationParts.Length; i++){
				m_AnimationParts[i].Play(m_AnimationParts[i].clip.name);
			}
		}


	}
	//Play Tapping Animation
	public void TapAction(){
		m_TapActionFlag = true;
		for(int i=0; i<m_AnimationParts.Length; i++){
			m_AnimationParts[i].Play(m_AnimationParts[i].clip.name+m_TapActionName);
		}
	}
}
