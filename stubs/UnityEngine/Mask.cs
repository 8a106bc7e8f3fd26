// Stand-in for Unity's UI Mask (UnityEngine.UI).
namespace UnityEngine.UI
{
    public class Mask : MonoBehaviour
    {
    }
}
