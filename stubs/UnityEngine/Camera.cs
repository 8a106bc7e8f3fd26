// Stand-in for Unity's Camera (UnityEngine).
namespace UnityEngine
{
    public class Camera : Behaviour
    {
    }
}
