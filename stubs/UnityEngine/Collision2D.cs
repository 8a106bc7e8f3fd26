// Stand-in for Unity's Collision2D and ContactPoint2D (UnityEngine).

namespace UnityEngine
{
    /// <summary>
    /// One contact: a point on the touching face and the normal pointing from the other collider
    /// toward the receiver.
    /// </summary>
    public struct ContactPoint2D
    {
        internal ContactPoint2D(Vector2 point, Vector2 normal)
        {
            this.point = point;
            this.normal = normal;
        }

        public Vector2 point { get; }
        public Vector2 normal { get; }
    }

    /// <summary>
    /// What the receiver of OnCollisionEnter2D/Stay2D/Exit2D is told: collider is the other's,
    /// otherRigidbody its own, relativeVelocity the other body's velocity minus its own before
    /// the push-out.
    /// </summary>
    public class Collision2D
    {
        internal Collision2D(Collider2D collider, Collider2D otherCollider, Vector2 relativeVelocity, ContactPoint2D[] contacts)
        {
            this.collider = collider;
            otherRigidbody = otherCollider.attachedRigidbody;
            this.relativeVelocity = relativeVelocity;
            this.contacts = contacts;
        }

        public Collider2D collider { get; }
        public Rigidbody2D otherRigidbody { get; }
        public Vector2 relativeVelocity { get; }
        public ContactPoint2D[] contacts { get; }
    }
}
