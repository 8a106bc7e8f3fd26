// Stand-in for Unity's Application and LogType (UnityEngine): Quit only sets a flag the host reads.
namespace UnityEngine
{
    public enum LogType
    {
        Error = 0,
        Log = 3,
        Exception = 4
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        /// <summary>
        /// Raised for every Debug log line and logged exception.
        /// </summary>
        public static event LogCallback logMessageReceived;

        /// <summary>
        /// True once the game has called Quit; the host ends its run on it. Engine.Reset clears it.
        /// </summary>
        public static bool quitRequested { get; private set; }

        public static void Quit()
        {
            quitRequested = true;
        }

        internal static void Raise(string condition, string stackTrace, LogType type)
        {
            LogCallback handler = logMessageReceived;
            if (handler != null)
            {
                handler(condition, stackTrace, type);
            }
        }

        internal static void Reset()
        {
            quitRequested = false;
            logMessageReceived = null;
        }
    }
}
