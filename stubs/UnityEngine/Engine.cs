// Stand-in for the Unity engine's player loop: the host program (the example, the tests) drives it,
// as the Unity player would, one frame at a time.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> gameObjects = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static int frameCount;

        /// <summary>
        /// One frame: Update on every live behaviour, then one step of every coroutine that is due.
        /// </summary>
        public static void RunFrame()
        {
            frameCount++;
            foreach (var behaviour in LiveBehaviours())
            {
                if (!behaviour.destroyed && behaviour.enabled)
                {
                    SendMessage(behaviour, "Update");
                }
            }
            foreach (var coroutine in coroutines.ToList())
            {
                if (coroutine.Finished)
                {
                    coroutines.Remove(coroutine);
                }
                else if (coroutine.Ready)
                {
                    coroutine.Step();
                }
            }
        }

        /// <summary>
        /// Runs frames until the condition holds or the real-time timeout passes; true when it holds.
        /// </summary>
        public static bool RunUntil(Func<bool> condition, float timeoutSeconds)
        {
            var endTime = Time.realtimeSinceStartup + timeoutSeconds;
            while (!condition())
            {
                if (Time.realtimeSinceStartup > endTime)
                {
                    return false;
                }
                RunFrame();
                Thread.Sleep(5);
            }
            return true;
        }

        public static void RunFor(float seconds)
        {
            RunUntil(() => false, seconds);
        }

        /// <summary>
        /// What the player does when the app goes to the background (true) or comes back (false).
        /// </summary>
        public static void SendApplicationPause(bool pause)
        {
            foreach (var behaviour in LiveBehaviours())
            {
                SendMessage(behaviour, "OnApplicationPause", pause);
            }
        }

        internal static void SendMessage(Component component, string methodName, params object[] args)
        {
            var method = component.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic,
                null, args.Select(a => a.GetType()).ToArray(), null);
            if (method != null)
            {
                method.Invoke(component, args);
            }
        }

        private static List<MonoBehaviour> LiveBehaviours()
        {
            return gameObjects.ToList().SelectMany(gameObject => gameObject.Components.OfType<MonoBehaviour>()).ToList();
        }
    }
}
