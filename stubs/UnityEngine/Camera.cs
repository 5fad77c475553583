// Stands in for the Unity engine: UnityEngine.Camera, an orthographic view over the whole screen (nothing is drawn).
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        public float orthographicSize = 5f;
        public float nearClipPlane = 0.3f;
        public float farClipPlane = 1000f;
        public float depth;
        public int cullingMask = -1;

        public float pixelWidth { get { return Screen.width; } }
        public float pixelHeight { get { return Screen.height; } }
        private float aspect { get { return pixelWidth / pixelHeight; } }

        // The first enabled camera tagged "MainCamera".
        public static Camera main
        {
            get
            {
                foreach (Camera c in allCameras)
                {
                    if (c.tag == "MainCamera")
                    {
                        return c;
                    }
                }
                return null;
            }
        }

        // The enabled cameras on active objects.
        public static Camera[] allCameras
        {
            get
            {
                List<Camera> list = new List<Camera>();
                foreach (GameObject go in GameObject.s_All)
                {
                    Camera c = go.GetComponent<Camera>();
                    if (c != null && c.enabled && go.activeInHierarchy)
                    {
                        list.Add(c);
                    }
                }
                return list.ToArray();
            }
        }

        public Vector3 ViewportToWorldPoint(Vector3 v)
        {
            Transform t = transform;
            float h = orthographicSize;
            return t.position + t.right * ((v.x - 0.5f) * 2f * h * aspect) + t.up * ((v.y - 0.5f) * 2f * h) + t.forward * v.z;
        }

        public Vector3 WorldToViewportPoint(Vector3 p)
        {
            Transform t = transform;
            Vector3 d = p - t.position;
            float h = orthographicSize;
            return new Vector3(Vector3.Dot(d, t.right) / (2f * h * aspect) + 0.5f, Vector3.Dot(d, t.up) / (2f * h) + 0.5f, Vector3.Dot(d, t.forward));
        }

        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            return ViewportToWorldPoint(new Vector3(p.x / pixelWidth, p.y / pixelHeight, p.z));
        }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 v = WorldToViewportPoint(p);
            return new Vector3(v.x * pixelWidth, v.y * pixelHeight, v.z);
        }

        // A ray from the near plane straight ahead, through the screen point.
        public Ray ScreenPointToRay(Vector3 p)
        {
            return new Ray(ScreenToWorldPoint(new Vector3(p.x, p.y, nearClipPlane)), transform.forward);
        }
    }
}
