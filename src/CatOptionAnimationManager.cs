using UnityEngine;

/// <summary>
/// A cat accessory's sprite animation, restarted together with the cat's own animation so the two
/// stay in step.
/// </summary>
public class CatOptionAnimationManager : MonoBehaviour
{
    public void SetAnimation()
    {
        exSpriteAnimation anim = GetComponent<exSpriteAnimation>();
        if (anim != null && gameObject.activeInHierarchy)
        {
            anim.PlayDefault();
        }
    }
}
