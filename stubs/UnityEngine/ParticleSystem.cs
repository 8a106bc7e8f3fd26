// Stand-in for Unity's ParticleSystem (UnityEngine): play state and settings, no particles drawn.
using System;

namespace UnityEngine
{
    public enum ParticleSystemStopBehavior
    {
        StopEmittingAndClear = 0,
        StopEmitting = 1
    }

    public partial class ParticleSystem : Component
    {
        // Settings, with Unity's defaults; the modules below write through to them.
        public bool playOnAwake = true;
        public bool loop = true;
        public float duration = 5f;
        public float startLifetime = 5f;
        public Color startColor = Color.white;
        public float emissionRate = 10f;
        public int maxParticles = 1000;
        public bool velocityOverLifetimeEnabled;
        public float velocityOverLifetimeX;
        public float velocityOverLifetimeY;

        [SerializeField]
        private float m_SimulationSpeed = 1f;

        // Runtime state: system time is scaled time times simulationSpeed.
        [NonSerialized]
        private bool playing;
        [NonSerialized]
        private float startClock;
        [NonSerialized]
        private float startElapsed;

        public MainModule main
        {
            get { return new MainModule(this); }
        }

        public VelocityOverLifetimeModule velocityOverLifetime
        {
            get { return new VelocityOverLifetimeModule(this); }
        }

        public float simulationSpeed
        {
            get { return m_SimulationSpeed; }
            set
            {
                if (playing)
                {
                    startElapsed = Elapsed;
                    startClock = Time.time;
                }
                m_SimulationSpeed = value;
            }
        }

        private float Elapsed
        {
            get { return startElapsed + (Time.time - startClock) * m_SimulationSpeed; }
        }

        // A non-looping system ends once its last particle has lived out its lifetime.
        private bool Alive
        {
            get { return playing && (loop || Elapsed < duration + startLifetime); }
        }

        public bool isPlaying
        {
            get { return Alive; }
        }

        // Particles emitted at emissionRate that are still within their lifetime; 0 once stopped.
        public int particleCount
        {
            get
            {
                if (!Alive)
                {
                    return 0;
                }
                float e = Elapsed;
                float emitEnd = loop ? e : Math.Min(e, duration);
                float emitStart = Math.Max(0f, e - startLifetime);
                float n = emissionRate * Math.Max(0f, emitEnd - emitStart);
                return Math.Min(maxParticles, (int)Math.Ceiling(n));
            }
        }

        // Starts the system (and, by default, those in its children); a playing system goes on.
        public void Play()
        {
            Play(true);
        }

        public void Play(bool withChildren)
        {
            foreach (ParticleSystem p in Targets(withChildren))
            {
                if (!p.Alive)
                {
                    p.playing = true;
                    p.startElapsed = 0f;
                    p.startClock = Time.time;
                }
            }
        }

        public void Stop()
        {
            Stop(true, ParticleSystemStopBehavior.StopEmitting);
        }

        // With no particles simulated, both behaviours leave nothing alive.
        public void Stop(bool withChildren, ParticleSystemStopBehavior stopBehavior)
        {
            foreach (ParticleSystem p in Targets(withChildren))
            {
                p.playing = false;
            }
        }

        private ParticleSystem[] Targets(bool withChildren)
        {
            if (withChildren)
            {
                return GetComponentsInChildren<ParticleSystem>();
            }
            return new ParticleSystem[] { this };
        }

        private void OnEnable()
        {
            if (playOnAwake)
            {
                Play(false);
            }
        }

        private void OnDisable()
        {
            playing = false;
        }
    }
}
