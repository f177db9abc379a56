// Stand-in for Unity's Debug (UnityEngine): the log calls print the message to standard output.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message == null ? "Null" : message.ToString());
        }

        public static void LogWarning(object message)
        {
            Console.WriteLine(message == null ? "Null" : message.ToString());
        }
    }
}
