/*
 * Declares the device contract ISystem; VibrationLevel picks one of three strengths for the
 * Vibrate overload that takes one.
 */
using System;

namespace Valtanix.Plugins.Sys
{
    public enum VibrationLevel
    {
        Short,
        Medium,
        Long
    }

    /// <summary>
    /// The device: its locale and type, vibration, the clipboard and returns from the background.
    /// </summary>
    public interface ISystem
    {
        event Action EnableAllTouches;
        event Action DisableAllTouches;
        event Action BackFromBackground;
        event Action<string> StartWithShortcutItem;

        void Initialize();
        void Deinitialize();
        void CopyToClipboard(string text);
        string GetDeviceLocalization();
        string GetDeviceLanguage();
        string GetDeviceTypeString();
        void Vibrate();
        void Vibrate(VibrationLevel vibrationLevel);
        /// <summary>
        /// On-demand vibration is a switch: the enable and disable calls set it, and
        /// IsOnDemandVibrationEnabled reads it back.
        /// </summary>
        void EnableOnDemandVibration();
        void DisableOnDemandVibration();
        bool IsOnDemandVibrationEnabled();
    }
}
