// Stand-in for Unity's AudioSource (UnityEngine): playback state only, no sound.
using System;

namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool loop;
        public bool mute;
        public bool playOnAwake = true;
        public int priority = 128;

        [SerializeField]
        private float m_Pitch = 1f;

        // Playback runs on real time: Unity's audio ignores Time.timeScale.
        [NonSerialized]
        private bool playing;
        [NonSerialized]
        private bool paused;
        [NonSerialized]
        private float startClock;
        [NonSerialized]
        private float startPosition;
        [NonSerialized]
        private float oneShotEnd = -1f;

        private static float Clock
        {
            get { return Time.realtimeSinceStartup; }
        }

        // Clip seconds played since Play, advancing at the pitch rate.
        private float Position
        {
            get
            {
                if (paused)
                {
                    return startPosition;
                }
                return startPosition + (Clock - startClock) * Math.Abs(m_Pitch);
            }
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
                if (oneShotEnd >= 0f && Clock < oneShotEnd)
                {
                    return true;
                }
                if (!playing || paused || clip == null)
                {
                    return false;
                }
                return loop || Position < clip.length;
            }
        }

        public float time
        {
            get
            {
                if (!playing || clip == null || (!paused && !isPlaying))
                {
                    return 0f;
                }
                float p = Position;
                if (loop)
                {
                    return clip.length > 0f ? p % clip.length : 0f;
                }
                return p;
            }
            set
            {
                startPosition = Math.Max(0f, value);
                startClock = Clock;
            }
        }

        // Starts the clip from the beginning, or resumes it when paused.
        public void Play()
        {
            if (paused && playing)
            {
                UnPause();
                return;
            }
            playing = clip != null;
            paused = false;
            startPosition = 0f;
            startClock = Clock;
        }

        public void Stop()
        {
            playing = false;
            paused = false;
            startPosition = 0f;
            oneShotEnd = -1f;
        }

        public void Pause()
        {
            if (playing && !paused)
            {
                startPosition = Position;
                paused = true;
            }
        }

        public void UnPause()
        {
            if (paused)
            {
                paused = false;
                startClock = Clock;
            }
        }

        public void PlayOneShot(AudioClip clip)
        {
            PlayOneShot(clip, 1f);
        }

        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            if (clip == null)
            {
                return;
            }
            float end = Clock + clip.length / Math.Max(Math.Abs(m_Pitch), 0.0001f);
            oneShotEnd = Math.Max(oneShotEnd, end);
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
