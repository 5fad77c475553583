using UnityEngine;

/// <summary>
/// Has no behaviour of its own; Start and Update are empty.
/// </summary>
public class SpecialItemInfo : MonoBehaviour {

	void Start () {
	}

	void Update () {
	}
}
