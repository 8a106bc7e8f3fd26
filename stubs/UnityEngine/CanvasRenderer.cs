// Stand-in for Unity's CanvasRenderer (UnityEngine).
namespace UnityEngine
{
    public class CanvasRenderer : Component
    {
        public float alpha = 1f;

        public void SetAlpha(float alpha)
        {
            this.alpha = alpha;
        }
    }
}
