// Stand-in for Unity's UI Graphic (UnityEngine.UI).
namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
    }
}
