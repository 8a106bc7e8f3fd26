// Stand-in for Unity's GameObject (UnityEngine): components, activation, layer, messages.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        [NonSerialized] internal List<Component> comps = new List<Component>();
        [NonSerialized] internal Transform tr;
        [NonSerialized] internal bool selfActive = true;
        [NonSerialized] internal bool isTemplate;
        [NonSerialized] internal bool keepOnLoad;
        [NonSerialized] int m_Layer;

        public GameObject(string name) : this(name, false)
        {
        }

        internal GameObject(string name, bool template)
        {
            this.name = name;
            isTemplate = template;
            tr = new Transform();
            tr.go = this;
            tr.msgs = Messages.For(typeof(Transform));
            comps.Add(tr);
            if (!template)
            {
                Engine.Register(this);
            }
        }

        public Transform transform
        {
            get { return tr; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public int layer
        {
            get { return m_Layer; }
            // Any int is stored here; Unity instead logs an error and leaves the layer unchanged
            // for a value outside 0 to 31.
            set { m_Layer = value; }
        }

        public bool activeSelf
        {
            get { return selfActive; }
        }

        public bool activeInHierarchy
        {
            get
            {
                if (isDead || isTemplate || !selfActive)
                {
                    return false;
                }
                Transform p = tr.parentTr;
                return p == null || p.go.activeInHierarchy;
            }
        }

        public void SetActive(bool value)
        {
            if (selfActive == value)
            {
                return;
            }
            selfActive = value;
            if (!isTemplate && !isDead)
            {
                Engine.RefreshTree(this);
            }
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            Component c = Engine.CreateComponent(this, type);
            if (!isTemplate)
            {
                Engine.components.Add(c);
                Engine.Refresh(c);
            }
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in comps)
            {
                if (!c.isDead && c is T)
                {
                    return (T)(object)c;
                }
            }
            return default(T);
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in comps)
            {
                if (!c.isDead && type.IsInstanceOfType(c))
                {
                    return c;
                }
            }
            return null;
        }

        /// <summary>
        /// Depth first, this object first; only objects active in the hierarchy unless includeInactive.
        /// </summary>
        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            List<T> found = new List<T>();
            Collect(this, found, includeInactive, true);
            return found.Count > 0 ? found[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            List<T> found = new List<T>();
            Collect(this, found, includeInactive, false);
            return found.ToArray();
        }

        static bool Collect<T>(GameObject g, List<T> found, bool includeInactive, bool firstOnly)
        {
            bool active = g.isTemplate ? g.selfActive : g.activeInHierarchy;
            if (!includeInactive && !active)
            {
                return false;
            }
            foreach (Component c in g.comps)
            {
                if (!c.isDead && c is T)
                {
                    found.Add((T)(object)c);
                    if (firstOnly)
                    {
                        return true;
                    }
                }
            }
            foreach (Transform child in g.tr.children.ToArray())
            {
                if (Collect(child.go, found, includeInactive, firstOnly))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// This object first, then up the parents.
        /// </summary>
        public T GetComponentInParent<T>()
        {
            // The walk takes each object whether or not it is active; Unity's GetComponentInParent
            // without includeInactive returns only components on active GameObjects.
            for (Transform t = tr; t != null; t = t.parentTr)
            {
                T found = t.go.GetComponent<T>();
                if (found != null)
                {
                    return found;
                }
            }
            return default(T);
        }

        public void SendMessage(string methodName, SendMessageOptions options)
        {
            SendMessage(methodName, null, options);
        }

        /// <summary>
        /// Calls the method (any access, no parameter or one that takes value) on every live
        /// MonoBehaviour of this object, enabled or not.
        /// </summary>
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            // The message reaches the components whether or not this object is active in the
            // hierarchy; Unity's SendMessage is not delivered to inactive objects.
            bool received = false;
            foreach (Component c in comps.ToArray())
            {
                if (c.isDead || !(c is MonoBehaviour))
                {
                    continue;
                }
                MethodInfo m = Messages.ForSend(c.GetType(), methodName, value);
                if (m == null)
                {
                    continue;
                }
                received = true;
                Engine.Call(c, m, m.GetParameters().Length == 0 ? null : new object[] { value });
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
            {
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
            }
        }
    }
}
