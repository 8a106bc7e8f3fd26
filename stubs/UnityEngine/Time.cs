// Stand-in for Unity's Time (UnityEngine): the clock the host's frames drive.
namespace UnityEngine
{
    public static class Time
    {
        /// <summary>
        /// The scaled length of this frame; inside fixed steps, the fixed step.
        /// </summary>
        public static float deltaTime
        {
            get { return Engine.deltaTime; }
        }

        public static float unscaledDeltaTime
        {
            get { return Engine.frameLength; }
        }

        public static float fixedDeltaTime
        {
            get { return Engine.fixedDeltaTime; }
        }

        public static float timeScale
        {
            get { return Engine.timeScale; }
            set { Engine.timeScale = value; }
        }

        public static float time
        {
            get { return (float)Engine.time; }
        }

        public static float timeSinceLevelLoad
        {
            get { return (float)Engine.levelTime; }
        }

        /// <summary>
        /// Frames so far times their unscaled length.
        /// </summary>
        public static float realtimeSinceStartup
        {
            get { return (float)Engine.unscaledTime; }
        }

        public static int frameCount
        {
            get { return Engine.frameCount; }
        }
    }
}
