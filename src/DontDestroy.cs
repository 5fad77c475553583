using UnityEngine;

public class DontDestroy : MonoBehaviour {
	/// <summary>
	/// Keeps this object and its children across scene loads. A scene that loads again adds another
	/// copy.
	/// </summary>
	void Awake() {
		DontDestroyOnLoad( gameObject );
	}
}
