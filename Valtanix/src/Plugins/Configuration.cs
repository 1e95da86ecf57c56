using System;

namespace Valtanix.Plugins.Configuration
{
    /// <summary>
    /// Remote configuration: review state and named parameters.
    /// </summary>
    public interface IConfig
    {
        event Action NewConfigDownloaded;

        bool IsConfigDownloaded { get; }

        void Initialize();
        void Deinitialize();
        bool IsInReview();
        string GetParameter(string key, string defaultValue = "");
    }
}
