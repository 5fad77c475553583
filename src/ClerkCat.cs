using UnityEngine;

/// <summary>
/// Tap clip names are each part's default clip name plus m_TapActionName, so every part needs a
/// clip named that way.
/// </summary>
public class ClerkCat : MonoBehaviour
{
	public Animation[]	m_AnimationParts;
	public string		m_TapActionName = "Tap";
	public Animation	m_TapFinishCheckTarget;

	bool	m_TapActionFlag = false;

	void Start()
	{

	}
	
	// Update is called once per frame
	void Update()
	{
		// Once the tap clip on the check target stops, every part goes back to its default clip.
		if (m_TapActionFlag) {
			if (!m_TapFinishCheckTarget.IsPlaying(m_TapFinishCheckTarget.clip.name + m_TapActionName)) {
				m_TapActionFlag = false;
				for (int i = 0; i < m_AnimationParts.Length; ++i) {
					m_AnimationParts [i].Play (m_AnimationParts [i].clip.name);
				}
			}
		}
	}

	public void TapAction()
	{
		m_TapActionFlag = true;
		for (int i = 0; i < m_AnimationParts.Length; ++i) {
			m_AnimationParts [i].Play (m_AnimationParts [i].clip.name + m_TapActionName);
		}
	}
}
