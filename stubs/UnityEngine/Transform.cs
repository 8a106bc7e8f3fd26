// Stand-in for Unity's Transform and Space (UnityEngine): a parent/child hierarchy with position, rotation and scale.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum Space
    {
        World = 0,
        Self = 1
    }

    public class Transform : Component, IEnumerable
    {
        [NonSerialized] internal Transform parentTr;
        [NonSerialized] internal List<Transform> children = new List<Transform>();
        [NonSerialized] internal Vector3 lp = new Vector3(0f, 0f, 0f);
        [NonSerialized] internal Quaternion lr = new Quaternion(0f, 0f, 0f, 1f);
        [NonSerialized] internal Vector3 ls = new Vector3(1f, 1f, 1f);

        internal Transform()
        {
        }

        public Vector3 localPosition
        {
            get { return lp; }
            set { lp = value; }
        }

        public Quaternion localRotation
        {
            get { return lr; }
            set { lr = value; }
        }

        public Vector3 localScale
        {
            get { return ls; }
            set { ls = value; }
        }

        public Vector3 position
        {
            get { return parentTr == null ? lp : parentTr.TransformPoint(lp); }
            set { lp = parentTr == null ? value : parentTr.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return parentTr == null ? lr : parentTr.rotation * lr; }
            set { lr = parentTr == null ? value : Inverse(parentTr.rotation) * value; }
        }

        /// <summary>
        /// The product of the scales up the hierarchy (rotation ignored, as Unity's approximation).
        /// </summary>
        public Vector3 lossyScale
        {
            get { return parentTr == null ? ls : Mul(parentTr.lossyScale, ls); }
        }

        public Vector3 right
        {
            get { return rotation * new Vector3(1f, 0f, 0f); }
            set { rotation = FromTo(new Vector3(1f, 0f, 0f), value); }
        }

        public Vector3 up
        {
            get { return rotation * new Vector3(0f, 1f, 0f); }
            set { rotation = FromTo(new Vector3(0f, 1f, 0f), value); }
        }

        public Vector3 forward
        {
            get { return rotation * new Vector3(0f, 0f, 1f); }
            set { rotation = Look(value); }
        }

        public Transform parent
        {
            get { return parentTr; }
            set { SetParent(value, true); }
        }

        public Transform root
        {
            get
            {
                Transform t = this;
                while (t.parentTr != null)
                {
                    t = t.parentTr;
                }
                return t;
            }
        }

        public IEnumerator GetEnumerator()
        {
            // Enumerates a copy of the child list taken at the call, so reparenting during the
            // loop neither skips nor repeats children; Unity's own enumerator reads the live child
            // list by index.
            return children.ToArray().GetEnumerator();
        }

        public void SetParent(Transform p)
        {
            SetParent(p, true);
        }

        /// <summary>
        /// Keeps the world position, rotation and scale unless worldPositionStays is false.
        /// </summary>
        public void SetParent(Transform p, bool worldPositionStays)
        {
            for (Transform t = p; t != null; t = t.parentTr)
            {
                if (t == this)
                {
                    Debug.LogError("Cannot parent a transform to itself or its child.");
                    return;
                }
            }
            Vector3 wp = position;
            Quaternion wr = rotation;
            Vector3 ws = lossyScale;
            if (parentTr != null)
            {
                parentTr.children.Remove(this);
            }
            parentTr = p;
            if (p != null)
            {
                p.children.Add(this);
            }
            if (worldPositionStays)
            {
                position = wp;
                rotation = wr;
                ls = p == null ? ws : Div(ws, p.lossyScale);
            }
            if (go != null && !go.isTemplate && !go.isDead)
            {
                Engine.RefreshTree(go);
            }
        }

        public void SetAsLastSibling()
        {
            if (parentTr != null)
            {
                parentTr.children.Remove(this);
                parentTr.children.Add(this);
            }
        }

        /// <summary>
        /// A path of child names ("Arms/Left"), inactive children included.
        /// </summary>
        public Transform Find(string path)
        {
            Transform t = this;
            foreach (string part in path.Split('/'))
            {
                Transform next = null;
                foreach (Transform c in t.children)
                {
                    if (c.go.name == part)
                    {
                        next = c;
                        break;
                    }
                }
                if (next == null)
                {
                    return null;
                }
                t = next;
            }
            return t;
        }

        public void Rotate(Vector3 eulers)
        {
            Rotate(eulers, Space.Self);
        }

        public void Rotate(Vector3 eulers, Space relativeTo)
        {
            Quaternion q = Quaternion.Euler(eulers);
            if (relativeTo == Space.Self)
            {
                lr = lr * q;
            }
            else
            {
                rotation = q * rotation;
            }
        }

        public Vector3 TransformPoint(Vector3 point)
        {
            Vector3 p = lp + lr * Mul(ls, point);
            return parentTr == null ? p : parentTr.TransformPoint(p);
        }

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            Vector3 p = parentTr == null ? point : parentTr.InverseTransformPoint(point);
            return Div(Inverse(lr) * (p - lp), ls);
        }

        static Vector3 Mul(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
        }

        static Vector3 Div(Vector3 a, Vector3 b)
        {
            return new Vector3(b.x == 0f ? 0f : a.x / b.x, b.y == 0f ? 0f : a.y / b.y, b.z == 0f ? 0f : a.z / b.z);
        }

        static Quaternion Inverse(Quaternion q)
        {
            float n = q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w;
            if (n == 0f)
            {
                return new Quaternion(0f, 0f, 0f, 1f);
            }
            return new Quaternion(-q.x / n, -q.y / n, -q.z / n, q.w / n);
        }

        static Vector3 Cross(Vector3 a, Vector3 b)
        {
            return new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
        }

        static float Dot(Vector3 a, Vector3 b)
        {
            return a.x * b.x + a.y * b.y + a.z * b.z;
        }

        static Vector3 Unit(Vector3 a)
        {
            float m = (float)Math.Sqrt(Dot(a, a));
            return m < 1e-6f ? new Vector3(0f, 0f, 0f) : new Vector3(a.x / m, a.y / m, a.z / m);
        }

        /// <summary>
        /// The shortest rotation taking from onto to; opposite vectors turn about z when they lie in the xy plane.
        /// </summary>
        static Quaternion FromTo(Vector3 from, Vector3 to)
        {
            Vector3 a = Unit(from);
            Vector3 b = Unit(to);
            if (Dot(b, b) == 0f)
            {
                return new Quaternion(0f, 0f, 0f, 1f);
            }
            float d = Dot(a, b);
            if (d > 0.999999f)
            {
                return new Quaternion(0f, 0f, 0f, 1f);
            }
            if (d < -0.999999f)
            {
                Vector3 axis = Unit(new Vector3(0f, 0f, 1f) - a * a.z);
                if (Dot(axis, axis) == 0f)
                {
                    axis = Unit(new Vector3(0f, 1f, 0f) - a * a.y);
                }
                return new Quaternion(axis.x, axis.y, axis.z, 0f);
            }
            Vector3 c = Cross(a, b);
            float s = (float)Math.Sqrt((1f + d) * 2f);
            return new Quaternion(c.x / s, c.y / s, c.z / s, s * 0.5f);
        }

        /// <summary>
        /// The rotation whose forward is f and whose up is as near world up as it can be.
        /// </summary>
        static Quaternion Look(Vector3 forward)
        {
            Vector3 f = Unit(forward);
            if (Dot(f, f) == 0f)
            {
                return new Quaternion(0f, 0f, 0f, 1f);
            }
            Vector3 r = Unit(Cross(new Vector3(0f, 1f, 0f), f));
            if (Dot(r, r) == 0f)
            {
                return FromTo(new Vector3(0f, 0f, 1f), f);
            }
            Vector3 u = Cross(f, r);
            float m00 = r.x, m01 = u.x, m02 = f.x;
            float m10 = r.y, m11 = u.y, m12 = f.y;
            float m20 = r.z, m21 = u.z, m22 = f.z;
            float trace = m00 + m11 + m22;
            if (trace > 0f)
            {
                float s = (float)Math.Sqrt(trace + 1f) * 2f;
                return new Quaternion((m21 - m12) / s, (m02 - m20) / s, (m10 - m01) / s, 0.25f * s);
            }
            if (m00 > m11 && m00 > m22)
            {
                float s = (float)Math.Sqrt(1f + m00 - m11 - m22) * 2f;
                return new Quaternion(0.25f * s, (m01 + m10) / s, (m02 + m20) / s, (m21 - m12) / s);
            }
            if (m11 > m22)
            {
                float s = (float)Math.Sqrt(1f + m11 - m00 - m22) * 2f;
                return new Quaternion((m01 + m10) / s, 0.25f * s, (m12 + m21) / s, (m02 - m20) / s);
            }
            float s2 = (float)Math.Sqrt(1f + m22 - m00 - m11) * 2f;
            return new Quaternion((m02 + m20) / s2, (m12 + m21) / s2, 0.25f * s2, (m10 - m01) / s2);
        }
    }
}
