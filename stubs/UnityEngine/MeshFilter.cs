// Stand-in for Unity's MeshFilter (UnityEngine).
using System;

namespace UnityEngine
{
    public class MeshFilter : Component
    {
        public Mesh sharedMesh;

        [NonSerialized]
        private bool meshOwned;

        // This filter's own copy of the mesh, made on first access (an empty mesh when none is set).
        public Mesh mesh
        {
            get
            {
                if (sharedMesh == null)
                {
                    sharedMesh = new Mesh();
                    meshOwned = true;
                }
                else if (!meshOwned)
                {
                    sharedMesh = new Mesh(sharedMesh);
                    meshOwned = true;
                }
                return sharedMesh;
            }
        }
    }
}
