// Stand-in for Unity's Mesh asset (UnityEngine).
using System.Collections.Generic;

namespace UnityEngine
{
    public class Mesh : Object
    {
        public Vector3[] vertices = new Vector3[0];

        public Mesh()
        {
        }

        // A copy that owns its own vertex data, as MeshFilter.mesh hands out.
        internal Mesh(Mesh source)
        {
            name = source.name + " Instance";
            vertices = (Vector3[])source.vertices.Clone();
        }

        public void GetVertices(List<Vector3> vertices)
        {
            vertices.Clear();
            vertices.AddRange(this.vertices);
        }
    }
}
