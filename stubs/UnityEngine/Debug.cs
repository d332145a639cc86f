/*
 * Stands in for UnityEngine.Debug: log calls print to standard output; drawing calls draw nothing.
 */
using System;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }

        public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }

        public static void LogError(object message) { Console.WriteLine("Error: " + message); }

        public static void LogException(Exception exception) { Console.WriteLine("Exception: " + exception); }

        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
    }
}
