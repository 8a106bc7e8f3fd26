// Stand-in for Unity's serializer (UnityEngine): which fields are serialized, their defaults on creation, and their copy on Instantiate.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Serialization
    {
        /// <summary>
        /// Nested [Serializable] class fields stop at depth 7 in this stub, while Unity's
        /// serializer goes on to a depth limit of 10.
        /// </summary>
        const int MaxDepth = 7;
        const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

        /// <summary>
        /// Public or [SerializeField] instance fields, not [NonSerialized] or readonly, of a type Unity
        /// serializes, from the class up its bases.
        /// </summary>
        internal static FieldInfo[] Fields(Type t)
        {
            FieldInfo[] found;
            if (fieldCache.TryGetValue(t, out found))
            {
                return found;
            }
            List<FieldInfo> list = new List<FieldInfo>();
            for (Type k = t; k != null && k != typeof(Object) && k != typeof(object); k = k.BaseType)
            {
                foreach (FieldInfo f in k.GetFields(Flags))
                {
                    if (f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false))
                    {
                        continue;
                    }
                    if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), true))
                    {
                        continue;
                    }
                    if (IsSerializable(f.FieldType))
                    {
                        list.Add(f);
                    }
                }
            }
            found = list.ToArray();
            fieldCache[t] = found;
            return found;
        }

        internal static FieldInfo Field(Type t, string name)
        {
            foreach (FieldInfo f in Fields(t))
            {
                if (f.Name == name)
                {
                    return f;
                }
            }
            return null;
        }

        internal static bool IsList(Type t)
        {
            return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);
        }

        internal static Type ElementType(Type t)
        {
            return t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
        }

        internal static bool IsSerializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t))
            {
                return true;
            }
            if ((t.IsArray && t.GetArrayRank() == 1) || IsList(t))
            {
                Type e = ElementType(t);
                return !e.IsArray && !IsList(e) && IsSerializable(e);
            }
            if (t.IsValueType)
            {
                return t.Assembly == typeof(Object).Assembly || t.IsDefined(typeof(SerializableAttribute), false);
            }
            return IsSerializableClass(t);
        }

        internal static bool IsSerializableClass(Type t)
        {
            return t.IsClass && !t.IsAbstract && t.IsDefined(typeof(SerializableAttribute), false)
                && !typeof(Delegate).IsAssignableFrom(t) && !typeof(Object).IsAssignableFrom(t)
                && (t.Namespace == null || !t.Namespace.StartsWith("System"));
        }

        internal static object New(Type t)
        {
            if (t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
            {
                return Activator.CreateInstance(t, true);
            }
            return RuntimeHelpers.GetUninitializedObject(t);
        }

        /// <summary>
        /// Null strings become "", null arrays and lists empty, null UnityEvents and [Serializable]
        /// classes an instance (filled the same way, to a limited depth).
        /// </summary>
        internal static void ApplyDefaults(object obj, int depth)
        {
            foreach (FieldInfo f in Fields(obj.GetType()))
            {
                Type t = f.FieldType;
                object v = f.GetValue(obj);
                if (t == typeof(string))
                {
                    if (v == null)
                    {
                        f.SetValue(obj, "");
                    }
                }
                else if (t.IsArray)
                {
                    if (v == null)
                    {
                        f.SetValue(obj, Array.CreateInstance(t.GetElementType(), 0));
                    }
                }
                else if (IsList(t))
                {
                    if (v == null)
                    {
                        f.SetValue(obj, Activator.CreateInstance(t));
                    }
                }
                else if (IsSerializableClass(t) && depth < MaxDepth)
                {
                    if (v == null)
                    {
                        v = New(t);
                        f.SetValue(obj, v);
                    }
                    ApplyDefaults(v, depth + 1);
                }
            }
        }

        /// <summary>
        /// Copies every serialized field of dst's class from src; objects found in map are replaced by
        /// their clones, lists, arrays and [Serializable] classes are copied deeply.
        /// </summary>
        internal static void CopyFields(object src, object dst, Dictionary<Object, Object> map, int depth)
        {
            foreach (FieldInfo f in Fields(dst.GetType()))
            {
                f.SetValue(dst, CopyValue(f.GetValue(src), f.FieldType, map, depth));
            }
        }

        static object CopyValue(object v, Type t, Dictionary<Object, Object> map, int depth)
        {
            if (v == null)
            {
                return null;
            }
            if (v is Object)
            {
                Object clone;
                return map.TryGetValue((Object)v, out clone) ? clone : v;
            }
            if (t.IsArray)
            {
                Array a = (Array)v;
                Array copy = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++)
                {
                    copy.SetValue(CopyValue(a.GetValue(i), t.GetElementType(), map, depth), i);
                }
                return copy;
            }
            if (IsList(t))
            {
                IList list = (IList)Activator.CreateInstance(t);
                Type e = ElementType(t);
                foreach (object item in (IList)v)
                {
                    list.Add(CopyValue(item, e, map, depth));
                }
                return list;
            }
            if (IsSerializableClass(t))
            {
                if (depth >= MaxDepth)
                {
                    return null;
                }
                object copy = New(t);
                CopyFields(v, copy, map, depth + 1);
                return copy;
            }
            return v;
        }
    }
}
