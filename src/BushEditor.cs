using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// おそろしいコードです。100回は見るな！
/// </summary>
[ExecuteInEditMode]
public class BushEditor : MonoBehaviour {

    [SerializeField] bool kick = false;

    /// <summary>
    /// Edit-mode tool: ticking kick in the inspector runs one pass and unticks it.
    /// </summary>
    void Update() {
        if (!kick)
            return;
        kick = false;

        HashSet<string> unusedNames = new HashSet<string>();
        Dictionary<string, int> countsByKey = new Dictionary<string, int>();

        var sprites = this.gameObject.GetComponentsInChildren<exSprite>();
        foreach( var sprite in sprites ) {
            // Every child exSprite needs an atlas and a valid index.
            var name = sprite.atlas.elements[sprite.index].name;
            if ( name != "Bush0" && name != "Bush1" && name != "Bush2" && name != "Bush3" )
                continue;


            var pos = sprite.transform.position;

            int count;
            // Bushes are grouped by sprite name plus y minus z, and the log prints how many share
            // each key.
            float y = pos.y - pos.z;
            string key = name + " " + y;
            if (!countsByKey.TryGetValue(key, out count)){
                countsByKey.Add(key, 0);
            }
            countsByKey[key] += 1;
        }

        foreach (var a in unusedNames) {
            Debug.Log(a);
        }

        foreach (var kv in countsByKey) {
            Debug.Log(kv.Key + " " + kv.Value);
        }
    }
}
