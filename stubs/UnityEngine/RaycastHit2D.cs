// Stand-in for Unity's RaycastHit2D (UnityEngine).

namespace UnityEngine
{
    /// <summary>
    /// A cast's hit; collider is null when nothing was hit.
    /// </summary>
    public struct RaycastHit2D
    {
        internal RaycastHit2D(Collider2D collider, Vector2 point, float distance)
        {
            this.collider = collider;
            this.point = point;
            this.distance = distance;
        }

        public Collider2D collider { get; }
        public Vector2 point { get; }
        public float distance { get; }
    }
}
