// Stand-in for Unity's Renderer (UnityEngine).
using System;

namespace UnityEngine
{
    public class Renderer : Component
    {
        public bool enabled = true;
        public Material sharedMaterial;

        // Whether sharedMaterial is this renderer's own copy (runtime only, as in Unity).
        [NonSerialized]
        private bool materialOwned;

        // The first material, copied for this renderer on first access, as Unity does.
        public Material material
        {
            get
            {
                if (sharedMaterial != null && !materialOwned)
                {
                    sharedMaterial = new Material(sharedMaterial);
                    sharedMaterial.name += " (Instance)";
                    materialOwned = true;
                }
                return sharedMaterial;
            }
            set
            {
                sharedMaterial = value;
                materialOwned = true;
            }
        }
    }
}
