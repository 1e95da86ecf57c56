using System;
using UnityEngine;

namespace Valtanix
{
    /// <summary>
    /// The core's log, written through UnityEngine.Debug.
    /// </summary>
    public static class Log
    {
        public static void Info(string message)
        {
            Debug.Log(message);
        }

        /// <summary>
        /// The message is built only when it is written.
        /// </summary>
        public static void Info(Func<string> messageBuilder)
        {
            Debug.Log(messageBuilder());
        }

        public static void InfoFormat(string format, params object[] args)
        {
            Debug.Log(string.Format(format, args));
        }

        public static void Warning(string message)
        {
            Debug.LogWarning(message);
        }

        public static void Error(string message)
        {
            Debug.LogError(message);
        }
    }
}
