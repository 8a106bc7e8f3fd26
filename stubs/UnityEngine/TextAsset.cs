// Stand-in for Unity's TextAsset (UnityEngine).
namespace UnityEngine
{
    public class TextAsset : Object
    {
        public string text = string.Empty;

        public override string ToString()
        {
            return text;
        }
    }
}
