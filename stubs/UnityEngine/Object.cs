// Stands in for the Unity engine: UnityEngine.Object, the base of every engine object.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        private string m_Name = "";
        internal bool m_Destroyed;

        public virtual string name
        {
            get { return m_Name; }
            set { m_Name = value; }
        }

        public override string ToString()
        {
            return name + " (" + GetType().FullName + ")";
        }

        public override bool Equals(object other)
        {
            return other is Object o ? this == o : (other == null && m_Destroyed);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        // A destroyed object compares equal to null, like in the engine.
        private static bool IsNull(Object o)
        {
            return ReferenceEquals(o, null) || o.m_Destroyed;
        }

        public static bool operator ==(Object a, Object b)
        {
            if (IsNull(a) || IsNull(b))
            {
                return IsNull(a) && IsNull(b);
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object o)
        {
            return !IsNull(o);
        }

        public static Object Instantiate(Object original)
        {
            return Cloner.Clone(original, null);
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            return Cloner.Clone(original, t =>
            {
                t.position = position;
                t.rotation = rotation;
            });
        }

        // Destroyed at the end of the frame.
        public static void Destroy(Object obj)
        {
            if (obj)
            {
                EngineLoop.s_PendingDestroy.Add(obj);
            }
        }

        // Destroyed at the end of the first frame after t seconds of game time.
        public static void Destroy(Object obj, float t)
        {
            if (obj)
            {
                EngineLoop.s_DelayedDestroy.Add((obj, Time.time + t));
            }
        }

        public static void DestroyImmediate(Object obj)
        {
            if (!obj)
            {
                return;
            }
            if (obj is Component c)
            {
                c.DestroyComponent();
            }
            else if (obj is GameObject go)
            {
                go.DestroyObject();
            }
            else
            {
                obj.m_Destroyed = true;
            }
        }

        // The first component of the type on an active object.
        public static Object FindObjectOfType(Type type)
        {
            List<Component> found = FindComponents(type);
            return found.Count > 0 ? found[0] : null;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return FindComponents(typeof(T)).ConvertAll(c => (T)(Object)c).ToArray();
        }

        private static List<Component> FindComponents(Type type)
        {
            List<Component> found = new List<Component>();
            foreach (GameObject go in GameObject.s_All)
            {
                if (go.activeInHierarchy)
                {
                    foreach (Component c in go.m_Components)
                    {
                        if (type.IsInstanceOfType(c) && !c.m_Destroyed)
                        {
                            found.Add(c);
                        }
                    }
                }
            }
            return found;
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null)
            {
                go.transform.root.gameObject.m_DontDestroyOnLoad = true;
            }
        }
    }
}
