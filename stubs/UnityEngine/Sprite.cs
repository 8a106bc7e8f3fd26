// Stand-in for Unity's Sprite asset (UnityEngine).
namespace UnityEngine
{
    public class Sprite : Object
    {
        public Sprite()
        {
        }
    }
}
