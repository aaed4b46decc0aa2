// Stand-in for the Unity engine's Debug (not the real engine): writes to the console; errors also go to EngineHost.Errors.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void Log(object message, Object context) => Log(message);
        public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);
        public static void LogWarning(object message, Object context) => LogWarning(message);

        public static void LogError(object message)
        {
            EngineHost.Errors.Add(message?.ToString());
            Console.Error.WriteLine("Error: " + message);
        }

        public static void LogError(object message, Object context) => LogError(message);

        public static void LogException(Exception exception)
        {
            EngineHost.Errors.Add(exception.GetType().Name + ": " + exception.Message);
            Console.Error.WriteLine(exception);
        }
    }
}
