// Stand-in for Unity's message lookup (UnityEngine): methods found by name on a component's class, private ones included.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal sealed class Messages
    {
        internal MethodInfo Awake, Start, Update, FixedUpdate, LateUpdate, OnEnable, OnDisable, OnDestroy;

        const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Dictionary<Type, Messages> byType = new Dictionary<Type, Messages>();
        static readonly Dictionary<(Type, string), MethodInfo> plain = new Dictionary<(Type, string), MethodInfo>();
        static readonly Dictionary<(Type, string, Type), MethodInfo> sends = new Dictionary<(Type, string, Type), MethodInfo>();

        internal static Messages For(Type t)
        {
            Messages m;
            if (!byType.TryGetValue(t, out m))
            {
                m = new Messages();
                m.Awake = Find(t, "Awake");
                m.Start = Find(t, "Start");
                m.Update = Find(t, "Update");
                m.FixedUpdate = Find(t, "FixedUpdate");
                m.LateUpdate = Find(t, "LateUpdate");
                m.OnEnable = Find(t, "OnEnable");
                m.OnDisable = Find(t, "OnDisable");
                m.OnDestroy = Find(t, "OnDestroy");
                byType[t] = m;
            }
            return m;
        }

        /// <summary>
        /// The parameterless instance method of that name, searched from the class up its bases.
        /// </summary>
        internal static MethodInfo Find(Type t, string name)
        {
            MethodInfo found;
            if (plain.TryGetValue((t, name), out found))
            {
                return found;
            }
            for (Type k = t; k != null && k != typeof(Object); k = k.BaseType)
            {
                found = k.GetMethod(name, Flags, null, Type.EmptyTypes, null);
                if (found != null)
                {
                    break;
                }
            }
            plain[(t, name)] = found;
            return found;
        }

        /// <summary>
        /// A method of that name taking the value, else one taking nothing.
        /// </summary>
        internal static MethodInfo ForSend(Type t, string name, object value)
        {
            Type vt = value == null ? null : value.GetType();
            MethodInfo found;
            if (sends.TryGetValue((t, name, vt), out found))
            {
                return found;
            }
            for (Type k = t; k != null && k != typeof(Object) && found == null; k = k.BaseType)
            {
                foreach (MethodInfo m in k.GetMethods(Flags))
                {
                    if (m.Name != name)
                    {
                        continue;
                    }
                    ParameterInfo[] ps = m.GetParameters();
                    if (ps.Length == 1 && (vt == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsAssignableFrom(vt)))
                    {
                        found = m;
                        break;
                    }
                }
            }
            if (found == null)
            {
                found = Find(t, name);
            }
            sends[(t, name, vt)] = found;
            return found;
        }
    }
}
