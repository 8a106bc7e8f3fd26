// Stand-in for Unity's player loop (UnityEngine): the host's API (Frame, Run, Reset, LoadScene) and the lifecycle of objects.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        /// <summary>
        /// Unscaled length of one frame in seconds (1/60 unless the host sets another; Reset restores it).
        /// </summary>
        public static float frameLength = 1f / 60f;

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Component> components = new List<Component>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<PendingInvoke> invokes = new List<PendingInvoke>();
        static readonly List<PendingDestroy> destroys = new List<PendingDestroy>();

        internal static double time, unscaledTime, levelTime;
        internal static float deltaTime = 1f / 60f;
        internal static float timeScale = 1f;
        internal static float fixedDeltaTime = 0.02f;
        internal static int frameCount;
        static double fixedBacklog;

        internal sealed class PendingInvoke
        {
            internal readonly MonoBehaviour owner;
            internal readonly string method;
            internal readonly double due;

            internal PendingInvoke(MonoBehaviour owner, string method, double due)
            {
                this.owner = owner;
                this.method = method;
                this.due = due;
            }
        }

        struct PendingDestroy
        {
            internal Object target;
            internal double due;
        }

        /// <summary>
        /// One frame in Unity's order: scene load, Start, fixed steps (FixedUpdate then physics),
        /// Update, coroutines, Invokes, LateUpdate, then destroyed objects go and input flags clear.
        /// </summary>
        public static void Frame()
        {
            // Unlike Unity, dt has no Time.maximumDeltaTime cap. For example, with a frameLength
            // of 1 and a timeScale of 1, deltaTime is 1 and the loop below runs about 50 fixed
            // steps of 0.02 in that one frame. Unity would limit such a frame to its maximum
            // delta, which is a third of a second by default.
            float dt = frameLength * timeScale;
            deltaTime = dt;
            time += dt;
            unscaledTime += frameLength;
            levelTime += dt;

            SceneManagement.SceneManager.LoadPending();

            bool any = true;
            while (any)
            {
                any = false;
                for (int i = 0; i < components.Count; i++)
                {
                    Component c = components[i];
                    if (!c.started && c.live && !c.isDead)
                    {
                        c.started = true;
                        any = true;
                        MethodInfo start = c.msgs.Start;
                        if (start != null)
                        {
                            object result = Call(c, start, null);
                            System.Collections.IEnumerator routine = result as System.Collections.IEnumerator;
                            if (routine != null && c is MonoBehaviour)
                            {
                                ((MonoBehaviour)c).StartCoroutine(routine);
                            }
                        }
                    }
                }
            }

            fixedBacklog += dt;
            while (fixedBacklog >= fixedDeltaTime - 1e-7 && fixedDeltaTime > 0f)
            {
                fixedBacklog -= fixedDeltaTime;
                deltaTime = fixedDeltaTime;
                Each(2);
                try
                {
                    Physics2D.Simulate(fixedDeltaTime);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
            deltaTime = dt;

            Each(1);
            RunCoroutines();
            RunInvokes();
            Each(3);

            DestroyDue();
            Input.EndFrame();
            frameCount++;
            components.RemoveAll(c => c.isDead);
            objects.RemoveAll(g => g.isDead);
            coroutines.RemoveAll(c => c.done);
        }

        /// <summary>
        /// Runs frames until the given unscaled seconds are covered (Run(1) is 60 frames of 1/60).
        /// </summary>
        public static void Run(float seconds)
        {
            int n = (int)Math.Ceiling(seconds / frameLength - 1e-3);
            for (int i = 0; i < n; i++)
            {
                Frame();
            }
        }

        /// <summary>
        /// Loads a scene at once, without a frame: roots not kept by DontDestroyOnLoad are destroyed,
        /// the active scene is renamed, timeSinceLevelLoad restarts and sceneLoaded is raised.
        /// </summary>
        public static void LoadScene(string name)
        {
            SceneManagement.SceneManager.LoadNow(name);
        }

        /// <summary>
        /// Destroys every object at once (no messages) and clears time, input, scene state, pending
        /// loads, coroutines, Invokes, loaded resources, sceneLoaded handlers and the physics memory.
        /// Time.frameCount keeps growing, as game statics remember frames by it.
        /// </summary>
        public static void Reset()
        {
            foreach (GameObject g in objects)
            {
                g.isDead = true;
                foreach (Component c in g.comps)
                {
                    c.isDead = true;
                }
            }
            objects.Clear();
            components.Clear();
            coroutines.Clear();
            invokes.Clear();
            destroys.Clear();
            frameLength = 1f / 60f;
            time = 0;
            unscaledTime = 0;
            levelTime = 0;
            deltaTime = frameLength;
            timeScale = 1f;
            fixedDeltaTime = 0.02f;
            fixedBacklog = 0;
            Input.ResetAll();
            Application.Reset();
            SceneManagement.SceneManager.Reset();
            Resources.Reset();
            Physics2D.ResetState();
        }

        internal static void Register(GameObject g)
        {
            objects.Add(g);
            components.Add(g.tr);
            Refresh(g.tr);
        }

        internal static Component CreateComponent(GameObject g, Type type)
        {
            if (!typeof(Component).IsAssignableFrom(type) || type.IsAbstract || type == typeof(Transform))
            {
                throw new ArgumentException("Cannot add a component of type " + type.FullName);
            }
            Component c = (Component)Activator.CreateInstance(type, true);
            c.go = g;
            c.msgs = Messages.For(type);
            Serialization.ApplyDefaults(c, 0);
            g.comps.Add(c);
            return c;
        }

        /// <summary>
        /// Brings a component in line with its object: Awake once the object is active, OnEnable
        /// when enabled and active, OnDisable when it stops being so.
        /// </summary>
        internal static void Refresh(Component c)
        {
            if (c.isDead || c.go.isTemplate)
            {
                return;
            }
            bool active = c.go.activeInHierarchy;
            if (active && !c.awoken)
            {
                c.awoken = true;
                if (c.msgs.Awake != null)
                {
                    Call(c, c.msgs.Awake, null);
                }
                if (c.isDead)
                {
                    return;
                }
                active = c.go.activeInHierarchy;
            }
            Behaviour b = c as Behaviour;
            bool shouldLive = active && (b == null || b.enabled);
            if (shouldLive && !c.live)
            {
                c.live = true;
                if (c.msgs.OnEnable != null)
                {
                    Call(c, c.msgs.OnEnable, null);
                }
            }
            if (!active && c is MonoBehaviour)
            {
                StopCoroutines((MonoBehaviour)c);
            }
            if (!shouldLive && c.live)
            {
                c.live = false;
                if (c.msgs.OnDisable != null)
                {
                    Call(c, c.msgs.OnDisable, null);
                }
            }
        }

        internal static void RefreshTree(GameObject g)
        {
            foreach (Component c in g.comps.ToArray())
            {
                Refresh(c);
            }
            foreach (Transform child in g.tr.children.ToArray())
            {
                RefreshTree(child.go);
            }
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine co in coroutines)
            {
                if (ReferenceEquals(co.owner, owner))
                {
                    co.done = true;
                }
            }
        }

        /// <summary>
        /// Calls a message, logging an exception instead of letting it out.
        /// </summary>
        internal static object Call(object target, MethodInfo m, object[] args)
        {
            try
            {
                return m.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                return null;
            }
        }

        /// <summary>
        /// kind 1: Update, 2: FixedUpdate, 3: LateUpdate, on every started, enabled, active component.
        /// </summary>
        static void Each(int kind)
        {
            for (int i = 0; i < components.Count; i++)
            {
                Component c = components[i];
                if (!c.live || !c.started || c.isDead)
                {
                    continue;
                }
                MethodInfo m = kind == 1 ? c.msgs.Update : kind == 2 ? c.msgs.FixedUpdate : c.msgs.LateUpdate;
                if (m != null)
                {
                    Call(c, m, null);
                }
            }
        }

        static void RunCoroutines()
        {
            int n = coroutines.Count;
            for (int i = 0; i < n; i++)
            {
                Coroutine co = coroutines[i];
                if (co.done)
                {
                    continue;
                }
                if (co.owner.isDead || !co.owner.go.activeInHierarchy)
                {
                    co.done = true;
                    continue;
                }
                if (co.Ready())
                {
                    co.Step();
                }
            }
        }

        static void RunInvokes()
        {
            List<PendingInvoke> due = invokes.FindAll(i => i.due <= time + 1e-6);
            foreach (PendingInvoke i in due)
            {
                if (!invokes.Remove(i))
                {
                    continue;
                }
                if (i.owner.isDead)
                {
                    continue;
                }
                MethodInfo m = Messages.Find(i.owner.GetType(), i.method);
                if (m != null)
                {
                    Call(i.owner, m, null);
                }
            }
        }

        internal static void ScheduleDestroy(Object obj, float t)
        {
            GameObject g = obj as GameObject;
            Component c = obj as Component;
            if ((g != null && g.isTemplate) || (c != null && c.go != null && c.go.isTemplate))
            {
                Debug.LogError("Destroying assets is not permitted: " + obj.name);
                return;
            }
            if (obj is Transform)
            {
                Debug.LogError("Can't destroy Transform component of '" + obj.name + "'.");
                return;
            }
            PendingDestroy d;
            d.target = obj;
            d.due = time + t;
            destroys.Add(d);
        }

        static void DestroyDue()
        {
            bool any = true;
            while (any)
            {
                any = false;
                for (int i = 0; i < destroys.Count; i++)
                {
                    if (destroys[i].due <= time + 1e-6)
                    {
                        Object target = destroys[i].target;
                        destroys.RemoveAt(i);
                        i--;
                        any = true;
                        DestroyNow(target);
                    }
                }
            }
        }

        /// <summary>
        /// OnDisable of every enabled component, OnDestroy of every awoken one, then the object is gone.
        /// </summary>
        internal static void DestroyNow(Object obj)
        {
            if (obj.isDead)
            {
                return;
            }
            Component comp = obj as Component;
            GameObject g = obj as GameObject;
            if (comp != null)
            {
                EndComponent(comp);
                comp.go.comps.Remove(comp);
                return;
            }
            if (g == null)
            {
                obj.isDead = true;
                return;
            }
            List<GameObject> tree = new List<GameObject>();
            Gather(g, tree);
            foreach (GameObject o in tree)
            {
                foreach (Component c in o.comps.ToArray())
                {
                    if (c.live && !c.isDead)
                    {
                        c.live = false;
                        if (c.msgs != null && c.msgs.OnDisable != null)
                        {
                            Call(c, c.msgs.OnDisable, null);
                        }
                    }
                }
            }
            foreach (GameObject o in tree)
            {
                foreach (Component c in o.comps.ToArray())
                {
                    EndComponent(c);
                }
                o.isDead = true;
            }
            if (g.tr.parentTr != null)
            {
                g.tr.parentTr.children.Remove(g.tr);
            }
        }

        static void Gather(GameObject g, List<GameObject> tree)
        {
            tree.Add(g);
            foreach (Transform child in g.tr.children)
            {
                Gather(child.go, tree);
            }
        }

        static void EndComponent(Component c)
        {
            if (c.isDead)
            {
                return;
            }
            if (c.live)
            {
                c.live = false;
                if (c.msgs != null && c.msgs.OnDisable != null)
                {
                    Call(c, c.msgs.OnDisable, null);
                }
            }
            if (c.awoken && c.msgs != null && c.msgs.OnDestroy != null)
            {
                Call(c, c.msgs.OnDestroy, null);
            }
            c.isDead = true;
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null)
            {
                StopCoroutines(mb);
                invokes.RemoveAll(i => ReferenceEquals(i.owner, mb));
            }
        }
    }
}
