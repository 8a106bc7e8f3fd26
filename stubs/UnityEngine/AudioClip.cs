// Stand-in for Unity's AudioClip asset (UnityEngine).
namespace UnityEngine
{
    public class AudioClip : Object
    {
        // Length in seconds; art is not loaded, so every clip lasts one second unless set.
        public float length = 1f;

        public AudioClip()
        {
        }
    }
}
