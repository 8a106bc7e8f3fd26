// Stand-in for Unity's AudioSource (UnityEngine): playback state only, no sound.
using System;

namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool loop;
        public bool playOnAwake = true;
        public int priority = 128;

        [SerializeField]
        private float m_Pitch = 1f;

        // Playback runs on real time: Unity's audio ignores Time.timeScale.
        [NonSerialized]
        private bool playing;
        [NonSerialized]
        private float startClock;
        [NonSerialized]
        private float startPosition;

        private static float Clock
        {
            get { return Time.realtimeSinceStartup; }
        }

        // Clip seconds played since Play, advancing at the pitch rate.
        private float Position
        {
            get { return startPosition + (Clock - startClock) * Math.Abs(m_Pitch); }
        }

        public float pitch
        {
            get { return m_Pitch; }
            set
            {
                if (playing)
                {
                    startPosition = Position;
                    startClock = Clock;
                }
                m_Pitch = value;
            }
        }

        public bool isPlaying
        {
            get
            {
                if (!playing || clip == null)
                {
                    return false;
                }
                // Unlike Unity, which reports real playback, this stub works out isPlaying from
                // the clip's length, the pitch and the real clock, since no sound plays.
                return loop || Position < clip.length;
            }
        }

        // Starts the clip from the beginning.
        public void Play()
        {
            playing = clip != null;
            startPosition = 0f;
            startClock = Clock;
        }

        public void Stop()
        {
            playing = false;
            startPosition = 0f;
        }

        private void OnEnable()
        {
            if (playOnAwake && clip != null)
            {
                Play();
            }
        }

        private void OnDisable()
        {
            Stop();
        }
    }
}
