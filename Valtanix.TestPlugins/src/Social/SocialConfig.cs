/*
 * Groups the social settings. Each section is created as its own new instance, so a freshly built
 * SocialConfig has no null section.
 */
using System;

namespace Valtanix.TestPlugins.Social
{
    [Serializable]
    public class SocialConfig
    {
        public FacebookConfig facebook = new FacebookConfig();
        public TwitterConfig twitter = new TwitterConfig();
        public WhatsappConfig whatsapp = new WhatsappConfig();
        public SmsConfig sms = new SmsConfig();
        public MailConfig mail = new MailConfig();
        public RatingConfig rating = new RatingConfig();
    }
}
