// Stand-in for Unity's Collider2D (UnityEngine).
using System;

namespace UnityEngine
{
    /// <summary>
    /// Base of the 2D colliders. Its shape is an axis-aligned box in world space (rotation is
    /// ignored); it belongs to the nearest Rigidbody2D in its parents, itself included, and is
    /// static without one.
    /// </summary>
    public abstract class Collider2D : Behaviour
    {
        public Vector2 offset;
        public bool isTrigger;

        [NonSerialized]
        private int pairId;
        private static int nextPairId;

        /// <summary>
        /// World AABB: centre at the transform's position plus the offset scaled by the lossy
        /// scale, z 0 and depth 0 (2D physics ignores z).
        /// </summary>
        public abstract Bounds bounds { get; }

        public Rigidbody2D attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Rigidbody2D body = t.GetComponent<Rigidbody2D>();
                    if (body != null)
                    {
                        return body;
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// False for a collider outside the simulation (disabled, inactive, or on a body that is
        /// not simulated), as Unity's is.
        /// </summary>
        public bool OverlapPoint(Vector2 point)
        {
            return InSimulation() && ShapeContains(point);
        }

        protected virtual bool ShapeContains(Vector2 point)
        {
            Bounds b = bounds;
            Vector3 lo = b.min;
            Vector3 hi = b.max;
            return point.x >= lo.x && point.x <= hi.x && point.y >= lo.y && point.y <= hi.y;
        }

        internal bool InSimulation()
        {
            if (!enabled || !gameObject.activeInHierarchy)
            {
                return false;
            }
            Rigidbody2D body = attachedRigidbody;
            return body == null || body.simulated;
        }

        /// <summary>
        /// World centre of the shape, from the transform and the offset scaled by lossy scale.
        /// </summary>
        protected Vector2 WorldCenter()
        {
            Vector3 scale = transform.lossyScale;
            Vector2 p = transform.position;
            return p + new Vector2(offset.x * scale.x, offset.y * scale.y);
        }

        /// <summary>
        /// A number unique to this collider, for the physics step's pair memory.
        /// </summary>
        internal int PairId
        {
            get
            {
                if (pairId == 0)
                {
                    nextPairId++;
                    pairId = nextPairId;
                }
                return pairId;
            }
        }
    }
}
