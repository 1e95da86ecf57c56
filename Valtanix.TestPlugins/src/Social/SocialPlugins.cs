/*
 * Bundles the six test social plugins behind ISocial: the constructor creates each, and Initialize
 * and Deinitialize forward to them in the same fixed order, Facebook first and Rating last. The
 * members read no config until Initialize, so before it they return their fallback values.
 */
using Valtanix.Plugins.Social;
using JetBrains.Annotations;
using UnityEngine;

namespace Valtanix.TestPlugins.Social
{
    public class SocialPlugins : ISocial
    {
        public IFacebook Facebook { get; private set; }
        public ITwitter Twitter { get; private set; }
        public ISms Sms { get; private set; }
        public IMail Mail { get; private set; }
        public IWhatsapp Whatsapp { get; private set; }
        public IRating Rating { get; private set; }

        public SocialPlugins()
        {
            Facebook = new TestPlugins.Social.Facebook();
            Twitter = new TestPlugins.Social.Twitter();
            Sms = new TestPlugins.Social.Sms();
            Mail = new TestPlugins.Social.Mail();
            Whatsapp = new TestPlugins.Social.Whatsapp();
            Rating = new TestPlugins.Social.Rating();
        }

        /// <summary>
        /// Facebook raises Initialized during its own Initialize, so subscribe through the Facebook
        /// property before calling this.
        /// </summary>
        public void Initialize()
        {
            Facebook.Initialize();
            Twitter.Initialize();
            Sms.Initialize();
            Mail.Initialize();
            Whatsapp.Initialize();
            Rating.Initialize();
        }

        public void Deinitialize()
        {
            Facebook.Deinitialize();
            Twitter.Deinitialize();
            Sms.Deinitialize();
            Mail.Deinitialize();
            Whatsapp.Deinitialize();
            Rating.Deinitialize();
        }

        /// <summary>
        /// Both share panels only log; no plugin is involved.
        /// </summary>
        public void OpenSharePanel(string[] messages, string mailTitle, Vector2 screenPosition)
        {
            Log.Info("Open Share Panel");
        }

        public void OpenSharePanel(string message, [CanBeNull]Texture2D texture, string mailTitle)
        {
            Log.Info("Open Share Panel With Texture");
        }
    }
}
