// Stand-in for Unity's Object (UnityEngine): names, null semantics of destroyed objects, Instantiate, Destroy.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        [NonSerialized] string m_Name = "";
        [NonSerialized] internal bool isDead;

        public string name
        {
            get
            {
                Component c = this as Component;
                if (c != null && c.go != null)
                {
                    return c.go.name;
                }
                return m_Name;
            }
            set
            {
                Component c = this as Component;
                if (c != null && c.go != null)
                {
                    c.go.name = value;
                    return;
                }
                m_Name = value;
            }
        }

        public override string ToString()
        {
            return name + " (" + GetType().FullName + ")";
        }

        public override bool Equals(object other)
        {
            Object o = other as Object;
            if (o == null && other != null && !(other is Object))
            {
                return false;
            }
            return Same(this, o);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        static bool Same(Object a, Object b)
        {
            bool aNull = (object)a == null;
            bool bNull = (object)b == null;
            if (aNull && bNull)
            {
                return true;
            }
            if (aNull)
            {
                return b.isDead;
            }
            if (bNull)
            {
                return a.isDead;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator ==(Object a, Object b)
        {
            return Same(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !Same(a, b);
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return Cloner.Instantiate(original, null, null);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return Cloner.Instantiate(original, position, rotation);
        }

        /// <summary>
        /// Takes effect at the end of the frame (or after t scaled seconds): OnDisable, OnDestroy, then gone.
        /// </summary>
        public static void Destroy(Object obj)
        {
            Destroy(obj, 0f);
        }

        public static void Destroy(Object obj, float t)
        {
            if (obj == null)
            {
                return;
            }
            Engine.ScheduleDestroy(obj, t);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject g = target as GameObject;
            Component c = target as Component;
            if (c != null)
            {
                g = c.gameObject;
            }
            if (g != null)
            {
                g.transform.root.gameObject.keepOnLoad = true;
            }
        }

        /// <summary>
        /// Every live T (component type, interface or GameObject) on an object active in the hierarchy.
        /// </summary>
        public static T[] FindObjectsOfType<T>()
        {
            // T has no constraint here, unlike Unity's generic FindObjectsOfType, which requires T
            // to derive from Object, so an interface type finds every live component that
            // implements it.
            List<T> found = new List<T>();
            if (typeof(T) == typeof(GameObject))
            {
                foreach (GameObject g in Engine.objects)
                {
                    if (!g.isDead && g.activeInHierarchy)
                    {
                        found.Add((T)(object)g);
                    }
                }
                return found.ToArray();
            }
            List<Component> all = Engine.components;
            for (int i = 0; i < all.Count; i++)
            {
                Component c = all[i];
                if (!c.isDead && c is T && c.go.activeInHierarchy)
                {
                    found.Add((T)(object)c);
                }
            }
            return found.ToArray();
        }

        public static T FindObjectOfType<T>()
        {
            T[] all = FindObjectsOfType<T>();
            return all.Length > 0 ? all[0] : default(T);
        }

        internal Object ShallowCopy()
        {
            return (Object)MemberwiseClone();
        }
    }
}
