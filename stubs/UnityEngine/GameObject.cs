// Stands in for the Unity engine: UnityEngine.GameObject, a node of the scene tree holding components.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        // Every live game object, in creation order.
        internal static readonly List<GameObject> s_All = new List<GameObject>();

        internal readonly List<Component> m_Components = new List<Component>();
        private readonly Transform m_Transform;
        private bool m_ActiveSelf = true;
        internal bool m_DontDestroyOnLoad;

        /// <summary>
        /// Any string is taken as a tag in this stub. Unity throws when the tag is not defined in
        /// its tag settings.
        /// </summary>
        public string tag = "Untagged";
        /// <summary>
        /// This plain field takes any value. Unity's layer setter rejects values outside 0 to 31.
        /// </summary>
        public int layer;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name)
        {
            this.name = name;
            m_Transform = new Transform();
            Attach(m_Transform);
            s_All.Add(this);
        }

        public Transform transform { get { return m_Transform; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return m_ActiveSelf; } }

        public bool activeInHierarchy
        {
            get
            {
                Transform p = m_Transform.parent;
                return m_ActiveSelf && (p == null || p.gameObject.activeInHierarchy);
            }
        }

        public void SetActive(bool value)
        {
            if (value == m_ActiveSelf)
            {
                return;
            }
            List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
            CollectBehaviours(behaviours);
            m_ActiveSelf = value;
            foreach (MonoBehaviour b in behaviours)
            {
                b.RefreshActive();
            }
            foreach (Animation a in activeInHierarchy ? GetComponentsInChildren<Animation>() : new Animation[0])
            {
                if (a.playAutomatically)
                {
                    a.Play();
                }
            }
        }

        private void CollectBehaviours(List<MonoBehaviour> list)
        {
            foreach (Component c in m_Components)
            {
                if (c is MonoBehaviour b)
                {
                    list.Add(b);
                }
            }
            for (int i = 0; i < m_Transform.childCount; i++)
            {
                m_Transform.GetChild(i).gameObject.CollectBehaviours(list);
            }
        }

        // Finds an active object by name, or by path from a root when the name holds '/'.
        public static GameObject Find(string name)
        {
            if (name.Contains("/"))
            {
                string path = name.TrimStart('/');
                int slash = path.IndexOf('/');
                string rootName = slash < 0 ? path : path.Substring(0, slash);
                foreach (GameObject go in s_All.ToArray())
                {
                    if (go.m_Transform.parent == null && go.name == rootName)
                    {
                        Transform t = slash < 0 ? go.m_Transform : go.m_Transform.Find(path.Substring(slash + 1));
                        if (t != null && t.gameObject.activeInHierarchy)
                        {
                            return t.gameObject;
                        }
                    }
                }
                return null;
            }
            foreach (GameObject go in s_All)
            {
                if (go.name == name && go.activeInHierarchy)
                {
                    return go;
                }
            }
            return null;
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (GetComponent(r.m_Type0) == null)
                {
                    AddComponent(r.m_Type0);
                }
            }
            Component c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            if (c is MonoBehaviour b)
            {
                EngineLoop.Created(b);
            }
            return c;
        }

        internal void Attach(Component c)
        {
            c.m_GameObject = this;
            m_Components.Add(c);
        }

        public T GetComponent<T>()
        {
            return (T)(object)GetComponent(typeof(T));
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in m_Components)
            {
                if (type.IsInstanceOfType(c) && !c.m_Destroyed)
                {
                    return c;
                }
            }
            return null;
        }

        // The first one on this active object or one of its parents.
        public T GetComponentInParent<T>()
        {
            for (Transform t = m_Transform; t != null; t = t.parent)
            {
                T c = t.gameObject.GetComponent<T>();
                if (c != null && t.gameObject.activeInHierarchy)
                {
                    return c;
                }
            }
            return default(T);
        }

        public T[] GetComponents<T>()
        {
            List<T> list = new List<T>();
            foreach (Component c in m_Components)
            {
                if (c is T t && !c.m_Destroyed)
                {
                    list.Add(t);
                }
            }
            return list.ToArray();
        }

        public T GetComponentInChildren<T>()
        {
            T[] found = GetComponentsInChildren<T>(false);
            return found.Length > 0 ? found[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>()
        {
            return GetComponentsInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<T> list = new List<T>();
            CollectInChildren(list, includeInactive);
            return list.ToArray();
        }

        private void CollectInChildren<T>(List<T> list, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy)
            {
                return;
            }
            list.AddRange(GetComponents<T>());
            for (int i = 0; i < m_Transform.childCount; i++)
            {
                m_Transform.GetChild(i).gameObject.CollectInChildren(list, includeInactive);
            }
        }

        public void SendMessage(string methodName, object value)
        {
            SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
        }

        // Calls the named method on every script of this object, with the value when it takes one.
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            Require(Deliver(methodName, value), methodName, options);
        }

        // The same on this object and each of its parents.
        public void SendMessageUpwards(string methodName, object value, SendMessageOptions options)
        {
            bool received = false;
            for (Transform t = m_Transform; t != null; t = t.parent)
            {
                received |= t.gameObject.Deliver(methodName, value);
            }
            Require(received, methodName, options);
        }

        // The same on this object and all below it.
        public void BroadcastMessage(string methodName, object value, SendMessageOptions options)
        {
            bool received = false;
            foreach (Transform t in GetComponentsInChildren<Transform>(true))
            {
                received |= t.gameObject.Deliver(methodName, value);
            }
            Require(received, methodName, options);
        }

        private void Require(bool received, string methodName, SendMessageOptions options)
        {
            if (!received && options == SendMessageOptions.RequireReceiver)
            {
                Debug.LogError("SendMessage " + methodName + " has no receiver! (" + name + ")");
            }
        }

        // Messages reach the scripts of active objects only.
        private bool Deliver(string methodName, object value)
        {
            if (m_Destroyed || !activeInHierarchy)
            {
                return false;
            }
            bool received = false;
            foreach (Component c in m_Components.ToArray())
            {
                MethodInfo m = c is MonoBehaviour && !c.m_Destroyed ? LifeCycle.FindMethod(c.GetType(), methodName) : null;
                if (m != null)
                {
                    received = true;
                    LifeCycle.Call(c, m, m.GetParameters().Length == 0 ? null : new object[] { value });
                }
            }
            return received;
        }

        public Animation animation { get { return GetComponent<Animation>(); } }
        public AudioSource audio { get { return GetComponent<AudioSource>(); } }
        public Camera camera { get { return GetComponent<Camera>(); } }
        public Collider collider { get { return GetComponent<Collider>(); } }
        public Renderer renderer { get { return GetComponent<Renderer>(); } }

        // Destroys the children, then the components, then the object itself.
        internal void DestroyObject()
        {
            if (m_Destroyed)
            {
                return;
            }
            while (m_Transform.childCount > 0)
            {
                m_Transform.GetChild(m_Transform.childCount - 1).gameObject.DestroyObject();
            }
            for (int i = m_Components.Count - 1; i > 0; i--)
            {
                m_Components[i].DestroyComponent();
            }
            m_Transform.SetParentInternal(null);
            m_Transform.m_Destroyed = true;
            m_Destroyed = true;
            s_All.Remove(this);
        }
    }

    public enum SendMessageOptions
    {
        RequireReceiver = 0,
        DontRequireReceiver = 1
    }
}
