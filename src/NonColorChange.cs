using UnityEngine;

/// <summary>
/// Marks a sprite that keeps its own colour: when its object blinks or is tapped it is tinted
/// like the rest, then ObjectManager puts m_DefaultColor back instead of white.
/// </summary>
public class NonColorChange : MonoBehaviour
{
    public Color m_DefaultColor = Color.white;
}
