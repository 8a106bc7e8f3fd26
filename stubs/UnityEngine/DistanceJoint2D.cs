// Stand-in for Unity's DistanceJoint2D (UnityEngine).

namespace UnityEngine
{
    /// <summary>
    /// A rope: while enabled with a connectedBody, each physics step keeps its own body (the
    /// nearest Rigidbody2D in its parents) within distance of the connected body's position and
    /// removes the velocity that would stretch it further. Anchors are the bodies' positions.
    /// </summary>
    public class DistanceJoint2D : Behaviour
    {
        public Rigidbody2D connectedBody;
        public float distance = 1f;

        internal void Step()
        {
            if (!enabled || connectedBody == null || !connectedBody.simulated || !connectedBody.gameObject.activeInHierarchy)
            {
                return;
            }
            Rigidbody2D body = null;
            for (Transform t = transform; t != null && body == null; t = t.parent)
            {
                body = t.GetComponent<Rigidbody2D>();
            }
            if (body == null || body == connectedBody || !body.simulated)
            {
                return;
            }
            Vector2 anchor = connectedBody.position;
            Vector2 d = body.position - anchor;
            float length = d.magnitude;
            if (length <= distance || length <= 0f)
            {
                return;
            }
            Vector2 outward = d / length;
            body.position = anchor + outward * distance;
            float stretch = Vector2.Dot(body.velocity - connectedBody.velocity, outward);
            if (stretch > 0f)
            {
                body.velocity -= outward * stretch;
            }
        }
    }
}
