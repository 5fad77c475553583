using UnityEngine;

public class NetworkIcon : MonoBehaviour
{
    private const string IconAnimationName = "runFlont";

    public TextMeshHelper m_NetworkingText;

    public exSpriteAnimation m_IconAnimation;

    // Use this for initialization
    void Start()
    {
        // The connecting text is set once, when the icon first starts.
        m_NetworkingText.SetTextByKeyString ("CONNECTING_MESSAGE", false);
    }

    private void Update()
    {
        // This restarts the animation whenever it stops, so the icon keeps looping while this
        // object is active.
        if (!m_IconAnimation.IsPlaying(IconAnimationName))
        {
            m_IconAnimation.Play(IconAnimationName);
        }
    }
}
