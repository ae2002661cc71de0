// Stand-in for Google Play Games saved games (no cloud here): each saved game is a file in a local folder under the persistent data path; every answer comes at once.
using System;
using System.IO;
using System.Linq;
using UnityEngine;

namespace GooglePlayGames.BasicApi.SavedGame
{
    /// <summary>
    /// Only Success exists here, so every request in this stub succeeds. Google Play Games also
    /// reports timeout, internal, authentication and bad-input errors.
    /// </summary>
    public enum SavedGameRequestStatus
    {
        Success = 1,
    }

    public enum SelectUIStatus
    {
        SavedGameSelected = 1,
        UserClosedUI = 2,
    }

    public enum ConflictResolutionStrategy
    {
        UseLongestPlaytime,
    }

    /// <summary>
    /// This interface is empty here. In Google Play Games the metadata exposes Filename,
    /// Description and TotalTimePlayed; in this stub those can be read only through LocalSavedGame.
    /// </summary>
    public interface ISavedGameMetadata
    {
    }

    public interface ISavedGameClient
    {
        void ShowSelectSavedGameUI(string uiTitle, uint maxDisplayedSavedGames, bool showCreateSaveUI, bool showDeleteSaveUI, Action<SelectUIStatus, ISavedGameMetadata> callback);

        void OpenWithAutomaticConflictResolution(string filename, DataSource source, ConflictResolutionStrategy resolutionStrategy, Action<SavedGameRequestStatus, ISavedGameMetadata> callback);

        void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata, byte[] updatedBinaryData, Action<SavedGameRequestStatus, ISavedGameMetadata> callback);

        void ReadBinaryData(ISavedGameMetadata metadata, Action<SavedGameRequestStatus, byte[]> completedCallback);
    }

    public struct SavedGameMetadataUpdate
    {
        readonly string description;
        readonly TimeSpan? playedTime;

        SavedGameMetadataUpdate(Builder builder)
        {
            description = builder.description;
            playedTime = builder.playedTime;
        }

        internal string UpdatedDescription { get { return description; } }
        internal TimeSpan? UpdatedPlayedTime { get { return playedTime; } }

        public struct Builder
        {
            internal string description;
            internal TimeSpan? playedTime;

            public Builder WithUpdatedDescription(string description)
            {
                this.description = description;
                return this;
            }

            public Builder WithUpdatedPlayedTime(TimeSpan newPlayedTime)
            {
                playedTime = newPlayedTime;
                return this;
            }

            // Cover images are not kept.
            public Builder WithUpdatedPngCoverImage(byte[] newPngCoverImage)
            {
                return this;
            }

            public SavedGameMetadataUpdate Build()
            {
                return new SavedGameMetadataUpdate(this);
            }
        }
    }

    // One saved game: its file name, plus the description and played time of its last commit.
    class LocalSavedGame : ISavedGameMetadata
    {
        public readonly string Filename;
        public readonly string Description;
        public readonly TimeSpan TotalTimePlayed;

        public LocalSavedGame(string filename, string description, TimeSpan totalTimePlayed)
        {
            Filename = filename;
            Description = description;
            TotalTimePlayed = totalTimePlayed;
        }
    }

    class LocalSavedGameClient : ISavedGameClient
    {
        static string Folder { get { return Path.Combine(Application.persistentDataPath, "SavedGames"); } }

        static string PathOf(ISavedGameMetadata metadata)
        {
            return Path.Combine(Folder, ((LocalSavedGame)metadata).Filename);
        }

        // No screen to pick on: the most recently written saved game is chosen; with none, a new slot
        // when the dialog offers one, otherwise the dialog is closed.
        public void ShowSelectSavedGameUI(string uiTitle, uint maxDisplayedSavedGames, bool showCreateSaveUI, bool showDeleteSaveUI, Action<SelectUIStatus, ISavedGameMetadata> callback)
        {
            Console.WriteLine("Play Games: " + uiTitle);

            string latest = Directory.Exists(Folder)
                ? Directory.GetFiles(Folder).OrderByDescending(File.GetLastWriteTimeUtc).FirstOrDefault()
                : null;

            if (latest != null)
                callback(SelectUIStatus.SavedGameSelected, new LocalSavedGame(Path.GetFileName(latest), null, TimeSpan.Zero));
            else if (showCreateSaveUI)
                callback(SelectUIStatus.SavedGameSelected, new LocalSavedGame(null, null, TimeSpan.Zero));
            else
                callback(SelectUIStatus.UserClosedUI, null);
        }

        public void OpenWithAutomaticConflictResolution(string filename, DataSource source, ConflictResolutionStrategy resolutionStrategy, Action<SavedGameRequestStatus, ISavedGameMetadata> callback)
        {
            // The data source and strategy are ignored and nothing is read from the folder, so the
            // metadata has no description or played time from earlier commits. Google Play Games
            // returns the stored ones.
            callback(SavedGameRequestStatus.Success, new LocalSavedGame(filename, null, TimeSpan.Zero));
        }

        public void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata, byte[] updatedBinaryData, Action<SavedGameRequestStatus, ISavedGameMetadata> callback)
        {
            var game = (LocalSavedGame)metadata;
            Directory.CreateDirectory(Folder);
            File.WriteAllBytes(PathOf(game), updatedBinaryData);

            callback(SavedGameRequestStatus.Success, new LocalSavedGame(game.Filename,
                updateForMetadata.UpdatedDescription ?? game.Description,
                updateForMetadata.UpdatedPlayedTime ?? game.TotalTimePlayed));
        }

        // A saved game that was never written reads as empty.
        public void ReadBinaryData(ISavedGameMetadata metadata, Action<SavedGameRequestStatus, byte[]> completedCallback)
        {
            string path = PathOf(metadata);
            completedCallback(SavedGameRequestStatus.Success, File.Exists(path) ? File.ReadAllBytes(path) : new byte[0]);
        }
    }
}
