/*
 * Keeps the save system's status as static state: whether it runs online or offline, and the last
 * error reported. It also holds two in-memory dictionaries for online and offline data, and the
 * Google Play Games saved-game client used to open a save. Opening passes the caller's callback
 * straight to the client's Open. A failed request status can be mapped to the storage's ErrorType
 * so that it can be handed to ReportError.
 */
namespace ValtaRo.SDK.NativeDataStorageUtils
{
    using GooglePlayGames;
    using GooglePlayGames.BasicApi.SavedGame;
    using System;
    using System.Collections.Generic;
    using UnityEngine;

    /// <summary>
    /// The state of the game's saved data and the last error met while saving it.
    /// </summary>
    public static class NativeDataStorage
    {
        public enum SystemState
        {
            OnlineMode,
            OfflineMode
        }

        public enum ErrorType
        {
            None,
            InternalError,
            SaveFailed,
            AuthenticationError
        }

        /// <summary>
        /// State starts as OnlineMode and LastError as None, because these are the first members
        /// and so the default values of their enums.
        /// </summary>
        public static SystemState State { get; private set; }
        public static ErrorType LastError { get; private set; }

        public static void SetState(SystemState state)
        => State = state;

        public static void ReportError(ErrorType errorType)
        {
            LastError = errorType;
            // Only records and logs the error; State is left as it was.
            Debug.LogWarning("NativeDataStorage error: " + errorType);
        }
    }

    public static class AndroidNativeDataStorageData
    {
        public static Dictionary<string, object> OnlineDictionary { get; } = new Dictionary<string, object>();
        /// <summary>
        /// OnlineDictionary is one instance changed in place, while OfflineDictionary can be
        /// swapped as a whole. After the swap, the caller's dictionary object itself is shared with
        /// this class.
        /// </summary>
        public static Dictionary<string, object> OfflineDictionary { get; private set; } = new Dictionary<string, object>();

        public static void OverrideOfflineDictionary(Dictionary<string, object> dictionary)
        => OfflineDictionary = dictionary;
    }

    /// <summary>
    /// The game's save in Google Play Games' saved games.
    /// </summary>
    public static class AndroidNativeDataStorage
    {
        public const string SaveNameKey = "SaveData";
        public const string LastTimeSaveKey = "LastTimeSave";

        public static ISavedGameMetadata Metadata { get; set; }
        /// <summary>
        /// The initializer reads PlayGamesPlatform.Instance when the class is first used, and the
        /// setter lets another client be put in its place.
        /// </summary>
        public static ISavedGameClient SavedGameClient { get; set; } = PlayGamesPlatform.Instance.SavedGame;
        public static DateTime LastTimeSave { get; set; }

        public static void OpenSaveData(string name, Action<SavedGameRequestStatus, ISavedGameMetadata> callback)
        => SavedGameClient.Open(name, callback);

        public static NativeDataStorage.ErrorType GetErrorType(SavedGameRequestStatus status)
        => status == SavedGameRequestStatus.AuthenticationError ? NativeDataStorage.ErrorType.AuthenticationError : NativeDataStorage.ErrorType.InternalError;
    }
}
