// Stand-in for Unity's prefab assets (UnityEngine): builds a template hierarchy from the project's prefab JSON.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    internal static class PrefabLoader
    {
        static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();
        static readonly string[] nodeKeys = { "name", "layer", "active", "position", "rotation", "scale", "components", "children" };

        sealed class Pending
        {
            internal Component component;
            internal JsonElement entry;
        }

        /// <summary>
        /// A template (never in the scene, never run) from one prefab file; any fault is an error
        /// naming the file.
        /// </summary>
        internal static GameObject Load(string file, string defaultName, string path)
        {
            // Prefabs are read as JSON here, with comments and trailing commas allowed, whereas
            // Unity stores prefab assets as YAML that refers to objects by file ID.
            JsonDocumentOptions options = new JsonDocumentOptions();
            options.CommentHandling = JsonCommentHandling.Skip;
            options.AllowTrailingCommas = true;
            try
            {
                using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file), options))
                {
                    List<Pending> pending = new List<Pending>();
                    GameObject root = Node(doc.RootElement, defaultName, pending);
                    Resources.Remember(path, root);
                    foreach (Pending p in pending)
                    {
                        SetMembers(p.component, p.entry, root);
                    }
                    return root;
                }
            }
            catch (Exception e)
            {
                // Any fault, such as an unknown key, layer, type or reference, fails the whole
                // load with an error naming the prefab, where Unity would still load the asset.
                throw new InvalidDataException("Prefab '" + path + "': " + e.Message, e);
            }
        }

        static GameObject Node(JsonElement node, string defaultName, List<Pending> pending)
        {
            foreach (JsonProperty p in node.EnumerateObject())
            {
                if (!nodeKeys.Contains(p.Name))
                {
                    throw new InvalidDataException("unknown key '" + p.Name + "' on an object");
                }
            }
            JsonElement v;
            string name = node.TryGetProperty("name", out v) ? v.GetString() : defaultName;
            GameObject g = new GameObject(name, true);
            if (node.TryGetProperty("layer", out v))
            {
                int layer = v.ValueKind == JsonValueKind.Number ? v.GetInt32() : LayerMask.NameToLayer(v.GetString());
                if (layer < 0)
                {
                    throw new InvalidDataException("unknown layer '" + v.GetString() + "' on " + name);
                }
                g.layer = layer;
            }
            if (node.TryGetProperty("active", out v))
            {
                g.selfActive = v.GetBoolean();
            }
            if (node.TryGetProperty("position", out v))
            {
                g.tr.lp = (Vector3)Convert(v, typeof(Vector3), null, null);
            }
            if (node.TryGetProperty("rotation", out v))
            {
                g.tr.lr = Quaternion.Euler((Vector3)Convert(v, typeof(Vector3), null, null));
            }
            if (node.TryGetProperty("scale", out v))
            {
                g.tr.ls = (Vector3)Convert(v, typeof(Vector3), null, null);
            }
            if (node.TryGetProperty("components", out v))
            {
                foreach (JsonElement entry in v.EnumerateArray())
                {
                    JsonElement typeName;
                    if (!entry.TryGetProperty("type", out typeName))
                    {
                        throw new InvalidDataException("a component of " + name + " has no \"type\"");
                    }
                    Type t = FindType(typeName.GetString());
                    Component c = t == typeof(Transform) ? g.tr : Engine.CreateComponent(g, t);
                    Pending p = new Pending();
                    p.component = c;
                    p.entry = entry;
                    pending.Add(p);
                }
            }
            if (node.TryGetProperty("children", out v))
            {
                foreach (JsonElement child in v.EnumerateArray())
                {
                    GameObject gc = Node(child, "GameObject", pending);
                    gc.tr.parentTr = g.tr;
                    g.tr.children.Add(gc.tr);
                }
            }
            return g;
        }

        /// <summary>
        /// A component class by simple (or full) name, in the game, the stand-in or any assembly using it.
        /// </summary>
        static Type FindType(string name)
        {
            Type found;
            if (types.TryGetValue(name, out found))
            {
                return found;
            }
            for (int attempt = 0; attempt < 2 && found == null; attempt++)
            {
                if (attempt == 1)
                {
                    try
                    {
                        Assembly.Load("Game");
                    }
                    catch (Exception)
                    {
                        break;
                    }
                }
                foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
                {
                    if (a != typeof(Object).Assembly && !a.GetReferencedAssemblies().Any(r => r.Name == "UnityEngine"))
                    {
                        continue;
                    }
                    Type[] all;
                    try
                    {
                        all = a.GetTypes();
                    }
                    catch (ReflectionTypeLoadException e)
                    {
                        all = e.Types.Where(x => x != null).ToArray();
                    }
                    foreach (Type t in all)
                    {
                        if ((t.Name == name || t.FullName == name) && typeof(Component).IsAssignableFrom(t) && !t.IsAbstract)
                        {
                            found = t;
                            break;
                        }
                    }
                    if (found != null)
                    {
                        break;
                    }
                }
            }
            if (found == null)
            {
                // An unknown component type stops the load here, unlike Unity, which keeps a
                // missing-script placeholder on the object and goes on.
                throw new InvalidDataException("unknown component type '" + name + "'");
            }
            types[name] = found;
            return found;
        }

        /// <summary>
        /// Each key sets the serialized field of that name, else the settable property of that name.
        /// </summary>
        static void SetMembers(object target, JsonElement entry, GameObject root)
        {
            Type t = target.GetType();
            foreach (JsonProperty p in entry.EnumerateObject())
            {
                if (p.Name == "type" && target is Component)
                {
                    continue;
                }
                FieldInfo f = Serialization.Field(t, p.Name);
                if (f != null)
                {
                    f.SetValue(target, Convert(p.Value, f.FieldType, f.GetValue(target), root));
                    continue;
                }
                PropertyInfo prop = t.GetProperty(p.Name, BindingFlags.Instance | BindingFlags.Public);
                if (prop != null && prop.GetSetMethod() != null)
                {
                    prop.SetValue(target, Convert(p.Value, prop.PropertyType, null, root));
                    continue;
                }
                // Unity restores only serialized fields and silently drops data for fields the
                // class lacks; here a public settable property is used as a fallback and any other
                // key is an error.
                throw new InvalidDataException(t.Name + " has no serialized field or settable property '" + p.Name + "'");
            }
        }

        static object Convert(JsonElement v, Type t, object existing, GameObject root)
        {
            if (v.ValueKind == JsonValueKind.Null)
            {
                return t.IsValueType ? Activator.CreateInstance(t) : null;
            }
            if (t == typeof(string))
            {
                return v.GetString();
            }
            if (t == typeof(bool))
            {
                return v.GetBoolean();
            }
            if (t.IsEnum)
            {
                return v.ValueKind == JsonValueKind.String ? Enum.Parse(t, v.GetString()) : Enum.ToObject(t, v.GetInt64());
            }
            if (t == typeof(float) || t == typeof(double) || t == typeof(decimal))
            {
                return System.Convert.ChangeType(v.GetDouble(), t);
            }
            if (t.IsPrimitive)
            {
                return System.Convert.ChangeType(v.GetInt64(), t);
            }
            if (t == typeof(LayerMask))
            {
                int mask;
                if (v.ValueKind == JsonValueKind.Number)
                {
                    mask = v.GetInt32();
                }
                else if (v.ValueKind == JsonValueKind.String)
                {
                    mask = LayerMask.GetMask(v.GetString());
                }
                else
                {
                    mask = LayerMask.GetMask(v.EnumerateArray().Select(e => e.GetString()).ToArray());
                }
                return (LayerMask)mask;
            }
            if (t.IsArray || Serialization.IsList(t))
            {
                Type e = Serialization.ElementType(t);
                List<object> items = v.EnumerateArray().Select(x => Convert(x, e, null, root)).ToList();
                if (t.IsArray)
                {
                    Array a = Array.CreateInstance(e, items.Count);
                    for (int i = 0; i < items.Count; i++)
                    {
                        a.SetValue(items[i], i);
                    }
                    return a;
                }
                System.Collections.IList list = (System.Collections.IList)Activator.CreateInstance(t);
                foreach (object item in items)
                {
                    list.Add(item);
                }
                return list;
            }
            if (t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t))
            {
                GameObject g;
                JsonElement res;
                if (v.ValueKind == JsonValueKind.Object && v.TryGetProperty("resource", out res))
                {
                    g = Resources.Load<GameObject>(res.GetString());
                    if (g == null)
                    {
                        throw new InvalidDataException("no prefab '" + res.GetString() + "'");
                    }
                }
                else
                {
                    string path = v.GetString();
                    // References to objects and components are written as paths from the prefab
                    // root, empty for the root itself, or as a resource name, not as file IDs as
                    // in Unity.
                    Transform found = path == "" ? root.tr : root.tr.Find(path);
                    if (found == null)
                    {
                        throw new InvalidDataException("no object at path '" + path + "' in the prefab");
                    }
                    g = found.go;
                }
                if (t == typeof(GameObject))
                {
                    return g;
                }
                Component c = g.GetComponent(t);
                if (c == null)
                {
                    throw new InvalidDataException("'" + g.name + "' has no " + t.Name);
                }
                return c;
            }
            if (typeof(Object).IsAssignableFrom(t))
            {
                JsonElement res;
                string path = v.ValueKind == JsonValueKind.Object && v.TryGetProperty("resource", out res) ? res.GetString() : v.GetString();
                Object asset = Resources.Load(path, t);
                if (asset == null)
                {
                    throw new InvalidDataException("no " + t.Name + " resource '" + path + "'");
                }
                return asset;
            }
            if (t.IsValueType && v.ValueKind == JsonValueKind.Array)
            {
                return Struct(v, t);
            }
            if (v.ValueKind == JsonValueKind.Object && (t.IsValueType || Serialization.IsSerializableClass(t)))
            {
                object target = existing;
                if (target == null)
                {
                    target = t.IsValueType ? Activator.CreateInstance(t) : Serialization.New(t);
                    if (!t.IsValueType)
                    {
                        Serialization.ApplyDefaults(target, 1);
                    }
                }
                SetMembers(target, v, root);
                return target;
            }
            throw new InvalidDataException("cannot read " + v.GetRawText() + " as " + t.Name);
        }

        /// <summary>
        /// [x, y], [x, y, z], [r, g, b, a] ...: the constructor taking that many floats, else a longer
        /// one with the rest 0 (alpha 1 for a colour).
        /// </summary>
        static object Struct(JsonElement v, Type t)
        {
            float[] nums = v.EnumerateArray().Select(x => (float)x.GetDouble()).ToArray();
            if (t == typeof(Quaternion) && nums.Length == 3)
            {
                return Quaternion.Euler(new Vector3(nums[0], nums[1], nums[2]));
            }
            ConstructorInfo best = null;
            foreach (ConstructorInfo c in t.GetConstructors())
            {
                ParameterInfo[] ps = c.GetParameters();
                if (ps.Length >= nums.Length && ps.All(p => p.ParameterType == typeof(float))
                    && (best == null || ps.Length < best.GetParameters().Length))
                {
                    best = c;
                }
            }
            if (best == null)
            {
                throw new InvalidDataException("cannot read " + v.GetRawText() + " as " + t.Name);
            }
            object[] args = new object[best.GetParameters().Length];
            for (int i = 0; i < args.Length; i++)
            {
                args[i] = i < nums.Length ? nums[i] : (t == typeof(Color) && i == 3 ? 1f : 0f);
            }
            return best.Invoke(args);
        }
    }
}
