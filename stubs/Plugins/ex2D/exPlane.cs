// Stand-in for ex2D's exPlane, exSpriteBase, exCollisionHelper and exClipping: the sprite base classes, without drawing.
using System.Collections.Generic;
using UnityEngine;

public class exPlane : MonoBehaviour
{
    public Vector2 offset = Vector2.zero;
    [SerializeField] protected float m_Width;
    [SerializeField] protected float m_Height;
    private Camera m_RenderCamera;

    public Camera renderCamera
    {
        get { return m_RenderCamera; }
        set { m_RenderCamera = value; }
    }

    public virtual float width
    {
        get { return m_Width; }
        set { m_Width = value; }
    }

    public virtual float height
    {
        get { return m_Height; }
        set { m_Height = value; }
    }

    public exCollisionHelper collisionHelper
    {
        get { return GetComponent<exCollisionHelper>(); }
    }

    // Applies the changes at once: the collider follows the new size.
    public void Commit()
    {
        exCollisionHelper helper = collisionHelper;
        if (helper != null && helper.autoResizeCollision)
        {
            helper.UpdateCollision();
        }
    }
}

public class exSpriteBase : exPlane
{
    public Vector2 scale = Vector2.one;
    public Vector2 shear = Vector2.zero;

    public void HFlip()
    {
        scale = new Vector2(-scale.x, scale.y);
    }
}

public class exCollisionHelper : MonoBehaviour
{
    public bool autoResizeCollision = true;

    void LateUpdate()
    {
        if (autoResizeCollision)
        {
            UpdateCollision();
        }
    }

    // Sizes the box collider, or the mesh collider's quad, to the plane's scaled size, centred on its offset.
    public void UpdateCollision()
    {
        exPlane plane = GetComponent<exPlane>();
        BoxCollider box = GetComponent<BoxCollider>();
        MeshCollider meshCollider = GetComponent<MeshCollider>();
        if (plane == null || (box == null && meshCollider == null))
        {
            return;
        }
        exSpriteBase sprite = plane as exSpriteBase;
        Vector2 scale = sprite != null ? sprite.scale : Vector2.one;
        Vector2 half = new Vector2(Mathf.Abs(plane.width * scale.x), Mathf.Abs(plane.height * scale.y)) * 0.5f;
        if (box != null)
        {
            box.size = new Vector3(half.x * 2f, half.y * 2f, box.size.z);
            box.center = new Vector3(plane.offset.x, plane.offset.y, box.center.z);
            return;
        }
        Vector2 o = plane.offset;
        Mesh mesh = meshCollider.sharedMesh ?? new Mesh();
        mesh.vertices = new[] { new Vector3(o.x - half.x, o.y - half.y, 0f), new Vector3(o.x + half.x, o.y - half.y, 0f), new Vector3(o.x - half.x, o.y + half.y, 0f), new Vector3(o.x + half.x, o.y + half.y, 0f) };
        mesh.uv = new[] { new Vector2(0f, 0f), new Vector2(1f, 0f), new Vector2(0f, 1f), new Vector2(1f, 1f) };
        mesh.triangles = new[] { 0, 2, 1, 2, 3, 1 };
        meshCollider.sharedMesh = mesh;
    }
}

public class exClipping : exPlane
{
    public List<exPlane> planes = new List<exPlane>();

    public void AddPlane(exPlane plane)
    {
        if (!planes.Contains(plane))
        {
            planes.Add(plane);
        }
    }
}
