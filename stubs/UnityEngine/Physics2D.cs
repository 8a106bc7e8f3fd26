// Stand-in for Unity's Physics2D: the simulation step, the collision matrix and the casts (UnityEngine).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Plain axis-aligned 2D physics. Each step moves the bodies, keeps distance joints, pushes
    /// dynamic bodies out of static and kinematic solids, then sends the collision and trigger
    /// messages. Dynamic bodies do not block each other and get no collision messages between
    /// them; there is no bounce and no friction.
    /// </summary>
    public static class Physics2D
    {
        public const int IgnoreRaycastLayer = 1 << 2;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;

        static readonly Vector2 defaultGravity = new Vector2(0f, -9.81f);

        public static Vector2 gravity = defaultGravity;

        /// <summary>
        /// Solids this close after the push-out still touch, so a body resting on the ground
        /// keeps its contact every step.
        /// </summary>
        const float ContactSkin = 0.01f;
        const float Tolerance = 0.0001f;

        class Shape
        {
            public Collider2D collider;
            public Rigidbody2D body;
            public int layer;
            public Bounds bounds;

            public bool Dynamic
            {
                get { return body != null && !body.isKinematic; }
            }
        }

        struct Pair
        {
            public Collider2D a;
            public Collider2D b;
        }

        struct Message
        {
            public GameObject target;
            public string name;
            public object argument;
        }

        static Dictionary<long, Pair> lastContacts = new Dictionary<long, Pair>();
        static Dictionary<long, Pair> lastTriggers = new Dictionary<long, Pair>();

        /// <summary>
        /// Forgets every contact and trigger pair and restores the default gravity.
        /// </summary>
        internal static void ResetState()
        {
            lastContacts.Clear();
            lastTriggers.Clear();
            gravity = defaultGravity;
        }

        /// <summary>
        /// One physics step of the given length, with its callbacks.
        /// </summary>
        public static bool Simulate(float step)
        {
            foreach (Rigidbody2D body in Object.FindObjectsOfType<Rigidbody2D>())
            {
                if (body.simulated)
                {
                    body.Step(step);
                }
            }
            foreach (DistanceJoint2D joint in Object.FindObjectsOfType<DistanceJoint2D>())
            {
                joint.Step();
            }

            List<Shape> shapes = LiveShapes();
            PushOut(shapes);
            foreach (Shape s in shapes)
            {
                s.bounds = s.collider.bounds;
            }

            List<Message> messages = new List<Message>();
            FindContacts(shapes, messages);
            FindTriggers(shapes, messages);
            foreach (Message m in messages)
            {
                if (m.target != null && m.target.activeInHierarchy)
                {
                    m.target.SendMessage(m.name, m.argument, SendMessageOptions.DontRequireReceiver);
                }
            }
            return true;
        }

        /// <summary>
        /// Every enabled collider on an active object that is not on a body left out of the
        /// simulation.
        /// </summary>
        static List<Shape> LiveShapes()
        {
            List<Shape> shapes = new List<Shape>();
            foreach (Collider2D c in Object.FindObjectsOfType<Collider2D>())
            {
                if (!c.enabled || !c.gameObject.activeInHierarchy)
                {
                    continue;
                }
                Rigidbody2D body = c.attachedRigidbody;
                if (body != null && !body.simulated)
                {
                    continue;
                }
                Shape s = new Shape();
                s.collider = c;
                s.body = body;
                s.layer = c.gameObject.layer;
                s.bounds = c.bounds;
                shapes.Add(s);
            }
            return shapes;
        }

        /// <summary>
        /// Solid pairs that collide: a dynamic body's solid against a solid with no body or a
        /// kinematic one, layers not ignored.
        /// </summary>
        static bool Collides(Shape s, Shape o)
        {
            return s.Dynamic && !s.collider.isTrigger && !o.collider.isTrigger
                && (o.body == null || o.body.isKinematic)
                && !LayerMask.Ignored(s.layer, o.layer);
        }

        static void PushOut(List<Shape> shapes)
        {
            foreach (Shape s in shapes)
            {
                foreach (Shape o in shapes)
                {
                    if (Collides(s, o))
                    {
                        PushOut(s, o);
                    }
                }
            }
        }

        /// <summary>
        /// Moves s's body out of o along one axis and zeroes its velocity into o. The axis is the
        /// one along which they were apart at the start of the step while overlapping on the
        /// other (so a fast fall lands on top and a walk into a wall stops at its side, and a
        /// body that passed through o this step comes back to the side it came from); when that
        /// does not decide, the axis of least overlap.
        /// </summary>
        static void PushOut(Shape s, Shape o)
        {
            Bounds sb = s.collider.bounds;
            Bounds ob = o.bounds;
            Vector2 delta = s.body.position - s.body.stepStart;
            if (o.body != null)
            {
                delta -= o.body.position - o.body.stepStart;
            }
            Vector2 now = sb.center;
            Vector2 before = now - delta;
            Vector2 reach = (Vector2)sb.extents + (Vector2)ob.extents;
            Vector2 oc = ob.center;

            float ox = reach.x - Mathf.Abs(now.x - oc.x);
            float oy = reach.y - Mathf.Abs(now.y - oc.y);
            float pox = reach.x - Mathf.Abs(before.x - oc.x);
            float poy = reach.y - Mathf.Abs(before.y - oc.y);
            bool crossedX = poy > Tolerance && oy > Tolerance && pox <= Tolerance && Side(before.x, oc.x) != Side(now.x, oc.x);
            bool crossedY = pox > Tolerance && ox > Tolerance && poy <= Tolerance && Side(before.y, oc.y) != Side(now.y, oc.y);
            if (!(ox > 0f && oy > 0f) && !crossedX && !crossedY)
            {
                return;
            }

            bool alongY;
            float side;
            if (poy <= Tolerance && pox > Tolerance)
            {
                alongY = true;
                side = Side(before.y, oc.y);
            }
            else if (pox <= Tolerance && poy > Tolerance)
            {
                alongY = false;
                side = Side(before.x, oc.x);
            }
            else
            {
                alongY = oy < ox;
                side = alongY ? Side(now.y, oc.y) : Side(now.x, oc.x);
            }

            Vector2 move = Vector2.zero;
            Vector2 v = s.body.velocity;
            if (alongY)
            {
                move.y = oc.y + side * reach.y - now.y;
                if (v.y * side < 0f)
                {
                    v.y = 0f;
                }
            }
            else
            {
                move.x = oc.x + side * reach.x - now.x;
                if (v.x * side < 0f)
                {
                    v.x = 0f;
                }
            }
            s.body.position = s.body.position + move;
            s.body.velocity = v;
        }

        static float Side(float a, float b)
        {
            return a >= b ? 1f : -1f;
        }

        /// <summary>
        /// Touching solid pairs (overlapping, or apart by no more than the skin) get Enter on the
        /// first step, Stay after; pairs that stopped touching get Exit.
        /// </summary>
        static void FindContacts(List<Shape> shapes, List<Message> messages)
        {
            Dictionary<long, Pair> now = new Dictionary<long, Pair>();
            foreach (Shape s in shapes)
            {
                foreach (Shape o in shapes)
                {
                    if (!Collides(s, o))
                    {
                        continue;
                    }
                    Vector2 normal;
                    Vector2 point;
                    if (!Touching(s.bounds, o.bounds, out normal, out point))
                    {
                        continue;
                    }
                    long key = Key(s.collider, o.collider);
                    Pair pair = new Pair();
                    pair.a = s.collider;
                    pair.b = o.collider;
                    now[key] = pair;
                    string name = lastContacts.ContainsKey(key) ? "OnCollisionStay2D" : "OnCollisionEnter2D";
                    Vector2 vs = s.body.stepVelocity;
                    Vector2 vo = o.body != null ? o.body.stepVelocity : Vector2.zero;
                    Add(messages, s.collider.gameObject, name,
                        new Collision2D(o.collider, s.collider, vo - vs, new ContactPoint2D[] { new ContactPoint2D(point, normal) }));
                    Add(messages, o.collider.gameObject, name,
                        new Collision2D(s.collider, o.collider, vs - vo, new ContactPoint2D[] { new ContactPoint2D(point, -normal) }));
                }
            }
            foreach (KeyValuePair<long, Pair> old in lastContacts)
            {
                if (now.ContainsKey(old.Key))
                {
                    continue;
                }
                Collider2D a = old.Value.a;
                Collider2D b = old.Value.b;
                if (a != null && b != null)
                {
                    Vector2 va = a.attachedRigidbody != null ? a.attachedRigidbody.velocity : Vector2.zero;
                    Vector2 vb = b.attachedRigidbody != null ? b.attachedRigidbody.velocity : Vector2.zero;
                    Add(messages, a.gameObject, "OnCollisionExit2D", new Collision2D(b, a, vb - va, new ContactPoint2D[0]));
                    Add(messages, b.gameObject, "OnCollisionExit2D", new Collision2D(a, b, va - vb, new ContactPoint2D[0]));
                }
            }
            lastContacts = now;
        }

        /// <summary>
        /// Whether box a touches box b; the normal points from b toward a along the axis of
        /// least overlap (or of the gap), and the point is on b's face, in the middle of the
        /// shared span.
        /// </summary>
        static bool Touching(Bounds a, Bounds b, out Vector2 normal, out Vector2 point)
        {
            normal = Vector2.zero;
            point = Vector2.zero;
            float loX = Mathf.Max(a.min.x, b.min.x);
            float hiX = Mathf.Min(a.max.x, b.max.x);
            float loY = Mathf.Max(a.min.y, b.min.y);
            float hiY = Mathf.Min(a.max.y, b.max.y);
            float ox = hiX - loX;
            float oy = hiY - loY;
            if (ox < -ContactSkin || oy < -ContactSkin || (ox <= 0f && oy <= 0f))
            {
                return false;
            }
            if (oy < ox)
            {
                float side = Side(a.center.y, b.center.y);
                normal = new Vector2(0f, side);
                point = new Vector2((loX + hiX) * 0.5f, side > 0f ? b.max.y : b.min.y);
            }
            else
            {
                float side = Side(a.center.x, b.center.x);
                normal = new Vector2(side, 0f);
                point = new Vector2(side > 0f ? b.max.x : b.min.x, (loY + hiY) * 0.5f);
            }
            return true;
        }

        /// <summary>
        /// Overlapping pairs with at least one trigger and at least one body, not on the same
        /// body, layers not ignored: Enter on the first step, Stay after, Exit when they part or
        /// one leaves the simulation (sent to the side still active, while the other collider
        /// is not destroyed).
        /// </summary>
        static void FindTriggers(List<Shape> shapes, List<Message> messages)
        {
            Dictionary<long, Pair> now = new Dictionary<long, Pair>();
            for (int i = 0; i < shapes.Count; i++)
            {
                Shape a = shapes[i];
                for (int j = i + 1; j < shapes.Count; j++)
                {
                    Shape b = shapes[j];
                    if (!a.collider.isTrigger && !b.collider.isTrigger)
                    {
                        continue;
                    }
                    if ((a.body == null && b.body == null) || a.body == b.body)
                    {
                        continue;
                    }
                    if (LayerMask.Ignored(a.layer, b.layer) || !a.bounds.Intersects(b.bounds))
                    {
                        continue;
                    }
                    long key = Key(a.collider, b.collider);
                    Pair pair = new Pair();
                    pair.a = a.collider;
                    pair.b = b.collider;
                    now[key] = pair;
                    string name = lastTriggers.ContainsKey(key) ? "OnTriggerStay2D" : "OnTriggerEnter2D";
                    Add(messages, a.collider.gameObject, name, b.collider);
                    Add(messages, b.collider.gameObject, name, a.collider);
                }
            }
            foreach (KeyValuePair<long, Pair> old in lastTriggers)
            {
                if (now.ContainsKey(old.Key))
                {
                    continue;
                }
                Collider2D a = old.Value.a;
                Collider2D b = old.Value.b;
                if (a != null && b != null)
                {
                    Add(messages, a.gameObject, "OnTriggerExit2D", b);
                    Add(messages, b.gameObject, "OnTriggerExit2D", a);
                }
            }
            lastTriggers = now;
        }

        static long Key(Collider2D a, Collider2D b)
        {
            long x = a.PairId;
            long y = b.PairId;
            return x < y ? (x << 32) | y : (y << 32) | x;
        }

        static void Add(List<Message> messages, GameObject target, string name, object argument)
        {
            Message m = new Message();
            m.target = target;
            m.name = name;
            m.argument = argument;
            messages.Add(m);
        }

        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            return Cast(origin, 0f, direction, distance, layerMask);
        }

        public static RaycastHit2D Linecast(Vector2 start, Vector2 end, int layerMask = DefaultRaycastLayers)
        {
            return First(Cast(start, 0f, end - start, (end - start).magnitude, layerMask));
        }

        public static RaycastHit2D[] LinecastAll(Vector2 start, Vector2 end, int layerMask = DefaultRaycastLayers)
        {
            return Cast(start, 0f, end - start, (end - start).magnitude, layerMask);
        }

        public static RaycastHit2D CircleCast(Vector2 origin, float radius, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            return First(Cast(origin, radius, direction, distance, layerMask));
        }

        public static RaycastHit2D[] CircleCastAll(Vector2 origin, float radius, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            return Cast(origin, radius, direction, distance, layerMask);
        }

        static RaycastHit2D First(RaycastHit2D[] hits)
        {
            return hits.Length > 0 ? hits[0] : new RaycastHit2D();
        }

        /// <summary>
        /// Sweeps a point (or a circle, as the boxes grown by its radius) along the normalized
        /// direction and returns every collider in the simulation on the mask's layers, triggers
        /// included, nearest first. A cast that starts inside a box hits it at distance 0 at the
        /// origin; otherwise the point lies on the collider's surface.
        /// </summary>
        static RaycastHit2D[] Cast(Vector2 origin, float radius, Vector2 direction, float distance, int layerMask)
        {
            Vector2 dir = direction.sqrMagnitude > 0f ? direction.normalized : Vector2.zero;
            List<RaycastHit2D> hits = new List<RaycastHit2D>();
            foreach (Shape s in LiveShapes())
            {
                if (s.layer < 0 || s.layer > 31 || (layerMask & (1 << s.layer)) == 0)
                {
                    continue;
                }
                Vector2 lo = (Vector2)s.bounds.min - new Vector2(radius, radius);
                Vector2 hi = (Vector2)s.bounds.max + new Vector2(radius, radius);
                if (origin.x >= lo.x && origin.x <= hi.x && origin.y >= lo.y && origin.y <= hi.y)
                {
                    hits.Add(new RaycastHit2D(s.collider, origin, 0f));
                    continue;
                }
                float enter = float.NegativeInfinity;
                float exit = float.PositiveInfinity;
                Vector2 normal = Vector2.zero;
                bool miss = false;
                for (int axis = 0; axis < 2 && !miss; axis++)
                {
                    float o = origin[axis];
                    float d = dir[axis];
                    if (d == 0f)
                    {
                        miss = o < lo[axis] || o > hi[axis];
                        continue;
                    }
                    float t1 = (lo[axis] - o) / d;
                    float t2 = (hi[axis] - o) / d;
                    if (t1 > t2)
                    {
                        float swap = t1;
                        t1 = t2;
                        t2 = swap;
                    }
                    if (t1 > enter)
                    {
                        enter = t1;
                        normal = Vector2.zero;
                        normal[axis] = d > 0f ? -1f : 1f;
                    }
                    exit = Mathf.Min(exit, t2);
                }
                if (miss || enter > exit || enter < 0f || enter > distance)
                {
                    continue;
                }
                Vector2 centre = origin + dir * enter;
                hits.Add(new RaycastHit2D(s.collider, centre - normal * radius, enter));
            }
            return hits.OrderBy(h => h.distance).ToArray();
        }
    }
}
