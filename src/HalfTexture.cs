using System;
using UnityEngine;

/// <summary>
/// Sets the four UVs of this object's mesh once in Start, so the quad shows the whole texture from
/// 0 to 1 on both axes.
/// </summary>
public class HalfTexture : MonoBehaviour
{
    public Camera m_MainCamera;

    // Use this for initialization
    void Start()
    {
        Half();
    }

    // Update is called once per frame
    void Update()
    {

    }

    private void Half()
    {
        MeshFilter meshFilter = gameObject.GetComponent<MeshFilter>();

        // 4頂点分のUVを定義
        // 0  1
        // 2  3
        // 左下右下左上右上
        Vector2[] UVs = new Vector2[4];
        UVs[0] = new Vector2(0f, 0f);
        UVs[1] = new Vector2(1f, 0f);
        UVs[2] = new Vector2(0f, 1f);
        UVs[3] = new Vector2(1f, 1f);

        // Reading meshFilter.mesh gives this object its own mesh instance, so other objects
        // sharing the mesh keep their UVs.
        meshFilter.mesh.uv = UVs;
    }

    private void check()
    {
        // 左クリックされたら
        if (Input.GetMouseButtonDown(0))
        {
            Vector2 clickPos = Input.mousePosition;

            // レイを飛ばす
            Ray ray = m_MainCamera.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit = new RaycastHit();

            if (Physics.Raycast(ray, out hit))
            {
                MeshFilter meshFilter = hit.transform.GetComponent<MeshFilter>();
            }
        }
    }
}
