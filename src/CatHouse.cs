using UnityEngine;

/// <summary>
/// Carries no behaviour of its own.
/// </summary>
public class CatHouse : MonoBehaviour {


	void Start () {
	}
	
	void Update () {
	
	}
}
