// Stand-in for Unity's Rigidbody2D and ForceMode2D (UnityEngine).
using System;

namespace UnityEngine
{
    public enum ForceMode2D
    {
        Force = 0,
        Impulse = 1
    }

    /// <summary>
    /// A plain body moved by Physics2D.Simulate: dynamic bodies get gravity and forces, kinematic
    /// ones only move by their velocity, and a body that is not simulated is left out of physics
    /// with its colliders.
    /// </summary>
    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float angularVelocity;
        public float gravityScale = 1f;
        public bool isKinematic;
        public bool simulated = true;
        public float mass = 1f;

        [NonSerialized]
        internal Vector2 force;
        [NonSerialized]
        internal bool hasMoveTarget;
        [NonSerialized]
        internal Vector2 moveTarget;
        [NonSerialized]
        internal Vector2 stepVelocity;
        [NonSerialized]
        internal Vector2 stepStart;

        /// <summary>
        /// The body's world position, which is its transform's; setting it moves the transform
        /// at once and keeps z.
        /// </summary>
        public Vector2 position
        {
            get { return transform.position; }
            set
            {
                Vector3 p = transform.position;
                transform.position = new Vector3(value.x, value.y, p.z);
            }
        }

        /// <summary>
        /// The body goes to the position in the next physics step, in place of that step's
        /// movement by velocity.
        /// </summary>
        public void MovePosition(Vector2 position)
        {
            hasMoveTarget = true;
            moveTarget = position;
        }

        /// <summary>
        /// Force is summed until the next physics step, which applies it over that step; an
        /// impulse changes the velocity at once. Only dynamic bodies are affected when stepped.
        /// </summary>
        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
        {
            if (mode == ForceMode2D.Impulse)
            {
                if (!isKinematic)
                {
                    velocity += force / mass;
                }
            }
            else
            {
                this.force += force;
            }
        }

        /// <summary>
        /// One step of motion: gravity and forces for a dynamic body, then the move to the
        /// MovePosition target or by velocity, and the turn by angularVelocity about z. The
        /// position the move starts from (after a MovePosition jump) and the velocity before any
        /// push-out are kept for the collision pass.
        /// </summary>
        internal void Step(float dt)
        {
            if (!isKinematic)
            {
                velocity += Physics2D.gravity * gravityScale * dt + force / mass * dt;
            }
            force = Vector2.zero;
            if (hasMoveTarget)
            {
                hasMoveTarget = false;
                position = moveTarget;
                stepStart = moveTarget;
            }
            else
            {
                stepStart = position;
                if (velocity != Vector2.zero)
                {
                    position = stepStart + velocity * dt;
                }
            }
            if (angularVelocity != 0f)
            {
                transform.rotation = Quaternion.Euler(0f, 0f, angularVelocity * dt) * transform.rotation;
            }
            stepVelocity = velocity;
        }
    }
}
