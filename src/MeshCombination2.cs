using UnityEngine;
using System.Collections.Generic;
public class MeshCombination2 : MonoBehaviour
{
	//テクスチャ合成マテリアル
	public Material targetMaterial;
	public GameObject m_Map;
	private Component[] childTransforms;
	private Vector3[] vertices;

	void Start ()
	{
	 
	}

	void Update ()
	{
	 
	}

	//7-3：同じTextureにてテクスチャUV結合
	public void Test1 ()
	{
		// Packs every child renderer's main texture into one atlas of at most 1024 pixels and
		// remaps UVs to it.
		List<Texture2D> texlist = new List<Texture2D> ();
		MeshRenderer[] renderers = gameObject.GetComponentsInChildren<MeshRenderer> ();
		foreach (MeshRenderer meshRenderer in renderers) {
			Material material = meshRenderer.material;
			texlist.Add (material.mainTexture as Texture2D);
		}
		Texture2D texCombine = new Texture2D (1024, 1024);
		Rect[] uvlist = texCombine.PackTextures (texlist.ToArray (), 0, 1024);
  
		Material newMat = new Material (renderers[0].material);
		newMat.mainTexture = texCombine;
 
		Dictionary<string ,Rect> dictTexName2Rect = new Dictionary<string, Rect> ();
		for (int i = 0; i < renderers.Length; i++) {
			// Keyed by texture name, so renderers sharing a texture name share one rect.
			dictTexName2Rect [renderers [i].material.mainTexture.name] = uvlist [i];
		}
 
		foreach (MeshRenderer r in renderers) {
			Rect updateRect = dictTexName2Rect[r.material.mainTexture.name];
			r.material = newMat;
			MeshFilter mt = r.gameObject.GetComponent<MeshFilter>();
			Mesh objMesh = mt.mesh;
			Vector2[] UVs = new Vector2[objMesh.uv.Length];
			for (int i=0;i<UVs.Length;i++) {
				UVs[i] = objMesh.uv[i];
			}
			for (int i= 0;i<UVs.Length;i++) {
				// UVs are taken modulo 2 and then mapped into the packed rectangle; a UV of 0.5 in
				// a rect from 0.25 to 0.75 becomes 0.5.
				UVs[i].x = Mathf.Lerp(updateRect.xMin, updateRect.xMax, UVs[i].x % 2);
				UVs[i].y = Mathf.Lerp(updateRect.yMin, updateRect.yMax, UVs[i].y % 2);
			}
			objMesh.uv = UVs;
		}
	}
 
	//7-4：同じTextureにてメッシュ結合
	public void Test2 ()
	{
		// Merges the meshes of every child of m_Map into this object's mesh in world space and
		// hides the originals.
		int Count = m_Map.transform.childCount;
		childTransforms = new Component[Count];
		for (int i = 0; i < Count; i++) {
			childTransforms [i] = m_Map.transform.GetChild (i);
		}
		CombineInstance[] combine = new CombineInstance[childTransforms.Length];
		MeshFilter[] mf = new MeshFilter[childTransforms.Length];
		for (int i = 0; i < childTransforms.Length; i++) {
			mf [i] = childTransforms [i].GetComponent<MeshFilter> ();
			combine [i].mesh = mf [i].sharedMesh;
			combine [i].transform = childTransforms [i].transform.localToWorldMatrix;
			// Hides each source object so its geometry is not drawn twice.
			childTransforms [i].gameObject.SetActive (false);
		}
		print (combine.Length);
		transform.GetComponent<MeshFilter> ().mesh = new Mesh ();
		transform.GetComponent<MeshFilter> ().mesh.CombineMeshes (combine);
		transform.gameObject.SetActive (true);
		transform.gameObject.renderer.material = targetMaterial;
		print (transform);
	}
}
