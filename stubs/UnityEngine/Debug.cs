// Stand-in for the Unity engine: Debug, writing the log to standard error.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        public static bool developerConsoleVisible;
        /// <summary>
        /// Always false here; Unity gives true in the editor and development builds.
        /// </summary>
        public static bool isDebugBuild { get { return false; } }

        public static void Log(object message) { Console.Error.WriteLine(message); }
        public static void LogWarning(object message) { Console.Error.WriteLine("Warning: " + message); }
        public static void LogError(object message) { Console.Error.WriteLine("Error: " + message); }
        public static void LogException(Exception exception) { Engine.LogException(exception); }
    }
}
