// Stand-in for Unity's UnityEngine.Debug: log lines on standard output ("Warning: " and "Error: " prefixes); DrawLine draws nothing (no editor view).
using System;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(text(message));
        }

        public static void LogWarning(object message)
        {
            Console.WriteLine("Warning: " + text(message));
        }

        public static void LogError(object message)
        {
            Console.WriteLine("Error: " + text(message));
        }

        // An editor-only gizmo line in Unity: nothing to show here.
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration)
        {
        }

        private static string text(object message)
        {
            return message == null ? "Null" : message.ToString();
        }
    }
}
