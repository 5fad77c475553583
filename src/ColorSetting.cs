using UnityEngine;

/// <summary>
/// Holds only a color and a root object; it has no behaviour of its own.
/// </summary>
public class ColorSetting : MonoBehaviour {
	
	public Color m_color;

	public GameObject m_RootObject;
}
