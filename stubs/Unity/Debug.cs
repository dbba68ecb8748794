// Stand-in for UnityEngine.Debug (Unity engine), written from its callers: messages go to the console.
using System;

namespace UnityEngine
{
    public enum LogType
    {
        Error,
        Assert,
        Warning,
        Log,
        Exception
    }

    public static class Debug
    {
        static readonly object gate = new object();

        /// <summary>
        /// This is fixed at true here. Unity reports false in a player built without the
        /// development option.
        /// </summary>
        public static bool isDebugBuild { get { return true; } }

        /// <summary>The default logger: logEnabled false silences the console (the log event still fires).</summary>
        public static readonly Logger logger = new Logger();

        internal static void Write(LogType type, string message, string stackTrace = "")
        {
            if (!logger.logEnabled)
            {
                Application.RaiseLog(message, stackTrace ?? "", type);
                return;
            }
            string prefix = type == LogType.Log ? "" : type == LogType.Warning ? "[Warning] " : type == LogType.Exception ? "[Exception] " : "[Error] ";
            lock (gate)
            {
                System.Console.Out.WriteLine(prefix + message);
                System.Console.Out.Flush();
            }
            Application.RaiseLog(message, stackTrace ?? "", type);
        }

        static string Text(object message) { return message == null ? "Null" : message.ToString(); }

        public static void Log(object message) { Write(LogType.Log, Text(message)); }
        public static void LogWarning(object message) { Write(LogType.Warning, Text(message)); }
        public static void LogError(object message) { Write(LogType.Error, Text(message)); }
        public static void LogFormat(string format, params object[] args) { Log(string.Format(format, args)); }
        public static void LogWarningFormat(string format, params object[] args) { LogWarning(string.Format(format, args)); }
        public static void LogException(Exception exception) { Write(LogType.Exception, exception.ToString(), exception.StackTrace); }
    }

    public sealed class Logger
    {
        public bool logEnabled = true;
    }
}
