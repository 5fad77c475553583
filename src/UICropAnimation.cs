using UnityEngine;

/// <summary>
/// A harvested crop's icon flying into the storage icon it is parented to: it shrinks on the way,
/// then hides, shakes the storage icon and destroys itself.
/// </summary>
public class UICropAnimation : MonoBehaviour
{
    public Vector3 m_GoalPosition = new Vector3(0f, 0f, 1f);
    public float m_Speed = 1.2f;

    float m_Time;
    Vector3 m_StartPosition;
    Vector2 m_StartScale;
    exSprite m_Sprite;
    bool m_Arrived;

    public void SetCropItemSprite(ItemList item)
    {
        ItemIconSprite icon = GetComponent<ItemIconSprite>();
        if (icon != null)
        {
            icon.SetSprite(item);
        }
    }

    void Start()
    {
        m_Sprite = GetComponent<exSprite>();
        m_StartPosition = transform.localPosition;
        m_StartScale = m_Sprite.scale;
    }

    void Update()
    {
        m_Time += Time.deltaTime * m_Speed;
        transform.localPosition = Vector3.Lerp(m_StartPosition, m_GoalPosition, m_Time);
        m_Sprite.scale = Vector2.Lerp(m_StartScale, m_StartScale * 0.5f, m_Time);
        if (m_Time < 1f || m_Arrived)
        {
            if (m_Time > 2f)
            {
                Destroy(gameObject);
            }
            return;
        }
        m_Arrived = true;
        m_Sprite.color = Color.clear;
        Animation shake = transform.parent != null ? transform.parent.animation : null;
        if (shake != null && shake["StrageIconShake"] != null)
        {
            shake.Play("StrageIconShake");
        }
    }
}
