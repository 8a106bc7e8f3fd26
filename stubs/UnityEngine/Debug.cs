// Stand-in for Unity's Debug (UnityEngine): log lines go to standard error and to Application.logMessageReceived.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message)
        {
            Write(message, LogType.Log, "");
        }

        public static void LogError(object message)
        {
            // Unity adds no "Error: " prefix to logged errors.
            Write(message, LogType.Error, "Error: ");
        }

        public static void LogException(Exception exception)
        {
            Console.Error.WriteLine(exception.ToString());
            Application.Raise(exception.GetType().Name + ": " + exception.Message, exception.StackTrace ?? "", LogType.Exception);
        }

        static void Write(object message, LogType type, string prefix)
        {
            string text = message == null ? "Null" : message.ToString();
            Console.Error.WriteLine(prefix + text);
            Application.Raise(text, "", type);
        }
    }
}
