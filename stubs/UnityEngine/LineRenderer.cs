// Stand-in for Unity's LineRenderer (UnityEngine).
namespace UnityEngine
{
    public class LineRenderer : Renderer
    {
        public Vector3[] positions = new Vector3[0];
        public Color startColor = Color.white;
        public Color endColor = Color.white;
    }
}
