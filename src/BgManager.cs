using UnityEngine;

public class BgManager : MonoBehaviour
{
	public	GameObject		m_Map;
	public	Material 		targetMaterial;
	private		Component[]		meshFilters;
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
		meshFilters = new Component[meshNum];
		for( int i = 0 ; i < meshNum ; i++ )
		{
			meshFilters[i] = m_Map.transform.GetChild(i);
		}
		
		CombineInstance[] combine = new CombineInstance[meshFilters.Length];
		MeshFilter[] mfs = new MeshFilter[meshFilters.Length];
		for( int j = 0 ; j < meshFilters.Length ; j++ )
		{
			// Each child must carry a MeshFilter, otherwise this throws.
			mfs[j] = meshFilters[j].GetComponent<MeshFilter>();
			combine[j].mesh = mfs[j].sharedMesh;
			// World matrices are baked in, so this object should sit at the origin or the tiles
			// end up offset.
			combine[j].transform = meshFilters[j].transform.localToWorldMatrix;
			meshFilters[j].gameObject.SetActive(false);
		}
		
		print ( combine.Length );
			transform.GetComponent<MeshFilter>().mesh = new Mesh();
			transform.GetComponent<MeshFilter>().mesh.CombineMeshes( combine , true );
		
		transform.gameObject.SetActive(true);
		transform.gameObject.renderer.material = targetMaterial;
  }
}
