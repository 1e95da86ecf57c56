// Stand-in for Google Play Games (sign-in and saved games). There is no Play Games service here:
// sign-in is a flag that SignIn and SignOut set, and saved games are kept in memory. Opening and
// committing answer on the next frame and fail while the player is signed out.
using System;
using System.Collections.Generic;
using GooglePlayGames.BasicApi.SavedGame;
using StandIns;

namespace GooglePlayGames
{
    public class PlayGamesPlatform
    {
        private bool signedIn;

        private PlayGamesPlatform()
        {
            SavedGame = new InMemorySavedGameClient(this);
        }

        public static PlayGamesPlatform Instance { get; } = new PlayGamesPlatform();

        public InMemorySavedGameClient SavedGame { get; private set; }

        public void SignIn()
        {
            signedIn = true;
        }

        public void SignOut()
        {
            signedIn = false;
        }

        public bool IsAuthenticated()
        {
            return signedIn;
        }
    }
}

namespace GooglePlayGames.BasicApi.SavedGame
{
    /// <summary>
    /// Success is 0 here, and there is no timeout or bad-input status, whereas the real
    /// SavedGameRequestStatus has Success as 1 and negative values for its failures.
    /// </summary>
    public enum SavedGameRequestStatus
    {
        Success,
        AuthenticationError,
        InternalError
    }

    public interface ISavedGameMetadata
    {
        string Filename { get; }
        string Description { get; }
        DateTime LastModifiedTimestamp { get; }
    }

    public class SavedGameMetadataUpdate
    {
        public string UpdatedDescription { get; private set; }

        public class Builder
        {
            private string description;

            public Builder WithUpdatedDescription(string updatedDescription)
            {
                description = updatedDescription;
                return this;
            }

            public SavedGameMetadataUpdate Build()
            {
                return new SavedGameMetadataUpdate { UpdatedDescription = description };
            }
        }
    }

    public interface ISavedGameClient
    {
        void Open(string filename, Action<SavedGameRequestStatus, ISavedGameMetadata> callback);
        void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata, byte[] updatedBinaryData, Action<SavedGameRequestStatus, ISavedGameMetadata> callback);
    }

    public class InMemorySavedGameClient : ISavedGameClient
    {
        private readonly PlayGamesPlatform platform;
        private readonly Dictionary<string, Metadata> saves = new Dictionary<string, Metadata>();

        internal InMemorySavedGameClient(PlayGamesPlatform platform)
        {
            this.platform = platform;
        }

        /// <summary>
        /// Reads at once by filename, whereas the real client reads through ReadBinaryData with
        /// opened metadata and a callback.
        /// </summary>
        public byte[] ReadData(string filename)
        {
            Metadata save;
            return saves.TryGetValue(filename, out save) ? save.Data : null;
        }

        public void Open(string filename, Action<SavedGameRequestStatus, ISavedGameMetadata> callback)
        {
            StandInRunner.Later(() =>
            {
                if (!platform.IsAuthenticated())
                {
                    callback(SavedGameRequestStatus.AuthenticationError, null);
                    return;
                }
                Metadata save;
                if (!saves.TryGetValue(filename, out save))
                {
                    save = new Metadata { Filename = filename, LastModifiedTimestamp = DateTime.UtcNow };
                    saves[filename] = save;
                }
                callback(SavedGameRequestStatus.Success, save);
            });
        }

        public void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata, byte[] updatedBinaryData, Action<SavedGameRequestStatus, ISavedGameMetadata> callback)
        {
            StandInRunner.Later(() =>
            {
                if (!platform.IsAuthenticated())
                {
                    callback(SavedGameRequestStatus.AuthenticationError, metadata);
                    return;
                }
                // The description is replaced even when the update sets none, and no prior open is
                // needed; the real client keeps unset fields and needs opened metadata.
                var save = new Metadata
                {
                    Filename = metadata.Filename,
                    Description = updateForMetadata.UpdatedDescription,
                    LastModifiedTimestamp = DateTime.UtcNow,
                    Data = updatedBinaryData
                };
                saves[save.Filename] = save;
                callback(SavedGameRequestStatus.Success, save);
            });
        }

        private class Metadata : ISavedGameMetadata
        {
            public string Filename { get; set; }
            public string Description { get; set; }
            public DateTime LastModifiedTimestamp { get; set; }
            public byte[] Data { get; set; }
        }
    }
}
