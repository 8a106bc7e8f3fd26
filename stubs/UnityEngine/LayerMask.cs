// Stand-in for Unity's LayerMask and the layer settings of the 2D collision matrix (UnityEngine).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    [Serializable]
    public struct LayerMask
    {
        [SerializeField]
        private int m_Mask;

        static bool loaded;
        static readonly Dictionary<string, int> layersByName = new Dictionary<string, int>();
        static readonly bool[,] ignored = new bool[32, 32];

        public static implicit operator int(LayerMask mask)
        {
            return mask.m_Mask;
        }

        public static implicit operator LayerMask(int intVal)
        {
            LayerMask mask = new LayerMask();
            mask.m_Mask = intVal;
            return mask;
        }

        public static int NameToLayer(string layerName)
        {
            Load();
            int layer;
            if (layerName != null && layersByName.TryGetValue(layerName, out layer))
            {
                return layer;
            }
            return -1;
        }

        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (string layerName in layerNames)
            {
                int layer = NameToLayer(layerName);
                if (layer >= 0)
                {
                    mask |= 1 << layer;
                }
            }
            return mask;
        }

        /// <summary>
        /// True when the collision matrix says the two layers do not collide (nor trigger).
        /// </summary>
        internal static bool Ignored(int a, int b)
        {
            Load();
            if (a < 0 || a > 31 || b < 0 || b > 31)
            {
                return false;
            }
            return ignored[a, b];
        }

        static void AddLayer(string layerName, int layer)
        {
            if (layer < 0 || layer > 31)
            {
                throw new InvalidOperationException("Physics2D.json: layer " + layerName + " = " + layer + " is outside 0..31");
            }
            layersByName[layerName] = layer;
        }

        /// <summary>
        /// Built-in layers, then ProjectSettings/Physics2D.json beside the program, read once.
        /// </summary>
        static void Load()
        {
            if (loaded)
            {
                return;
            }
            loaded = true;
            AddLayer("Default", 0);
            AddLayer("TransparentFX", 1);
            AddLayer("Ignore Raycast", 2);
            AddLayer("Water", 4);
            AddLayer("UI", 5);

            string path = Path.Combine(AppContext.BaseDirectory, "ProjectSettings", "Physics2D.json");
            if (!File.Exists(path))
            {
                return;
            }
            using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(path)))
            {
                JsonElement root = doc.RootElement;
                JsonElement layers;
                if (root.TryGetProperty("layers", out layers))
                {
                    foreach (JsonProperty p in layers.EnumerateObject())
                    {
                        // A name given again overwrites its earlier number, and two names may
                        // share one, so even a built-in layer such as Default can be moved; in
                        // Unity each layer index has exactly one name and the built-in ones are
                        // fixed.
                        AddLayer(p.Name, p.Value.GetInt32());
                    }
                }
                JsonElement ignore;
                if (root.TryGetProperty("ignore", out ignore))
                {
                    foreach (JsonElement pair in ignore.EnumerateArray())
                    {
                        int a = LayerOf(pair[0].GetString());
                        int b = LayerOf(pair[1].GetString());
                        ignored[a, b] = true;
                        ignored[b, a] = true;
                    }
                }
            }
        }

        static int LayerOf(string layerName)
        {
            int layer;
            if (!layersByName.TryGetValue(layerName, out layer))
            {
                throw new InvalidOperationException("Physics2D.json: unknown layer \"" + layerName + "\" in ignore");
            }
            return layer;
        }
    }
}
