// Stand-in for Unity's BoxCollider2D (UnityEngine).

namespace UnityEngine
{
    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1f, 1f);

        /// <summary>
        /// The box's size times the absolute lossy scale, around the scaled offset.
        /// </summary>
        public override Bounds bounds
        {
            get
            {
                Vector3 scale = transform.lossyScale;
                Vector2 s = new Vector2(size.x * Mathf.Abs(scale.x), size.y * Mathf.Abs(scale.y));
                Vector2 c = WorldCenter();
                return new Bounds(new Vector3(c.x, c.y, 0f), new Vector3(s.x, s.y, 0f));
            }
        }
    }
}
