using UnityEngine;

public static class GameObjectExtension {
	/// <summary>
	/// Checks go itself, then each ancestor nearest first. Returns null when go is null or nothing
	/// matches.
	/// </summary>
	public static T GetComponentInParents <T> (this GameObject go) where T : Component {
		if (go == null) {
			return null;
		}
		T res = go.GetComponent<T>();
		if (res == null) {
			for( var current = go.transform.parent; 
				 current != null && res == null; 
				 res = current.gameObject.GetComponent<T>(), current = current.parent );
		}
		return res;
	}

    public static void SetLayerRecursively(this GameObject go, int layer) {
        // The true argument includes inactive children; go itself is included too.
        foreach (var child in go.GetComponentsInChildren<Transform>(true)) {
            child.gameObject.layer = layer;
        }
    }
}
