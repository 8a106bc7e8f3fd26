// Stand-in for Unity's Material asset (UnityEngine).
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        private readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();

        public Material()
        {
            colors["_Color"] = Color.white;
        }

        // Copies the source's name and properties, as Unity's copy constructor does.
        public Material(Material source)
        {
            name = source.name;
            foreach (KeyValuePair<string, Color> kv in source.colors)
            {
                colors[kv.Key] = kv.Value;
            }
        }

        public Color color
        {
            get { return GetColor("_Color"); }
        }

        public void SetColor(string name, Color value)
        {
            colors[name] = value;
        }

        // Unity returns black (all zero) for a property the material does not have.
        public Color GetColor(string name)
        {
            Color c;
            if (colors.TryGetValue(name, out c))
            {
                return c;
            }
            return new Color(0f, 0f, 0f, 0f);
        }
    }
}
