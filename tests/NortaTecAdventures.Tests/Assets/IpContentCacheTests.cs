/*
 * Tests the IP content cache end to end against a real content server, driving its callback-based
 * passes by running frames. Because xUnit makes a new instance for each test, each test gets its
 * own temp folder as Application.persistentDataPath and its own scene object holding a
 * UnityTaskManager, and StartCache builds and registers the cache services over that folder. The
 * first test follows one asset group from missing, through download, to local verification on a
 * simulated restart and detection of one out-of-date file. The second test points the remote root
 * at a loopback address and checks verification with local files only. Dispose restores the
 * environment variable, destroys the scene object, runs one frame and deletes the folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Data.DataPersistance;
using NortaTec.Adventures.Data.DataPersistance.Interfaces;
using NortaTec.Core.Services;
using UnityEngine;
using Xunit;

namespace NortaTecAdventures.Tests.Assets
{
    /// <summary>
    /// The IP content cache (CacheManager, AssetCache, the first commit's IpDataCache and
    /// CacheAssetGroup) against the IP content server of the test command (NORTATEC_IPDATA_URL,
    /// serving 002_Assets/StreamingAssets/IP_Data), with frames run as the player runs them.
    /// </summary>
    [Collection("Provider")]
    public class IpContentCacheTests : IDisposable
    {
        /// <summary>
        /// A GUID in "N" format gives 32 hex digits with no dashes, so each test instance caches
        /// into a folder of its own, which Dispose deletes with everything in it.
        /// </summary>
        private readonly string m_persistent = Path.Combine(Path.GetTempPath(), "ip-cache-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// This is read before any test changes the variable, so Dispose can restore it after the
        /// second test overrides it; it is null when the variable is unset.
        /// </summary>
        private readonly string m_contentServer = Environment.GetEnvironmentVariable(CacheManager.RemoteRootSetting);
        private readonly GameObject m_scene = new GameObject("Tasks");

        /// <summary>
        /// Sets the persistent path before any test calls StartCache; the first test checks that
        /// downloaded files land under this folder.
        /// </summary>
        public IpContentCacheTests()
        {
            Application.persistentDataPath = m_persistent;
            m_scene.AddComponent<UnityTaskManager>();
        }

        /// <summary>
        /// The frame after Destroy is run before the folder is deleted, since Unity's Destroy takes
        /// effect only at the end of a frame.
        /// </summary>
        public void Dispose()
        {
            Environment.SetEnvironmentVariable(CacheManager.RemoteRootSetting, m_contentServer);
            UnityEngine.Object.Destroy(m_scene);
            PlayerLoop.RunFrame();
            Directory.Delete(m_persistent, true);
        }

        /// <summary>
        /// Each service is registered in Provider and then initialized. A second call builds fresh
        /// instances over the same persistent folder, which the first test uses to stand for a
        /// restart of the program.
        /// </summary>
        internal static AssetCache StartCache()
        {
            var cacheManager = new CacheManager();
            Provider.Register<ICacheManager>(cacheManager);
            cacheManager.Initialize();
            var assetCache = new AssetCache();
            Provider.Register<IAssetCache>(assetCache);
            assetCache.Intialize();
            return assetCache;
        }

        /// <summary>
        /// Takes a pass such as group.LocallyVerify, calls it with a callback that stores the group
        /// handed back, and runs frames until that happens, which times out after Frames' default
        /// 30 seconds.
        /// </summary>
        private static CacheAssetGroup Run(Action<Action<CacheAssetGroup>> pass)
        {
            CacheAssetGroup result = null;
            pass(group => result = group);
            Frames.RunUntil(() => result != null);
            return result;
        }

        [Fact]
        public void IpContent_IsDownloadedWhenMissing_VerifiedLocallyNextTime_AndUpdatedWhenTheServerHasANewerCopy()
        {
            // Without the server address the passes below could not download, so the test fails
            // here with a clear message.
            Assert.False(string.IsNullOrEmpty(m_contentServer), "the test command serves the IP content");
            // The one default character id makes the group hold a "<id>.lua" asset, which is
            // checked below.
            var ipConfiguration = new IpConfiguration { IpId = "Cthulhu", DefaultCharacterIds = new List<string> { "6f1c2a9e-3b7d-4e51-9a0c-1d2e3f405161" } };
            var group = StartCache().GetOrAddAssetGroup(ipConfiguration);

            // The folder is new, so local verification reports MissingData, the server query then
            // reports UpdateAvailable, and the update pass downloads the files and leaves the
            // group Verified.
            Assert.Equal(CacheAssetGroupStatus.MissingData, Run(group.LocallyVerify).Status);
            Assert.Equal(CacheAssetGroupStatus.UpdateAvailable, Run(group.QueryForUpdates).Status);
            Assert.Equal(CacheAssetGroupStatus.Verified, Run(group.UpdateAssets).Status);

            var races = group.Assets["CharacterRaces.lua"];
            var served = FindServedFile("Cthulhu/Metadata/CharacterRaces.lua");
            // The downloaded copy must match the served file byte for byte.
            Assert.Equal(File.ReadAllBytes(served), File.ReadAllBytes(races.LocalPath));
            Assert.StartsWith(Path.Combine(m_persistent, "IP_Data", "Cthulhu", "Metadata"), races.LocalPath);
            Assert.True(File.Exists(group.Assets["6f1c2a9e-3b7d-4e51-9a0c-1d2e3f405161.lua"].LocalPath));

            // The next start finds everything here, and the server has nothing newer.
            var restarted = StartCache().GetOrAddAssetGroup(ipConfiguration);
            // The restarted cache finds every file on disk, so it reports LocallyVerified.
            Assert.Equal(CacheAssetGroupStatus.LocallyVerified, Run(restarted.LocallyVerify).Status);
            // With nothing marked for update, an update pass ends at once and changes nothing.
            Assert.Equal(CacheAssetGroupStatus.LocallyVerified, Run(restarted.UpdateAssets).Status);
            // The server has nothing newer, so the query moves the group from LocallyVerified to
            // Verified.
            Assert.Equal(CacheAssetGroupStatus.Verified, Run(restarted.QueryForUpdates).Status);

            // A local copy older than the server's is found out of date, and only that one.
            File.SetLastWriteTimeUtc(races.LocalPath, races.LocalDateTime.AddDays(-1));
            // Setting the file's write time one day before its recorded LocalDateTime makes the
            // server's copy newer, so the query reports UpdateAvailable.
            Assert.Equal(CacheAssetGroupStatus.UpdateAvailable, Run(restarted.QueryForUpdates).Status);
            // Only the backdated asset is marked; every other asset keeps its status.
            Assert.Equal(new[] { "CharacterRaces.lua" }, restarted.Assets.Values.Where(a => a.Status == CacheAssetStatus.UpdateAvailable).Select(a => a.Name));

            // A group with no assets (no hero portraits defined) ends its passes too.
            var empty = Provider.Get<IAssetCache>().GetOrAddAssetGroup("heroPortraits", "Cthulhu");
            // With zero assets, both passes still call back, one with LocallyVerified and one with
            // Verified.
            Assert.Equal(CacheAssetGroupStatus.LocallyVerified, Run(empty.LocallyVerify).Status);
            Assert.Equal(CacheAssetGroupStatus.Verified, Run(empty.QueryForUpdates).Status);
        }

        [Fact]
        public void WithoutAnAnsweringServer_LocalFilesVerify_AndMissingOnesFail()
        {
            // The remote root becomes a loopback address where the test expects no server to
            // answer. Dispose restores the saved value afterwards.
            Environment.SetEnvironmentVariable(CacheManager.RemoteRootSetting, "http://127.0.0.1:9/");
            var index = StartCache().GetOrAddIpIndex("Cthulhu");
            // The test writes into this folder directly, so the folder exists by this point.
            var metadataFolder = Provider.Get<ICacheManager>().GetIpDataCachePath("Cthulhu", AssetType.Lua);
            File.WriteAllText(Path.Combine(metadataFolder, "IpConfiguration.lua"), "ipconfiguration{ IpId=\"Cthulhu\" }");

            CachedAssetInfo local = null;
            CachedAssetInfo missing = null;
            index.VerifyAsset("IpConfiguration.lua", AssetType.Lua, a => local = a);
            index.VerifyAsset("Genders.lua", AssetType.Lua, a => missing = a);
            // Both verifications report through callbacks; frames run until each has fired.
            Frames.RunUntil(() => local != null && missing != null);

            Assert.Equal(CacheAssetStatus.Verified, local.Status);
            // A file that is on neither the disk nor a reachable server ends in Error, and nothing
            // is written for it.
            Assert.Equal(CacheAssetStatus.Error, missing.Status);
            Assert.False(File.Exists(missing.LocalPath));
        }

        /// <summary>
        /// Walks up from the working directory to the first folder holding 002_Assets, then builds
        /// the path of the served copy under StreamingAssets/IP_Data.
        /// </summary>
        private static string FindServedFile(string relativePath)
        {
            var folder = new DirectoryInfo(Directory.GetCurrentDirectory());
            while (!Directory.Exists(Path.Combine(folder.FullName, "002_Assets")))
            {
                folder = folder.Parent;
            }
            return Path.Combine(folder.FullName, "002_Assets", "StreamingAssets", "IP_Data", relativePath);
        }
    }
}
