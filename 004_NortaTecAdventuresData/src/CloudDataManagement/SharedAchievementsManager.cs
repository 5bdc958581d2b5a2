/*
 * Gives asynchronous access to one IP's creator achievements through a single
 * StorageVersionManager, which the constructor builds so it is ready as soon as construction
 * returns. Its table and container names come from the IP id. Every operation passes the caller's
 * callback straight through, so results and errors arrive as CallbackResponse values rather than
 * return values. Achievements are soft-deleted, and their files are fetched by the index's storage
 * filename.
 */
using System;
using AzureStorageClient.VersionManagement;
using AzureStorageClient.Storage;
using AzureStorageClient.Shared;
using NortaTec.Adventures.Data.CloudDataManagement.Models;
using NortaTec.Adventures.Data.CloudDataManagement.Utils;

namespace NortaTec.Adventures.Data.CloudDataManagement
{
    public class SharedAchievementsManager
    {
        StorageVersionManager<CreatorAchievementIndex> m_creatorAchievementStorageManager;

        public SharedAchievementsManager(string ipId, IStorageServiceClient storageService)
        {
            InitCreatorAchievementStorageManager(ipId, storageService);
        }

        //====================================
        // Creator Achievements
        //====================================

        private void InitCreatorAchievementStorageManager(string ipId, IStorageServiceClient storageService)
        {
            // All five timeouts are 80000 ms (80 seconds), longer than the 60-second values the
            // adventure stores use.
            var config = new StorageVersionManagerConfig()
            {
                IndexTableName = CloudDataPathHelpers.CreatorAchievementIndex(ipId),
                StorageContainerName = CloudDataPathHelpers.CreatorAchievementStorage(ipId),
                QueryTimeoutMs = 80000,
                StorageFileDeleteTimeoutMs = 80000,
                TableCreationTimeoutMs = 80000,
                ContainerCreationTimeoutMs = 80000,
                InsertUpdateTimeoutMs = 80000,
            };
            m_creatorAchievementStorageManager = new StorageVersionManager<CreatorAchievementIndex>(config);
            m_creatorAchievementStorageManager.SetStorageService(storageService);
        }

        public void InsertCreatorAchievements(CreatorAchievementIndex index, byte[] adventureBytes, Action<CallbackResponse<CreatorAchievementIndex>> callback)
        {
            // One call covers both a new index and an existing one; the index and bytes go
            // together and the result arrives in the callback.
            m_creatorAchievementStorageManager.InserOrUpdateIndexAsync(index, adventureBytes, callback);
        }

        public void ListCreatorAchievement(Action<CallbackResponse<CreatorAchievementIndex[]>> callback)
        {
            m_creatorAchievementStorageManager.GetMasterIndexListAsync(callback);
        }

        public void ListCreatorAchievementVersions(CreatorAchievementIndex index, Action<CallbackResponse<CreatorAchievementIndex[]>> callback)
        {
            // Versions are looked up by the index's Id only.
            m_creatorAchievementStorageManager.GetVersionsAsync(index.Id, callback);
        }

        public void DeleteCreatorAchievement(CreatorAdventureIndex index, Action<CallbackResponse<CreatorAchievementIndex>> callback)
        {
            m_creatorAchievementStorageManager.SoftDeleteIndexAsync(index.Id, callback);
        }

        public void GetCreatorAchievement(CreatorAchievementIndex index, Action<CallbackResponse<byte[]>> callback)
        {
            // Downloads by StorageFilename; the bytes come back through the callback.
            m_creatorAchievementStorageManager.GetStorageFileAsync(index.StorageFilename, callback);
        }
    }
}
