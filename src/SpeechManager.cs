using System.Collections;
using UnityEngine;

/// <summary>
/// A cat's speech bubble in the tutorial. It shows the text of its key after a delay, and closes
/// when tapped or after m_ShowTime, handing its object to the callback. A new bubble closes the
/// one still open.
/// </summary>
public class SpeechManager : MonoBehaviour
{
    static SpeechManager sCurrent;

    public TextMeshHelper m_Text;
    public float m_ShowTime = 4f;

    TutorialController.SpeechCallBack m_Callback;
    Camera m_UICamera;

    public void SetParam(TutorialController.SpeechCallBack callback, string speechId, Camera uiCamera, float delay)
    {
        if (sCurrent != null && sCurrent != this)
        {
            sCurrent._Close();
        }
        sCurrent = this;
        m_Callback = callback;
        m_UICamera = uiCamera;
        m_Text.SetTextByKeyString(speechId, true);
        StartCoroutine(_Speak(delay));
    }

    IEnumerator _Speak(float delay)
    {
        _SetVisible(false);
        if (delay > 0f)
        {
            yield return new WaitForSeconds(delay);
        }
        _SetVisible(true);
        yield return null;
        for (float t = 0f; t < m_ShowTime && !_IsTapped(); t += Time.deltaTime)
        {
            yield return null;
        }
        _Close();
    }

    bool _IsTapped()
    {
        RaycastHit hit;
        return Input.GetMouseButtonDown(0)
            && Physics.Raycast(m_UICamera.ScreenPointToRay(Input.mousePosition), out hit)
            && hit.transform.IsChildOf(transform);
    }

    void _SetVisible(bool visible)
    {
        foreach (Transform child in transform)
        {
            child.gameObject.SetActive(visible);
        }
    }

    void _Close()
    {
        if (sCurrent == this)
        {
            sCurrent = null;
        }
        TutorialController.SpeechCallBack callback = m_Callback;
        m_Callback = null;
        if (callback != null)
        {
            callback(gameObject);
        }
        Destroy(gameObject);
    }

    public static void ResetStaticValues()
    {
        sCurrent = null;
    }
}
