using System.Collections.Generic;
using System.Linq;
using System.Text;
using GooglePlayGames;
using UnityEngine;
using ValtaRo.SDK.NativeDataStorageUtils;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Tests CloudSave against PlayGamesPlatform directly, without StartCore, so only the plugin
    /// settings and the sign-in set here are in force.
    /// </summary>
    public class CloudSaveTests : CoreTest
    {
        public CloudSaveTests()
        {
            // Empty settings mean no PM_AMAZON_BUILD flag, so saves are allowed unless a test sets
            // it.
            PluginManager.Initialize(new Dictionary<string, string>());
            PlayGamesPlatform.Instance.SignIn();
            // Seeds a value that tests later look for, as "coins":5, in both the cloud data and
            // PlayerPrefs.
            AndroidNativeDataStorageData.OnlineDictionary["coins"] = 5;
        }

        public override void Dispose()
        {
            // Removes the StandInRunner object before base teardown so it does not carry over into
            // the next test.
            Object.Destroy(GameObject.Find("StandInRunner"));
            base.Dispose();
        }

        /// <summary>
        /// One "#AS Upload Offline" log line is written per finished save. The tests count saves by
        /// these lines.
        /// </summary>
        private int Uploads
        {
            get { return Logs.Count(l => l.StartsWith("#AS Upload Offline")); }
        }

        [Fact]
        public void CloudSaveCommitsOnlineDataThenRecordsItsTimeStamp()
        {
            AndroidNativeDataStorageSaver.CloudSave();
            RunUntil(() => Uploads == 1);
            var cloud = Encoding.UTF8.GetString(PlayGamesPlatform.Instance.SavedGame.ReadData(AndroidNativeDataStorage.SaveNameKey));
            Assert.Contains("\"coins\":5", cloud);
            var ticks = AndroidNativeDataStorage.LastTimeSave.Ticks;
            // The same tick value must be stored in both the online and offline dictionaries and
            // in the PlayerPrefs copy.
            Assert.Equal(ticks, AndroidNativeDataStorageData.OnlineDictionary[AndroidNativeDataStorage.LastTimeSaveKey]);
            Assert.Equal(ticks, AndroidNativeDataStorageData.OfflineDictionary[AndroidNativeDataStorage.LastTimeSaveKey]);
            var prefs = PlayerPrefs.GetString(AndroidNativeDataStorage.SaveNameKey);
            Assert.Contains("\"coins\":5", prefs);
            Assert.Contains("\"LastTimeSave\":" + ticks, prefs);
        }

        [Fact]
        public void SaveAskedForWhileOneRunsIsQueued()
        {
            AndroidNativeDataStorageSaver.CloudSave();
            // The second call comes while the first still runs. It is logged with
            // isCloudSaveWorking True and must still run later, giving two uploads.
            AndroidNativeDataStorageSaver.CloudSave();
            Assert.Contains("#AS Try save, isCloudSaveWorking: True", Logs);
            RunUntil(() => Uploads == 2);
        }

        [Fact]
        public void NothingIsSentSignedOutOrInAnAmazonBuild()
        {
            PlayGamesPlatform.Instance.SignOut();
            AndroidNativeDataStorageSaver.CloudSave();
            PlayGamesPlatform.Instance.SignIn();
            PluginManager.Initialize(new Dictionary<string, string> { { "PM_AMAZON_BUILD", "TRUE" } });
            AndroidNativeDataStorageSaver.CloudSave();
            // Gives the engine time to do any work that was wrongly queued, so an upload count of
            // zero means something.
            Engine.RunFor(0.1f);
            Assert.Equal(0, Uploads);
        }

        [Fact]
        public void FailedOpenGoesOfflineAndReportsTheError()
        {
            AndroidNativeDataStorageSaver.CloudSave();
            // Signing out before the open completes makes the open fail. That switches to offline
            // mode with AuthenticationError.
            PlayGamesPlatform.Instance.SignOut();
            RunUntil(() => NativeDataStorage.State == NativeDataStorage.SystemState.OfflineMode);
            Assert.Equal(NativeDataStorage.ErrorType.AuthenticationError, NativeDataStorage.LastError);

            // After signing back in, a new save must succeed, so offline mode does not block later
            // saves.
            PlayGamesPlatform.Instance.SignIn();
            AndroidNativeDataStorageSaver.CloudSave();
            RunUntil(() => Uploads == 1);
        }

        [Fact]
        public void FailedCommitReportsSaveFailed()
        {
            AndroidNativeDataStorageSaver.CloudSave();
            // One frame lets the open finish while signed in. The commit then fails and reports
            // SaveFailed instead of an authentication error.
            Engine.RunFrame();
            PlayGamesPlatform.Instance.SignOut();
            RunUntil(() => NativeDataStorage.LastError == NativeDataStorage.ErrorType.SaveFailed);
            Assert.Equal(0, Uploads);
        }
    }
}
