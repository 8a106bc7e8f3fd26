// Stand-in for Unity's Font asset (UnityEngine).
namespace UnityEngine
{
    public class Font : Object
    {
        public Font()
        {
        }
    }
}
