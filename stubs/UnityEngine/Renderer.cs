// Stands in for the Unity engine: UnityEngine.Renderer and MeshRenderer; nothing is drawn.
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Renderer : Component
    {
        private Material m_Material;
        // Each renderer's own material copy (a copy made by Instantiate owns none).
        private static readonly ConditionalWeakTable<Renderer, Material> s_Own = new ConditionalWeakTable<Renderer, Material>();

        public bool enabled = true;

        public Material sharedMaterial
        {
            get { return m_Material; }
            set { m_Material = value; }
        }

        // Reading gives this renderer its own copy of the shared material, as in the engine.
        public Material material
        {
            get
            {
                if (m_Material != null && !(s_Own.TryGetValue(this, out Material own) && ReferenceEquals(own, m_Material)))
                {
                    m_Material = new Material(m_Material);
                    m_Material.name += " (Instance)";
                    s_Own.AddOrUpdate(this, m_Material);
                }
                return m_Material;
            }
            set
            {
                m_Material = value;
                s_Own.AddOrUpdate(this, value);
            }
        }

        // Seen by a camera: here, enabled on an active object.
        public bool isVisible { get { return enabled && gameObject.activeInHierarchy; } }

        // World box of the object's mesh, or an empty box at its position when it has none.
        public Bounds bounds
        {
            get
            {
                MeshFilter filter = GetComponent<MeshFilter>();
                Mesh mesh = filter != null ? filter.sharedMesh : null;
                if (mesh == null || mesh.vertices.Length == 0)
                {
                    return new Bounds(transform.position, Vector3.zero);
                }
                Vector3[] v = mesh.vertices;
                var b = new Bounds(transform.TransformPoint(v[0]), Vector3.zero);
                foreach (Vector3 p in v)
                {
                    b.Encapsulate(transform.TransformPoint(p));
                }
                return b;
            }
        }
    }

    public class MeshRenderer : Renderer
    {
    }
}
