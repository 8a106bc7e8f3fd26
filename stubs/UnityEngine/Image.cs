// Stand-in for Unity's UI Image (UnityEngine.UI).
namespace UnityEngine.UI
{
    public class Image : MaskableGraphic
    {
        public Sprite sprite;
    }
}
