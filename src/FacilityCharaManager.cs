using UnityEngine;

/// <summary>
/// The cat drawn inside a processing facility: ProcessingFacilityManager moves it and plays its
/// run and walk clips on m_ThisAnimation; while working it plays the facility's work clip and
/// shows the materials it handles.
/// </summary>
public class FacilityCharaManager : MonoBehaviour
{
    public exSpriteAnimation m_ThisAnimation;
    // Work clip per facility id.
    public string[] m_WorkAnimationNames;
    public GameObject[] m_Materials;

    public void AllMaterialActiveOnOff(bool active)
    {
        foreach (GameObject material in m_Materials)
        {
            material.SetActive(active);
        }
    }

    public void PlayAnimation(int facilityId)
    {
        m_ThisAnimation.Play(m_WorkAnimationNames[facilityId]);
    }
}
