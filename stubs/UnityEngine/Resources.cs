// Stand-in for Unity's Resources (UnityEngine): prefab templates from JSON, text assets, blank art placeholders.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<(string, Type), Object> loaded = new Dictionary<(string, Type), Object>();

        internal static string Root
        {
            get { return Path.Combine(AppContext.BaseDirectory, "Resources"); }
        }

        public static T Load<T>(string path) where T : Object
        {
            return (T)Load(path, typeof(T));
        }

        /// <summary>
        /// GameObject: the template read once from Resources/path.json (null when absent);
        /// TextAsset: Resources/path.txt (null when absent); other assets: a blank placeholder named
        /// after the file.
        /// </summary>
        public static Object Load(string path, Type type)
        {
            Object found;
            if (loaded.TryGetValue((path, type), out found))
            {
                return found;
            }
            string file = Path.Combine(Root, path);
            string shortName = Path.GetFileName(path);
            if (type == typeof(GameObject) || type == typeof(Object) || typeof(Component).IsAssignableFrom(type))
            {
                if (File.Exists(file + ".json"))
                {
                    Object cached;
                    GameObject template = loaded.TryGetValue((path, typeof(GameObject)), out cached)
                        ? (GameObject)cached
                        : PrefabLoader.Load(file + ".json", shortName, path);
                    found = type == typeof(GameObject) || type == typeof(Object) ? template : template.GetComponent(type);
                }
                else if (type == typeof(Object) && File.Exists(file + ".txt"))
                {
                    found = Load(path, typeof(TextAsset));
                }
            }
            else if (type == typeof(TextAsset))
            {
                if (File.Exists(file + ".txt"))
                {
                    TextAsset t = new TextAsset();
                    t.text = File.ReadAllText(file + ".txt");
                    t.name = shortName;
                    found = t;
                }
            }
            else if (typeof(Object).IsAssignableFrom(type) && !type.IsAbstract)
            {
                found = (Object)Activator.CreateInstance(type, true);
                found.name = shortName;
            }
            loaded[(path, type)] = found;
            return found;
        }

        /// <summary>
        /// Called by the prefab loader before it sets fields, so prefabs may refer to each other.
        /// </summary>
        internal static void Remember(string path, GameObject template)
        {
            loaded[(path, typeof(GameObject))] = template;
        }

        internal static void Reset()
        {
            loaded.Clear();
        }
    }
}
