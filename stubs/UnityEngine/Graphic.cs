// Stand-in for Unity's UI Graphic (UnityEngine.UI).
namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;

        // The CanvasRenderer beside this graphic, added when absent, as Unity's RequireComponent does.
        public CanvasRenderer canvasRenderer
        {
            get
            {
                CanvasRenderer cr = GetComponent<CanvasRenderer>();
                if (cr == null)
                {
                    cr = gameObject.AddComponent<CanvasRenderer>();
                }
                return cr;
            }
        }
    }
}
