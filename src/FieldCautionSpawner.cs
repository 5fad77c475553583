using UnityEngine;

/// <summary>
/// Put on field objects that answer a tap with a caution text of their own (GameController skips
/// them as drop targets); the text appears m_TextOffset away from the object.
/// </summary>
public class FieldCautionSpawner : MonoBehaviour
{
    public Vector3 m_TextOffset = Vector3.zero;

    public void CreateFieldCaution(Transform target, string text, Color color, int iconCount)
    {
        TouchController.sInstance.CreateFieldCaution(target, text, color, iconCount, target.position + m_TextOffset);
    }
}
