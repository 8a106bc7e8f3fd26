// Stand-in for Unity's CircleCollider2D (UnityEngine).

namespace UnityEngine
{
    /// <summary>
    /// A circle of radius times the larger absolute lossy scale; OverlapPoint tests the circle,
    /// while contacts, triggers and casts treat it as its bounding box.
    /// </summary>
    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;

        public override Bounds bounds
        {
            get
            {
                float r = WorldRadius();
                Vector2 c = WorldCenter();
                return new Bounds(new Vector3(c.x, c.y, 0f), new Vector3(r * 2f, r * 2f, 0f));
            }
        }

        protected override bool ShapeContains(Vector2 point)
        {
            float r = WorldRadius();
            return (point - WorldCenter()).sqrMagnitude <= r * r;
        }

        float WorldRadius()
        {
            Vector3 scale = transform.lossyScale;
            return radius * Mathf.Max(Mathf.Abs(scale.x), Mathf.Abs(scale.y));
        }
    }
}
