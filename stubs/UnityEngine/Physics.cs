// Stands in for the Unity engine: colliders and the ray casts against them (Physics, Ray, RaycastHit, Collider, BoxCollider, MeshCollider, Collision, LayerMask),
// and the trigger messages of bodies (Rigidbody). Nothing moves by physics.
using System.Collections.Generic;

namespace UnityEngine
{
    public struct Ray
    {
        public Vector3 origin;
        public Vector3 direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction.normalized;
        }
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public float distance { get; internal set; }
        public Vector2 textureCoord { get; internal set; }
        public Transform transform { get { return collider != null ? collider.transform : null; } }
    }

    public static class Physics
    {
        private const int IgnoreRaycastLayer = 2;

        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            RaycastHit[] hits = RaycastAll(ray);
            hitInfo = hits.Length > 0 ? hits[0] : default(RaycastHit);
            return hits.Length > 0;
        }

        // Every enabled collider on an active object that the ray enters, nearest first.
        public static RaycastHit[] RaycastAll(Ray ray)
        {
            List<RaycastHit> hits = new List<RaycastHit>();
            foreach (Collider c in Colliders())
            {
                if (c.Intersect(ray.origin, ray.direction, out float t, out Vector3 local))
                {
                    hits.Add(new RaycastHit { collider = c, distance = t, textureCoord = c.TextureCoord(local) });
                }
            }
            hits.Sort((a, b) => a.distance.CompareTo(b.distance));
            return hits.ToArray();
        }

        // Sweeps a capsule (the segment point1-point2 grown by radius) along direction; nearest first.
        public static RaycastHit[] CapsuleCastAll(Vector3 point1, Vector3 point2, float radius, Vector3 direction)
        {
            direction = direction.normalized;
            Vector3 grow = new Vector3(radius, radius, radius) * 2f;
            int steps = Mathf.Min(100, Mathf.CeilToInt(Vector3.Distance(point1, point2) / Mathf.Max(radius, 0.01f)));
            List<RaycastHit> hits = new List<RaycastHit>();
            foreach (Collider c in Colliders())
            {
                Bounds b = c.bounds;
                b.size += grow;
                for (int i = 0; i <= steps; i++)
                {
                    Vector3 from = Vector3.Lerp(point1, point2, steps == 0 ? 0f : (float)i / steps);
                    if (IntersectBox(b.min, b.max, from, direction, out float t))
                    {
                        hits.Add(new RaycastHit { collider = c, distance = t });
                        break;
                    }
                }
            }
            hits.Sort((a, b) => a.distance.CompareTo(b.distance));
            return hits.ToArray();
        }

        private static IEnumerable<Collider> Colliders()
        {
            foreach (GameObject go in GameObject.s_All.ToArray())
            {
                if (go.layer == IgnoreRaycastLayer || !go.activeInHierarchy)
                {
                    continue;
                }
                foreach (Collider c in go.GetComponents<Collider>())
                {
                    if (c.enabled)
                    {
                        yield return c;
                    }
                }
            }
        }

        private static HashSet<(Collider, Collider)> s_Touching = new HashSet<(Collider, Collider)>();

        // The physics step's trigger messages: while the boxes of two colliders overlap, one a trigger and one
        // belonging to a Rigidbody (on its object or a parent), OnTriggerEnter, then OnTriggerStay each step, then
        // OnTriggerExit go to both collider objects and to their bodies' objects.
        internal static void SendTriggers()
        {
            Rigidbody.s_All.RemoveAll(b => !b);
            var touching = new HashSet<(Collider, Collider)>();
            if (Rigidbody.s_All.Exists(b => b.gameObject.activeInHierarchy))
            {
                var all = new List<(Collider c, Bounds b, bool body)>();
                foreach (GameObject go in GameObject.s_All.ToArray())
                {
                    if (go.activeInHierarchy)
                    {
                        foreach (Collider c in go.GetComponents<Collider>())
                        {
                            if (c.enabled)
                            {
                                all.Add((c, c.bounds, c.attachedRigidbody != null));
                            }
                        }
                    }
                }
                for (int i = 0; i < all.Count; i++)
                {
                    for (int j = i + 1; j < all.Count; j++)
                    {
                        var a = all[i];
                        var b = all[j];
                        if ((a.body || b.body) && (a.c.isTrigger || b.c.isTrigger) && Overlap(a.b, b.b))
                        {
                            touching.Add((a.c, b.c));
                        }
                    }
                }
            }
            foreach ((Collider a, Collider b) in touching)
            {
                SendTrigger(a, b, s_Touching.Contains((a, b)) ? "OnTriggerStay" : "OnTriggerEnter");
            }
            foreach ((Collider a, Collider b) in s_Touching)
            {
                // A pair that stops touching because a collider was disabled or its object
                // deactivated still gets OnTriggerExit here, while Unity sends no exit message in
                // that case.
                if (!touching.Contains((a, b)) && a && b)
                {
                    SendTrigger(a, b, "OnTriggerExit");
                }
            }
            s_Touching = touching;
        }

        private static bool Overlap(Bounds a, Bounds b)
        {
            return a.min.x <= b.max.x && b.min.x <= a.max.x && a.min.y <= b.max.y && b.min.y <= a.max.y && a.min.z <= b.max.z && b.min.z <= a.max.z;
        }

        private static void SendTrigger(Collider a, Collider b, string message)
        {
            foreach ((Collider self, Collider other) in new[] { (a, b), (b, a) })
            {
                var targets = new List<GameObject> { self.gameObject };
                Rigidbody body = self.attachedRigidbody;
                if (body != null && body.gameObject != self.gameObject)
                {
                    targets.Add(body.gameObject);
                }
                foreach (GameObject go in targets)
                {
                    foreach (MonoBehaviour m in go.GetComponents<MonoBehaviour>())
                    {
                        if (self && other)
                        {
                            LifeCycle.Call(m, message, other);
                        }
                    }
                }
            }
        }

        // Slab test: where a ray starting outside the box enters it.
        internal static bool IntersectBox(Vector3 min, Vector3 max, Vector3 origin, Vector3 dir, out float enter)
        {
            enter = 0f;
            float exit = float.MaxValue;
            for (int i = 0; i < 3; i++)
            {
                float o = i == 0 ? origin.x : i == 1 ? origin.y : origin.z;
                float d = i == 0 ? dir.x : i == 1 ? dir.y : dir.z;
                float lo = i == 0 ? min.x : i == 1 ? min.y : min.z;
                float hi = i == 0 ? max.x : i == 1 ? max.y : max.z;
                if (Mathf.Abs(d) < 1e-8f)
                {
                    if (o < lo || o > hi)
                    {
                        return false;
                    }
                    continue;
                }
                float t1 = (lo - o) / d;
                float t2 = (hi - o) / d;
                enter = Mathf.Max(enter, Mathf.Min(t1, t2));
                exit = Mathf.Min(exit, Mathf.Max(t1, t2));
            }
            return enter <= exit && (enter > 0f || !Inside(min, max, origin));
        }

        private static bool Inside(Vector3 min, Vector3 max, Vector3 p)
        {
            return p.x > min.x && p.x < max.x && p.y > min.y && p.y < max.y && p.z > min.z && p.z < max.z;
        }
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;

        public Rigidbody attachedRigidbody
        {
            get { return GetComponentInParent<Rigidbody>(); }
        }

        // The collider's box in its object's local space; false when it has no shape.
        internal virtual bool LocalBox(out Vector3 min, out Vector3 max)
        {
            min = max = Vector3.zero;
            return false;
        }

        // The box in world space, axis aligned around the turned and scaled local box.
        public Bounds bounds
        {
            get
            {
                if (!LocalBox(out Vector3 min, out Vector3 max))
                {
                    return new Bounds(transform.position, Vector3.zero);
                }
                Bounds b = new Bounds(transform.TransformPoint(min), Vector3.zero);
                for (int i = 1; i < 8; i++)
                {
                    b.Encapsulate(transform.TransformPoint(new Vector3((i & 1) != 0 ? max.x : min.x, (i & 2) != 0 ? max.y : min.y, (i & 4) != 0 ? max.z : min.z)));
                }
                return b;
            }
        }

        // Casts the ray in local space so that turned boxes are exact; t is the world distance.
        internal bool Intersect(Vector3 origin, Vector3 dir, out float t, out Vector3 localPoint)
        {
            t = 0f;
            localPoint = Vector3.zero;
            if (!LocalBox(out Vector3 min, out Vector3 max))
            {
                return false;
            }
            Transform tr = transform;
            Vector3 o = tr.InverseTransformPoint(origin);
            Vector3 d = tr.InverseTransformPoint(origin + dir) - o;
            if (!Physics.IntersectBox(min, max, o, d, out float local))
            {
                return false;
            }
            localPoint = o + d * local;
            t = Vector3.Distance(origin, tr.TransformPoint(localPoint));
            return true;
        }

        // The texture coordinate at a local point of the surface; only meshes have one.
        internal virtual Vector2 TextureCoord(Vector3 localPoint)
        {
            return Vector2.zero;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;

        internal override bool LocalBox(out Vector3 min, out Vector3 max)
        {
            min = center - size * 0.5f;
            max = center + size * 0.5f;
            return true;
        }
    }

    // Its shape is the box around the mesh it is given, or else the mesh of its object's MeshFilter.
    public class MeshCollider : Collider
    {
        public Mesh sharedMesh;

        /// <summary>
        /// Rays hit a mesh collider here on the box around its vertices, not on its triangles as in
        /// Unity.
        /// </summary>
        internal override bool LocalBox(out Vector3 min, out Vector3 max)
        {
            Mesh mesh = Shape;
            Vector3[] v = mesh != null ? mesh.vertices : new Vector3[0];
            min = max = v.Length > 0 ? v[0] : Vector3.zero;
            foreach (Vector3 p in v)
            {
                min = new Vector3(Mathf.Min(min.x, p.x), Mathf.Min(min.y, p.y), Mathf.Min(min.z, p.z));
                max = new Vector3(Mathf.Max(max.x, p.x), Mathf.Max(max.y, p.y), Mathf.Max(max.z, p.z));
            }
            return v.Length > 0;
        }

        private Mesh Shape { get { return sharedMesh ?? GetComponent<MeshFilter>()?.sharedMesh; } }

        // Interpolates the uv of the triangle under the point, seen along the triangle's normal.
        internal override Vector2 TextureCoord(Vector3 p)
        {
            Mesh mesh = Shape;
            if (mesh == null)
            {
                return Vector2.zero;
            }
            Vector3[] v = mesh.vertices;
            Vector2[] uv = mesh.uv;
            int[] tri = mesh.triangles;
            for (int i = 0; i + 2 < tri.Length; i += 3)
            {
                Vector3 a = v[tri[i]], e1 = v[tri[i + 1]] - a, e2 = v[tri[i + 2]] - a, q = p - a;
                float d11 = Vector3.Dot(e1, e1), d12 = Vector3.Dot(e1, e2), d22 = Vector3.Dot(e2, e2);
                float det = d11 * d22 - d12 * d12;
                if (Mathf.Abs(det) < 1e-12f || uv.Length < v.Length)
                {
                    continue;
                }
                float q1 = Vector3.Dot(q, e1), q2 = Vector3.Dot(q, e2);
                float s = (d22 * q1 - d12 * q2) / det;
                float t = (d11 * q2 - d12 * q1) / det;
                if (s >= -1e-5f && t >= -1e-5f && s + t <= 1f + 1e-5f)
                {
                    Vector2 ua = uv[tri[i]];
                    return ua + (uv[tri[i + 1]] - ua) * s + (uv[tri[i + 2]] - ua) * t;
                }
            }
            return Vector2.zero;
        }
    }

    // A body: it makes the colliders of its object and children report trigger contacts (Physics.SendTriggers).
    public class Rigidbody : Component
    {
        internal static readonly List<Rigidbody> s_All = new List<Rigidbody>();

        public Rigidbody()
        {
            s_All.Add(this);
        }
    }

    // What OnCollisionEnter receives; no collisions are simulated.
    public class Collision
    {
    }

    public struct LayerMask
    {
        private static readonly string[] s_Names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };

        public static int NameToLayer(string layerName)
        {
            // Only these built-in names are known here, so a layer named in a project's own
            // settings gives -1, where Unity would return its index.
            return System.Array.IndexOf(s_Names, layerName);
        }
    }
}
