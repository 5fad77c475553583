using UnityEngine;

public class FishAnimalPath : MonoBehaviour
{
	[SerializeField]public Vector3[] paths;
	[SerializeField]private float	amplitude;
	
	
	[HideInInspector]public Vector3[]	innerPaths;
	[HideInInspector]public float		pathLength;
	
	[HideInInspector]public Vector3[]	fromCenter;
	
	public Vector3[] GetPath(float moveLength)
	{
		// Enough loops to cover moveLength with spare; with a length of 10 and moveLength of 25,
		// ceil(2.7) gives 3 loops.
		int	loopCount = Mathf.CeilToInt((moveLength / pathLength) + 0.2f);
		
		Vector3[] retval = new Vector3[paths.Length * loopCount];
		
		// A random start point and an even chance of reversing vary where and which way a fish
		// swims.
		int	offset = Random.Range(0, paths.Length);
		
		for(int i = 0; i < retval.Length; ++i)
		{
			int	index = (i + offset) % paths.Length;
			
			// Each point is pushed along its fromCenter direction by a random amount within
			// ±amplitude.
			retval[i] = _GetPoint(index) + fromCenter[index] * Random.Range(-amplitude, amplitude);
		}
		
		if(Random.Range(0, 2) < 1)
		{
			System.Array.Reverse(retval);
		}
		
		return	retval;
	}
	
	private Vector3 _GetPoint(int i)
	{
		return	innerPaths[i];
	}
	
	private Vector3 _FromCenter(int i)
	{
		return fromCenter[i];
	}
}
