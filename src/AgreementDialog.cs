using UnityEngine;

/// <summary>
/// Terms of use shown on a first play. Agreeing creates the user on the server; BootController
/// waits for that (WebRequest.m_CreateFlag) and then plays the close animation. Touches go through
/// BootController.CheckTouch while no other dialog (e.g. the terms web view) is open.
/// </summary>
public class AgreementDialog : MonoBehaviour
{
    public void OpenAnimation()
    {
        PlayClip("OpenDialog");
    }

    public void CloseAnimation()
    {
        PlayClip("CloseDialog");
    }

    void PlayClip(string clip)
    {
        Animation anim = GetComponent<Animation>();
        if (anim != null && anim[clip] != null)
        {
            anim.Play(clip);
        }
    }

    void Update()
    {
        if (PanelManager.m_CurrentPanel == null && BootController.sInstance != null)
        {
            BootController.sInstance.CheckTouch();
        }
    }

    public void ButtonReleased(ButtonManager iButton)
    {
        switch (iButton.name)
        {
            case "AgreeButton":
                if (!WebRequest.sInstance.m_CreateFlag)
                {
                    WebRequest.sInstance.CreateUserData();
                }
                break;
            case "TermsButton":
                UIController.OpenWebView("/help/terms");
                break;
        }
    }
}
