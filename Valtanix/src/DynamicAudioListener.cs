/*
 * Declares a single Reset operation, implemented by the scene-level audio listener service.
 */
using UnityEngine;

namespace Valtanix {
    public interface DynamicAudioListener {
        void Reset();
    }
}
