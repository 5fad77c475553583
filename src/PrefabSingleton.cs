using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Spawns its prefab at most once per play session and then destroys itself; the static map
/// outlives scene loads.
/// </summary>
public class PrefabSingleton : MonoBehaviour
{
	[SerializeField]
	private GameObject prefab;

	private static Dictionary<GameObject, GameObject> alreadyInstantiate = new Dictionary<GameObject, GameObject>();

	private GameObject _Create()
	{
		var instance = (GameObject)Object.Instantiate(prefab);
		instance.name = instance.name.Replace("(Clone)", string.Empty);
		return instance;
	}

	private void Awake()
	{
		GameObject instance;
		if(!alreadyInstantiate.TryGetValue(prefab, out instance))
		{
			alreadyInstantiate.Add(prefab, _Create());
		}
		else if(instance == null)
		{
			alreadyInstantiate[prefab] = _Create();
		}

		Destroy(gameObject);
	}
}
