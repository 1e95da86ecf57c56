/*
 * Owns one GameObject carrying an AudioListener, created in Initialize and destroyed in
 * Deinitialize, so those two calls bracket every other call. Reset returns it to the root of
 * Core.Scene at the origin. BindToObject parents it to a target so it follows that object until
 * the next Reset.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Valtanix {
    public class DynamicAudioListenerService : CoreService, DynamicAudioListener {
        private GameObject gameObject;

        protected override void Initialize() {
            gameObject = new GameObject("DynamicAudioListener");
            gameObject.AddComponent<AudioListener>();

            Reset();
        }

        protected override void Deinitialize() {
            Object.Destroy(gameObject);
        }

        public void Reset() {
            //Need to reset game object because bound transform does not have scene.
            gameObject.transform.SetParent(null);
            Scene currentScene = global::Core.Scene;
            // Unity only moves root objects between scenes, so the parent must be cleared before
            // this call.
            SceneManager.MoveGameObjectToScene(gameObject, currentScene);
            gameObject.transform.SetParent(null);
            gameObject.transform.position = Vector3.zero;
        }

        public void BindToObject(GameObject target) {
            BindToObject(target, true);
        }

        public void BindToObject(GameObject target, bool resetTransform) {
            // Passing false keeps the current local values, so without resetTransform the listener
            // keeps its old offset, now relative to the new parent.
            gameObject.transform.SetParent(target.transform, false);
            if (resetTransform) {
                gameObject.transform.localPosition = Vector3.zero;
                gameObject.transform.localRotation = Quaternion.identity;
            }
        }
    }
}
