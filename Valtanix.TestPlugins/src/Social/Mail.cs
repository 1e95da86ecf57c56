/*
 * Stands in for the mail composer by logging each request; both overloads write every argument to
 * the log and nothing else happens.
 */
using Valtanix.Plugins.Social;

namespace Valtanix.TestPlugins.Social
{
    public class Mail : IMail
    {
        public void Initialize()
        {

        }

        public void Deinitialize()
        {

        }

        public void ShowComposer(string toAddress, string subject, string text, bool isHtml)
        {
            Log.InfoFormat("Show Mail composer. Address: {0}, Subject: {1}, Text: {2}, HTML: {3}", toAddress, subject, text, isHtml);
        }

        /// <summary>
        /// The image overload logs imageUrl where the other logs the HTML flag.
        /// </summary>
        public void ShowComposer(string toAddress, string subject, string text, string imageUrl)
        {
            Log.InfoFormat("Show Mail composer. Address: {0}, Subject: {1}, Text: {2}, imageUrl: {3}", toAddress, subject, text, imageUrl);
        }
    }
}
