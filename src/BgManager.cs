using UnityEngine;

public class BgManager : MonoBehaviour
{
	public	GameObject		m_Map;
	public	Material 		targetMaterial;
	private		Component[]		children;
	private		Vector3[]		vertices;

	// Use this for initialization
	void Start()
	{
		BgSet();
	}

	// Update is called once per frame
	void Update()
	{
	}
	
	/// <summary>
	/// Merges every child mesh of m_Map into this object's mesh and hides the children so the
	/// background draws as one mesh.
	/// </summary>
	public void BgSet()
	{
		int meshNum = m_Map.transform.childCount;
		children = new Component[meshNum];
		for( int i = 0 ; i < meshNum ; i++ )
		{
			children[i] = m_Map.transform.GetChild(i);
		}
		
		CombineInstance[] combine = new CombineInstance[children.Length];
		MeshFilter[] meshFilters = new MeshFilter[children.Length];
		for( int j = 0 ; j < children.Length ; j++ )
		{
			// Each child must carry a MeshFilter, otherwise this throws.
			meshFilters[j] = children[j].GetComponent<MeshFilter>();
			combine[j].mesh = meshFilters[j].sharedMesh;
			// World matrices are baked in, so this object should sit at the origin or the tiles
			// end up offset.
			combine[j].transform = children[j].transform.localToWorldMatrix;
			children[j].gameObject.SetActive(false);
		}
		
		print ( combine.Length );
			transform.GetComponent<MeshFilter>().mesh = new Mesh();
			transform.GetComponent<MeshFilter>().mesh.CombineMeshes( combine , true );
		
		transform.gameObject.SetActive(true);
		transform.gameObject.renderer.material = targetMaterial;
  }
}
