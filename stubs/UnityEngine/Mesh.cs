// Stands in for the Unity engine: UnityEngine.Mesh, MeshFilter and CombineInstance, keeping the geometry.
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Mesh : Object
    {
        private Vector3[] m_Vertices = new Vector3[0];
        private Vector2[] m_Uv = new Vector2[0];
        private int[] m_Triangles = new int[0];

        // The arrays are copied in and out, as in the engine.
        public Vector3[] vertices
        {
            get { return (Vector3[])m_Vertices.Clone(); }
            set { m_Vertices = (Vector3[])value.Clone(); }
        }

        public Vector2[] uv
        {
            get { return (Vector2[])m_Uv.Clone(); }
            set { m_Uv = (Vector2[])value.Clone(); }
        }

        public int[] triangles
        {
            get { return (int[])m_Triangles.Clone(); }
            set { m_Triangles = (int[])value.Clone(); }
        }

        internal Mesh Copy()
        {
            return new Mesh { name = name, m_Vertices = m_Vertices, m_Uv = m_Uv, m_Triangles = m_Triangles };
        }

        // Appends every instance's mesh, its vertices moved by the instance's matrix, into this one.
        public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes = true)
        {
            var vertices = new List<Vector3>();
            var uv = new List<Vector2>();
            var triangles = new List<int>();
            foreach (CombineInstance c in combine)
            {
                if (c.mesh == null)
                {
                    continue;
                }
                int first = vertices.Count;
                foreach (Vector3 v in c.mesh.m_Vertices)
                {
                    vertices.Add(c.transform.MultiplyPoint3x4(v));
                }
                uv.AddRange(c.mesh.m_Uv);
                foreach (int t in c.mesh.m_Triangles)
                {
                    triangles.Add(first + t);
                }
            }
            m_Vertices = vertices.ToArray();
            m_Uv = uv.ToArray();
            m_Triangles = triangles.ToArray();
        }
    }

    public struct CombineInstance
    {
        public Mesh mesh;
        public Matrix4x4 transform;
    }

    public class MeshFilter : Component
    {
        private Mesh m_Mesh;
        // Each filter's own mesh copy (a copy made by Instantiate owns none).
        private static readonly ConditionalWeakTable<MeshFilter, Mesh> s_Own = new ConditionalWeakTable<MeshFilter, Mesh>();

        public Mesh sharedMesh
        {
            get { return m_Mesh; }
            set { m_Mesh = value; }
        }

        // Reading gives this filter its own copy of the shared mesh, as in the engine.
        public Mesh mesh
        {
            get
            {
                if (!(s_Own.TryGetValue(this, out Mesh own) && ReferenceEquals(own, m_Mesh) && m_Mesh != null))
                {
                    m_Mesh = m_Mesh != null ? m_Mesh.Copy() : new Mesh();
                    s_Own.AddOrUpdate(this, m_Mesh);
                }
                return m_Mesh;
            }
            set
            {
                m_Mesh = value;
                s_Own.AddOrUpdate(this, value);
            }
        }
    }
}
