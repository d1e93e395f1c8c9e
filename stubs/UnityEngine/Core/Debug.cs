// Stand-in for UnityEngine's Debug and ILogger (the engine is not on this machine): the log goes to
// standard output.
using System;

namespace UnityEngine
{
    public interface ILogger
    {
        void Log(string tag, object message);
    }

    public static class Debug
    {
        class ConsoleLogger : ILogger
        {
            public void Log(string tag, object message)
            {
                Console.WriteLine(tag + ": " + message);
            }
        }

        public static ILogger unityLogger { get; } = new ConsoleLogger();

        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        public static void LogWarning(object message)
        {
            Console.WriteLine("Warning: " + message);
        }

        public static void LogError(object message)
        {
            Console.WriteLine("Error: " + message);
        }
    }
}
