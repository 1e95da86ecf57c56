namespace ValtaRo.SDK.NativeDataStorageUtils
{
#if UNITY_ANDROID
using GARRILIA.Utils;
    using GooglePlayGames;
    using GooglePlayGames.BasicApi.SavedGame;
    using MiniJSON;
    using System;
    using System.Linq;
    using System.Text;
    using UnityEngine;

    public static class AndroidNativeDataStorageSaver
    {
        private static bool isCloudSaveWorking;
        private static bool isNextSyncInQueue = false;

        public static void CloudSave()
        {
            Debug.Log("#AS Try save, isCloudSaveWorking: " + isCloudSaveWorking);
            if (!isCloudSaveWorking)
            {
                SendBatchToGoogleService();
            }
            else
            {
                isNextSyncInQueue = true;
            }
        }

        private static void SendBatchToGoogleService()
        {
            if (PluginManager.isAmazonBuild())
                return;

            // Check if authenticate to Google
            if (!PluginManager.GameCenterIsSignedIn())
                return;

            try
            {
                isCloudSaveWorking = true;
                AndroidNativeDataStorage.OpenSaveData(
                   AndroidNativeDataStorage.SaveNameKey,
                   OnGameOpenSave);
            }
            catch (Exception e)
            {
                isCloudSaveWorking = false;
                NativeDataStorage.SetState(NativeDataStorage.SystemState.OfflineMode);
                NativeDataStorage.ReportError(NativeDataStorage.ErrorType.InternalError);
                Debug.LogError("##CLOUD: CloudSave error! " + e.Message);
            }
        }

        private static void OnGameOpenSave(SavedGameRequestStatus status, ISavedGameMetadata savedGame)
        {
            if (status == SavedGameRequestStatus.Success)
            {
                AndroidNativeDataStorage.Metadata = savedGame;

                var dataToSave = HandleSaveCloud();
                CommitUpdate(dataToSave);

                AndroidNativeDataStorageData.OverrideOfflineDictionary(
                    AndroidNativeDataStorageData.OnlineDictionary.ToDictionary(
                    entry => entry.Key,
                    entry => entry.Value));
            }
            else
            {
                isCloudSaveWorking = false;
                NativeDataStorage.SetState(NativeDataStorage.SystemState.OfflineMode);
                NativeDataStorage.ReportError(AndroidNativeDataStorage.GetErrorType(status));
            }
        }

        private static void CommitUpdate(byte[] data)
        {
            SavedGameMetadataUpdate.Builder builder = new SavedGameMetadataUpdate.Builder();
            builder = builder.WithUpdatedDescription("Saved game at " + DateTime.Now);
            SavedGameMetadataUpdate updatedMetadata = builder.Build();
            AndroidNativeDataStorage.SavedGameClient.CommitUpdate(
                AndroidNativeDataStorage.Metadata, 
                updatedMetadata, 
                data, 
                OnSavedGameWritten);
        }

        private static void OnSavedGameWritten(SavedGameRequestStatus status, ISavedGameMetadata metadata)
        {
            if (metadata.Filename != AndroidNativeDataStorage.SaveNameKey)
                return;

            isCloudSaveWorking = false;
            if (status == SavedGameRequestStatus.Success)
            {
                AndroidNativeDataStorage.LastTimeSave = metadata.LastModifiedTimestamp;
                Debug.Log("SET TIME STAMP ON DEVICE TO " + AndroidNativeDataStorage.LastTimeSave.Ticks);
                AndroidNativeDataStorageData.OfflineDictionary[AndroidNativeDataStorage.LastTimeSaveKey] = AndroidNativeDataStorage.LastTimeSave.Ticks;
                AndroidNativeDataStorageData.OnlineDictionary[AndroidNativeDataStorage.LastTimeSaveKey] = AndroidNativeDataStorage.LastTimeSave.Ticks;
                PrefsSave();
            }
            else
            {
                NativeDataStorage.ReportError(NativeDataStorage.ErrorType.SaveFailed);
            }

            if (isNextSyncInQueue)
            {
                isNextSyncInQueue = false;
                CloudSave();
            }
        }

        internal static void PrefsSave()
        {
            Debug.Log("#AS Upload Offline " + AndroidNativeDataStorageData.OfflineDictionary.Count + " Items");
            PlayerPrefs.SetString(AndroidNativeDataStorage.SaveNameKey, HandleSavePrefs());
        }

        private static string HandleSavePrefs()
        {
            string jsonData = Json.Serialize(AndroidNativeDataStorageData.OfflineDictionary);
            return jsonData;
        }

        private static byte[] HandleSaveCloud()
        {
            if (BribeRio.DEBUG)
            {
                Debug.Log("#AS Upload " + AndroidNativeDataStorageData.OnlineDictionary.Count + " Items");
            }
            return SomeUtils.GetBytes(Json.Serialize(AndroidNativeDataStorageData.OnlineDictionary));
        }
    }
#endif
}
