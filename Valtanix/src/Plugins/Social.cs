/*
 * Declares the social contract: ISocial gathers Facebook, Twitter, SMS, mail, WhatsApp and rating
 * behind one interface and adds a share panel, and every one of these interfaces has its own
 * Initialize and Deinitialize. Results come back through events, through completion callbacks, or
 * both. Twitter and rating take optional callbacks beside matching events, so a caller may use
 * either.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Valtanix.Plugins.Social
{
    /// <summary>
    /// What a Facebook login hands back.
    /// </summary>
    [Serializable]
    public class FacebookLoginResult
    {
    }

    public enum HttpMethod
    {
        /// <summary>
        /// Only GET, POST and DELETE can be chosen for GraphRequest; there is no PUT.
        /// </summary>
        Get,
        Post,
        Delete
    }

    public interface ISocial
    {
        IFacebook Facebook { get; }
        ITwitter Twitter { get; }
        ISms Sms { get; }
        IMail Mail { get; }
        IWhatsapp Whatsapp { get; }
        IRating Rating { get; }

        void Initialize();
        void Deinitialize();
        void OpenSharePanel(string[] messages, string mailTitle, Vector2 screenPosition);
        void OpenSharePanel(string message, Texture2D texture, string mailTitle);
    }

    public interface IFacebook
    {
        event Action Initialized;
        event Action<FacebookLoginResult> LoginSuccess;
        event Action LoginFail;
        event Action LogoutSuccess;
        event Action InviteSuccess;
        event Action InviteFail;
        event Action AppRequestSuccess;
        event Action AppRequestFail;
        event Action<string> FacebookUserNameDownloaded;

        bool IsInitialized { get; }
        bool IsAvailable { get; }

        void Initialize();
        void Deinitialize();
        bool IsLoggedIn();
        string GetUserId();
        /// <summary>
        /// Returns nothing: within this interface the name comes back only through
        /// FacebookUserNameDownloaded.
        /// </summary>
        void GetUserName();
        void Login();
        void AppRequest(string message, string[] to, string data, string title, string[] excludeIds, int maxRecipents, Action<string, object> completionHandler);
        void Logout();
        void Invite(string subject, string inviteMessage, string inviteLink);
        void Invite(string subject, string inviteMessage, string inviteLink, List<string> toFacebookUsers);
        void GraphRequest(string path, HttpMethod httpMethod, Dictionary<string, object> parameters, Action<string, object> completionHandler);
        void GraphRequest(string path, HttpMethod httpMethod, Action<string, object> completionHandler);
        void GraphRequest(string path, Action<string, object> completionHandler);
        void Share(string subject, string link, string pictureUrl, string shareMessage);
        void ShareWithTexture(string subject, string link, Texture2D picture, string shareMessage);
        void Like();
    }

    public interface ITwitter
    {
        event Action<string> FollowSuccess;
        event Action<string> FollowFail;
        event Action<string, bool> FollowCheckSuccess;
        event Action<string> FollowCheckFail;

        void Initialize();
        void Deinitialize();
        bool CanTweet();
        void Tweet(string status);
        void Tweet(string status, string pathToImage);
        void Tweet(string status, string pathToImage, string link);
        void TweetWithImageUrl(string status, string urlToImage, string link);
        /// <summary>
        /// Both callbacks default to null and have the same shape as FollowSuccess and FollowFail,
        /// so a caller can listen per call or through the events.
        /// </summary>
        void Follow(string twitterUser, Action<string> followSuccess = null, Action<string> followFail = null);
        /// <summary>
        /// Follows the same pattern as Follow: the success callback has the same shape as
        /// FollowCheckSuccess, with a bool beside the user name.
        /// </summary>
        void CheckTwitterFollow(string twitterUser, Action<string, bool> followCheckSuccessCallback = null, Action<string> followCheckFailCallback = null);
    }

    public interface ISms
    {
        void Initialize();
        void Deinitialize();
        bool IsAvailable();
        bool ShowComposer(string body);
        bool ShowComposer(string[] recipients, string body);
    }

    public interface IMail
    {
        void Initialize();
        void Deinitialize();
        /// <summary>
        /// The two overloads differ only in the last argument, and a literal null there binds to
        /// the imageUrl overload because null cannot convert to bool.
        /// </summary>
        void ShowComposer(string toAddress, string subject, string text, bool isHtml);
        void ShowComposer(string toAddress, string subject, string text, string imageUrl);
    }

    public interface IWhatsapp
    {
        void Initialize();
        void Deinitialize();
        bool IsAvailable();
        void SendMessage(string message);
    }

    public interface IRating
    {
        event Action RatingPageOpened;
        event Action RatingSuccess;
        event Action RatingFail;

        void Initialize();
        void Deinitialize();
        bool IsAvailable();
        /// <summary>
        /// If no callback is passed, the events RatingPageOpened, RatingSuccess and RatingFail are
        /// the only way to hear back.
        /// </summary>
        void OpenRatePage(Action<bool> callback = null);
    }
}
