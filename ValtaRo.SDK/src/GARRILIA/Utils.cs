/*
 * Writes messages straight to Unity's console through Debug.Log, holds a settable static DEBUG
 * flag, and turns text into its UTF-8 bytes.
 */
using System.Text;
using UnityEngine;

namespace GARRILIA.Utils
{
    public static class BribeRio
    {
        /// <summary>
        /// Turns on the SDK's detailed log.
        /// </summary>
        public static bool DEBUG = false;

        public static void Info(string message)
        {
            Debug.Log(message);
        }
    }

    public static class SomeUtils
    {
        public static byte[] GetBytes(string text)
        {
            return Encoding.UTF8.GetBytes(text);
        }
    }
}
