// Stand-in for Unity's TextMesh (UnityEngine).
namespace UnityEngine
{
    public class TextMesh : Component
    {
        public string text = string.Empty;
        public Color color = Color.white;
    }
}
