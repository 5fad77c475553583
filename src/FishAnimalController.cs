using UnityEngine;

public class FishAnimalController : MonoBehaviour
{
	public const float anchorOffsetZ = -0.1f;
	
	private FishAnimalPath[]	paths;
	
	private void Awake()
	{
		paths = GetComponentsInChildren<FishAnimalPath>();
	}
	
	public Vector3[] GetPath(float moveLength)
	{
		// Picks one of the child paths at random; it needs at least one FishAnimalPath child.
		return paths[Random.Range(0, paths.Length)].GetPath(moveLength);
	}
}
