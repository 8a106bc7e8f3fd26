// Stand-in for Unity's UI Text (UnityEngine.UI).
namespace UnityEngine.UI
{
    public class Text : MaskableGraphic
    {
        public string text = string.Empty;
        public Font font;
    }
}
