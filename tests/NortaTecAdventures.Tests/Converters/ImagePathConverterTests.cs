using System;
using System.IO;
using Assets.Converters;
using NortaTec.Adventures.Data.DataPersistance;
using NortaTec.Adventures.Data.DataPersistance.Interfaces;
using NortaTec.Adventures.Systems.Templatization;
using NortaTec.Adventures.Systems.Templatization.Interfaces;
using NortaTec.Core.Services;
using NortaTecAdventures.Tests.Assets;
using SimpleBind.DataBinding;
using UnityEngine;
using Xunit;

namespace NortaTecAdventures.Tests.Converters
{
    /// <summary>
    /// Templatization: the current IP is set from the loaded IP configuration, and the image path
    /// converters load "ip:" images through its asset index (fetched from the IP content server of
    /// the test command when not here yet) and plain paths from StreamingAssets.
    /// </summary>
    [Collection("Provider")]
    public class ImagePathConverterTests : IDisposable
    {
        private readonly string m_persistent = Path.Combine(Path.GetTempPath(), "templatization-" + Guid.NewGuid().ToString("N"));
        private readonly string m_streamingAssets = Application.streamingAssetsPath;
        private readonly GameObject m_scene = new GameObject("Tasks");

        public ImagePathConverterTests()
        {
            Application.persistentDataPath = m_persistent;
            Application.streamingAssetsPath = Path.Combine(FindRoot(), "002_Assets", "StreamingAssets");
            m_scene.AddComponent<UnityTaskManager>();
            StreamingAssetImageLoader.TextureCache.Clear();
            StreamingAssetImageLoader.SpriteCache.Clear();
        }

        public void Dispose()
        {
            UnityEngine.Object.Destroy(m_scene);
            PlayerLoop.RunFrame();
            Application.streamingAssetsPath = m_streamingAssets;
            Directory.Delete(m_persistent, true);
        }

        [Fact]
        public void CurrentIp_AndIpImagesLoadThroughTheAssetCache()
        {
            var dataLoader = new FileSystemDataLoader { EnableEncryption = true, AllowPlainTextRetry = true };
            var dps = new DataPersistanceSystem(new BaseDataPeristanceConfig { ApplicationVersion = "1.0", StreamingDataPath = Application.streamingAssetsPath, PersistantDataPath = m_persistent }, dataLoader);
            Provider.Register<IDataPersistanceSystem>(dps);
            IpContentCacheTests.StartCache();
            var templatization = new TemplatizationManager();
            Provider.Register<ITemplatizationManager>(templatization);
            templatization.Initialize();

            dps.LoadIpConfiguration(Path.Combine(Application.streamingAssetsPath, "IP_Data", "Cthulhu", "Metadata", "IpConfiguration.lua"));
            string changedTo = null;
            templatization.CurrentIpChanged += t => changedTo = t.CurrentIpId;
            templatization.SetCurrentIp("Cthulhu");
            Assert.Equal("Cthulhu", changedTo);
            Assert.Equal("Cthulhu", templatization.CurrentIpConfiguration.IpId);

            // Not here yet: the texture arrives later, downloaded into the IP's image cache.
            var deferred = Assert.IsType<DeferredConverterResult>(new ImagePathToTextureStreamingConverter().ConvertToTarget("ip:Cover.png", typeof(Texture2D), null));
            Frames.RunUntil(() => deferred.IsDone);
            var cover = Assert.IsType<Texture2D>(deferred.FinalValue);
            // The sample images are 1x1 placeholders; a texture that read nothing stays 0x0.
            Assert.Equal(1, cover.width);
            var served = Path.Combine(Application.streamingAssetsPath, "IP_Data", "Cthulhu", "Images", "Cover.png");
            Assert.Equal(File.ReadAllBytes(served), File.ReadAllBytes(templatization.GetLocalAssetPath("Cover.png")));
            Assert.StartsWith(m_persistent, templatization.GetLocalAssetPath("Cover.png"));

            // Now known to the index, the sprite converter loads it at once; plain paths come from StreamingAssets.
            var sprite = Assert.IsType<Sprite>(new ImagePathToSpriteStreamingConverter().ConvertToTarget("ip:Cover.png", typeof(Sprite), null));
            Assert.Equal(cover.width, sprite.texture.width);
            var icon = Assert.IsType<Texture2D>(new ImagePathToTextureStreamingConverter().ConvertToTarget("IP_Data/Cthulhu/Images/Icon.png", typeof(Texture2D), null));
            Assert.Equal(1, icon.width);
        }

        private static string FindRoot()
        {
            var dir = new DirectoryInfo(AppContext.BaseDirectory);
            while (!File.Exists(Path.Combine(dir.FullName, "NortaTecAdventures.sln")))
            {
                dir = dir.Parent;
            }
            return dir.FullName;
        }
    }
}
