/*
 * MonoBehaviourHostService creates a game object holding a MonoBehaviourHostComponent on
 * Initialize. Delayed actions wait in the component's list until its Update runs them, coroutines
 * run on the component, and its pause callback comes back through ApplicationPause. Every public
 * call goes through the component, so Initialize must run first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Valtanix.Unity
{
    public interface IMonoBehaviourHostService
    {
        event Action<bool> ApplicationPause;

        void InvokeAfterRealtime(Action action, float delay);
        void CancelInvokeAfter(Action action);
        Coroutine StartCoroutine(IEnumerator routine);
    }

    /// <summary>
    /// Lends code that is not a MonoBehaviour the engine's frame: delayed actions, coroutines and
    /// the application's pause and resume.
    /// </summary>
    public class MonoBehaviourHostService : CoreService, IMonoBehaviourHostService
    {
        private MonoBehaviourHostComponent component;

        public event Action<bool> ApplicationPause;

        protected override void Initialize()
        {
            component = new GameObject("MonoBehaviourHost").AddComponent<MonoBehaviourHostComponent>();
            component.Service = this;
        }

        protected override void Deinitialize()
        {
            UnityEngine.Object.Destroy(component.gameObject);
            component = null;
        }

        public void InvokeAfterRealtime(Action action, float delay)
        {
            // The due time is real time and is not affected by Time.timeScale: called at 10.0
            // seconds with a delay of 2.5, the action runs on the first Update at 12.5 or later.
            component.pendingActions.Add(new KeyValuePair<Action, float>(action, Time.realtimeSinceStartup + delay));
        }

        /// <summary>
        /// Cancels every pending call of the action.
        /// </summary>
        public void CancelInvokeAfter(Action action)
        {
            // Matching uses delegate equality, so pass the same delegate, or the same method on
            // the same object, that was scheduled.
            component.pendingActions.RemoveAll(pending => pending.Key == action);
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return component.StartCoroutine(routine);
        }

        internal void OnApplicationPause(bool pause)
        {
            if (ApplicationPause != null) ApplicationPause(pause);
        }
    }

    public class MonoBehaviourHostComponent : MonoBehaviour
    {
        internal readonly List<KeyValuePair<Action, float>> pendingActions = new List<KeyValuePair<Action, float>>();

        internal MonoBehaviourHostService Service { get; set; }

        private void Update()
        {
            var now = Time.realtimeSinceStartup;
            // The ToList snapshot lets actions schedule or cancel others during the loop; actions
            // added during the loop wait for a later frame.
            foreach (var pending in pendingActions.Where(p => p.Value <= now).ToList())
            {
                // An earlier action may have cancelled this one.
                if (pendingActions.Remove(pending))
                {
                    // If this throws, the remaining due actions stay in the list and run on a
                    // later frame.
                    pending.Key();
                }
            }
        }

        private void OnApplicationPause(bool pause)
        {
            Service.OnApplicationPause(pause);
        }
    }
}
