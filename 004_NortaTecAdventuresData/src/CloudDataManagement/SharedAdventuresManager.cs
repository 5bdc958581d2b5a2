/*
 * Gives asynchronous access to two separate versioned stores for one IP: creator adventures and
 * player adventures, each with its own index table and container derived from the IP id. The
 * constructor builds both managers, so every method is usable once it returns. Each method
 * forwards to the matching manager and hands the caller's callback through unchanged, so results
 * and failures arrive as CallbackResponse values. Deletes are soft deletes by Id, and file
 * downloads go by StorageFilename. Only the creator side offers a version listing.
 */
using System;
using AzureStorageClient.VersionManagement;
using AzureStorageClient.Storage;
using AzureStorageClient.Shared;
using NortaTec.Adventures.Data.CloudDataManagement.Models;
using NortaTec.Adventures.Data.CloudDataManagement.Utils;

namespace NortaTec.Adventures.Data.CloudDataManagement
{
    public class SharedAdventuresManager
    {
        StorageVersionManager<PlayerAdventureIndex> m_playerStorageManager;
        StorageVersionManager<CreatorAdventureIndex> m_creatorStorageManager;


        public SharedAdventuresManager(string ipId, IStorageServiceClient storageService)
        {
            InitCreatorStorageManager(ipId, storageService);
            InitPlayerStorageManager(ipId, storageService);
        }

        //====================================
        // Player Adventures
        //====================================
        private void InitPlayerStorageManager(string ipId, IStorageServiceClient storageService)
        {
            // Every operation timeout for the player store is 60000 ms (one minute).
            var config = new StorageVersionManagerConfig()
            {
                IndexTableName = CloudDataPathHelpers.PlayerAdventureIndex(ipId),
                StorageContainerName = CloudDataPathHelpers.PlayerAdventureStorage(ipId),
                QueryTimeoutMs = 60000,
                StorageFileDeleteTimeoutMs = 60000,
                TableCreationTimeoutMs = 60000,
                ContainerCreationTimeoutMs = 60000,
                InsertUpdateTimeoutMs = 60000,
            };
            m_playerStorageManager = new StorageVersionManager<PlayerAdventureIndex>(config);
            m_playerStorageManager.SetStorageService(storageService);
        }

        /// <summary>
        /// Lists the master index entries for player adventures; the array arrives in the callback.
        /// </summary>
        public void ListPlayerAdventures(Action<CallbackResponse<PlayerAdventureIndex[]>> callback)
        {
            m_playerStorageManager.GetMasterIndexListAsync(callback);
        }

        public void InsertPlayerAdventure(PlayerAdventureIndex index, byte[] adventureBytes, Action<CallbackResponse<PlayerAdventureIndex>> callback)
        {
            // The index and the adventure bytes go to the storage manager in one call, which
            // handles both a first insert and an update.
            m_playerStorageManager.InserOrUpdateIndexAsync(index, adventureBytes, callback);
        }

        public void DeletePlayerAdventure(PlayerAdventureIndex index, Action<CallbackResponse<PlayerAdventureIndex>> callback)
        {
            // The soft delete is keyed only by the index's Id; the other fields of the passed
            // index are not read.
            m_playerStorageManager.SoftDeleteIndexAsync(index.Id, callback);
        }

        public void GetPlayerAdventure(PlayerAdventureIndex index, Action<CallbackResponse<byte[]>> callback)
        {
            // Reads the adventure file by StorageFilename rather than by Id.
            m_playerStorageManager.GetStorageFileAsync(index.StorageFilename, callback);
        }

        //====================================
        // Creator Adventures
        //====================================

        private void InitCreatorStorageManager(string ipId, IStorageServiceClient storageService)
        {
            // Same one-minute timeouts as the player store, but against the creator table and
            // container.
            var config = new StorageVersionManagerConfig()
            {
                IndexTableName = CloudDataPathHelpers.CreatorAdventureIndex(ipId),
                StorageContainerName = CloudDataPathHelpers.CreatorAdventureStorage(ipId),
                QueryTimeoutMs = 60000,
                StorageFileDeleteTimeoutMs = 60000,
                TableCreationTimeoutMs = 60000,
                ContainerCreationTimeoutMs = 60000,
                InsertUpdateTimeoutMs = 60000
             };
            m_creatorStorageManager = new StorageVersionManager<CreatorAdventureIndex>(config);
            m_creatorStorageManager.SetStorageService(storageService);
        }

        public void ListCreatorAdventureVersions(CreatorAdventureIndex index, Action<CallbackResponse<CreatorAdventureIndex[]>> callback)
        {
            // Returns the stored versions for the adventure's Id; the player side has no
            // counterpart to this.
            m_creatorStorageManager.GetVersionsAsync(index.Id, callback);
        }

        public void ListCreatorAdventures(Action<CallbackResponse<CreatorAdventureIndex[]>> callback)
        {
            m_creatorStorageManager.GetMasterIndexListAsync(callback);
        }

        public void InsertCreatorAdventure(CreatorAdventureIndex index, byte[] adventureBytes, Action<CallbackResponse<CreatorAdventureIndex>> callback)
        {
            m_creatorStorageManager.InserOrUpdateIndexAsync(index, adventureBytes, callback);
        }

        public void DeleteCreatorAdventure(CreatorAdventureIndex index, Action<CallbackResponse<CreatorAdventureIndex>> callback)
        {
            // Same Id-keyed soft delete as on the player side.
            m_creatorStorageManager.SoftDeleteIndexAsync(index.Id, callback);
        }

        public void GetCreatorAdventure(CreatorAdventureIndex index, Action<CallbackResponse<byte[]>> callback)
        {
            m_creatorStorageManager.GetStorageFileAsync(index.StorageFilename, callback);
        }
    }
}
