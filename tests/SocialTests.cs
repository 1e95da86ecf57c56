/*
 * Drives the social facades of TestPluginsService: Facebook, Twitter, Sms, Whatsapp, Mail, the
 * share panel and Rating. Each success or failure comes from the social section of the config,
 * which tests edit through StartCore. Results that arrive on later frames are awaited with
 * RunUntil. Results raised before a call returns are checked at once.
 */
using System.Collections.Generic;
using UnityEngine;
using Valtanix.Plugins.Social;
using Xunit;

namespace Tests
{
    public class SocialTests : CoreTest
    {
        [Fact]
        public void FacebookLogsInInvitesAndRequests()
        {
            StartCore();
            var facebook = Plugins.Social.Facebook;
            FacebookLoginResult result = null;
            var events = new List<string>();
            facebook.LoginSuccess += r => result = r;
            facebook.InviteSuccess += () => events.Add("invite");
            facebook.AppRequestSuccess += () => events.Add("request");
            facebook.FacebookUserNameDownloaded += name => events.Add(name);
            facebook.LogoutSuccess += () => events.Add("logout");
            // graph starts with a non-null value. The wait can then tell when the graph callback
            // has run with a null error.
            string graph = "pending";

            Assert.True(facebook.IsInitialized);
            Assert.True(facebook.IsAvailable);
            Assert.Equal("FacebookUserId", facebook.GetUserId());
            // All five requests are issued before any frame runs, so their results arrive together
            // on later frames.
            facebook.Login();
            facebook.Invite("Play", "Join me", "https://example.invalid/app");
            facebook.AppRequest("Help", null, null, "Lives", null, 5, null);
            facebook.GetUserName();
            facebook.GraphRequest("me", HttpMethod.Get, (error, data) => graph = error);
            // Waits for the login result, three events (invite, request and the user name) and a
            // null graph error. Logout has not been called yet, so exactly three events is the
            // expected count.
            RunUntil(() => result != null && events.Count == 3 && graph == null);
            Assert.True(facebook.IsLoggedIn());
            Assert.Contains("invite", events);
            Assert.Contains("request", events);
            // The downloaded user name is "FacebookUser".
            Assert.Contains("FacebookUser", events);

            // Logout raises LogoutSuccess and clears the login state before returning.
            facebook.Logout();
            Assert.False(facebook.IsLoggedIn());
            Assert.Contains("logout", events);
        }

        [Fact]
        public void FacebookFailuresReachHandlersSubscribedAfterStart()
        {
            // All three Facebook results are switched to Fail.
            StartCore(c =>
            {
                c["social"]["facebook"]["loginResult"] = "Fail";
                c["social"]["facebook"]["inviteResult"] = "Fail";
                c["social"]["facebook"]["appRequestResult"] = "Fail";
            });
            var facebook = Plugins.Social.Facebook;
            var events = new List<string>();
            // The handlers are attached only after StartCore. The failures are raised on later
            // frames, so they still reach these handlers.
            facebook.LoginFail += () => events.Add("login");
            facebook.InviteFail += () => events.Add("invite");
            facebook.AppRequestFail += () => events.Add("request");

            facebook.Login();
            facebook.Invite("Play", "Join me", "https://example.invalid/app");
            facebook.AppRequest("Help", null, null, "Lives", null, 5, null);
            RunUntil(() => events.Count == 3);
            Assert.False(facebook.IsLoggedIn());
        }

        [Fact]
        public void TwitterFollowsAndChecksTheConfiguredFollowedState()
        {
            // isFollowed is set to false. CheckTwitterFollow passes that configured state to its
            // callback.
            StartCore(c => c["social"]["twitter"]["isFollowed"] = false);
            var twitter = Plugins.Social.Twitter;
            string followed = null;
            bool? isFollowed = null;
            Assert.True(twitter.CanTweet());
            // Tweet is only logged with its text. The image path and link are not checked.
            twitter.Tweet("Top score!", "/tmp/shot.png", "https://example.invalid");
            Assert.Contains("Tweet Top score!", Logs);

            // Follow passes the followed user name to its callback, and the check passes the
            // configured state.
            twitter.Follow("studio", user => followed = user);
            twitter.CheckTwitterFollow("studio", (user, state) => isFollowed = state);
            RunUntil(() => followed != null && isFollowed != null);
            Assert.Equal("studio", followed);
            Assert.False(isFollowed);
        }

        [Fact]
        public void TwitterFailuresCallTheFailCallbacks()
        {
            StartCore(c =>
            {
                c["social"]["twitter"]["followResult"] = "Fail";
                c["social"]["twitter"]["followCheckResult"] = "Fail";
            });
            var twitter = Plugins.Social.Twitter;
            var failures = new List<string>();
            twitter.FollowFail += user => failures.Add("follow " + user);
            twitter.FollowCheckFail += user => failures.Add("check " + user);
            // These overloads take no callback. The failures still arrive as FollowFail and
            // FollowCheckFail events, each carrying the user name.
            twitter.Follow("studio");
            twitter.CheckTwitterFollow("studio");
            RunUntil(() => failures.Count == 2);
            Assert.Contains("follow studio", failures);
            Assert.Contains("check studio", failures);
        }

        [Fact]
        public void SmsMailWhatsappAndSharePanelFollowConfig()
        {
            // With showComposerResult set to false, ShowComposer returns false directly.
            StartCore(c => c["social"]["sms"]["showComposerResult"] = false);
            var social = Plugins.Social;
            Assert.True(social.Sms.IsAvailable());
            Assert.False(social.Sms.ShowComposer("Hi"));
            Assert.True(social.Whatsapp.IsAvailable());
            social.Whatsapp.SendMessage("Hi");
            social.Mail.ShowComposer("a@example.invalid", "Subject", "Text", true);
            // WhatsApp, mail and the share panel are only logged. The assertions below match their
            // exact text.
            social.OpenSharePanel(new[] { "Hi" }, "Title", new Vector2(1f, 2f));
            Assert.Contains("Send WhatsApp message: Hi", Logs);
            Assert.Contains("Show Mail composer. Address: a@example.invalid, Subject: Subject, Text: Text, HTML: True", Logs);
            Assert.Contains("Open Share Panel", Logs);
        }

        [Theory]
        [InlineData("Success", true)]
        [InlineData("Fail", false)]
        public void RatingOpensThePageThenReportsTheConfiguredResult(string result, bool expected)
        {
            StartCore(c => c["social"]["rating"]["ratingResult"] = result);
            var rating = Plugins.Social.Rating;
            bool opened = false, raised = false;
            bool? rated = null;
            rating.RatingPageOpened += () => opened = true;
            // Each handler sets raised to true only when its event matches the configured result.
            // For "Success", RatingSuccess sets true. For "Fail", RatingFail sets !false, which is
            // true. The other event would set false.
            rating.RatingSuccess += () => raised = expected;
            rating.RatingFail += () => raised = !expected;

            Assert.True(rating.IsAvailable());
            rating.OpenRatePage(r => rated = r);
            // RatingPageOpened fires before OpenRatePage returns. The rating result itself arrives
            // on a later frame.
            Assert.True(opened);
            RunUntil(() => rated != null);
            Assert.Equal(expected, rated);
            Assert.True(raised);
        }
    }
}
