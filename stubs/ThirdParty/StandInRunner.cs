// Part of the stand-ins for outside SDKs: the game object on which they run their callbacks on
// later frames, as the real SDKs call back on the engine's main thread. Destroying it drops the
// callbacks still pending.
using System;
using System.Collections;
using UnityEngine;

namespace StandIns
{
    internal class StandInRunner : MonoBehaviour
    {
        private static StandInRunner instance;

        internal static void Later(Action callback, float seconds = 0f)
        {
            if (instance == null || GameObject.Find(instance.gameObject.name) == null)
            {
                instance = new GameObject("StandInRunner").AddComponent<StandInRunner>();
            }
            instance.StartCoroutine(Run(callback, seconds));
        }

        private static IEnumerator Run(Action callback, float seconds)
        {
            yield return null;
            if (seconds > 0f)
            {
                yield return new WaitForSecondsRealtime(seconds);
            }
            callback();
        }
    }
}
