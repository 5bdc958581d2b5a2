/*
 * Turns a bound image path into a Texture2D, using the same prefix rules as the sprite converter
 * and sharing StreamingAssetImageLoader.TextureCache. For "ip:" paths it consults the
 * templatization manager's asset index. When that asset has no local copy, ConvertToTarget returns
 * a DeferredConverterResult at once and the VerifyAsset callback fills it in later. All other
 * paths load synchronously and are cached under the unmodified path; an exception is logged and
 * yields null.
 */
using System;
using System.IO;
using SimpleBind.DataBinding;
using UnityEngine;
using NortaTec.Core.Services;
using NortaTec.Adventures.Systems.Templatization.Interfaces;
using NortaTec.Adventures.Data.DataPersistance;

namespace Assets.Converters
{
    public class ImagePathToTextureStreamingConverter : IValueConverter
    {
        private ITemplatizationManager m_templatizationManager;

        /// <summary>
        /// The manager is resolved through Provider on first use and kept. While Provider returns
        /// null, every call asks again.
        /// </summary>
        private ITemplatizationManager GetTemplatizationManager()
        {
            return m_templatizationManager ?? (m_templatizationManager = Provider.Get<ITemplatizationManager>());
        }

        #region IValueConverter implementation

        public object ConvertToTarget(object value, Type targetType, object parameter)
        {
            string imagePath = value as string;

            if (string.IsNullOrEmpty(imagePath))
            {
                return null;
            }

            try
            {
                Texture2D tex;

                if (!StreamingAssetImageLoader.TextureCache.TryGetValue(imagePath, out tex))
                {
                    if (imagePath.StartsWith("r:"))
                    {
                        string resourcePath = imagePath.Substring(2);
                        tex = Resources.Load<Texture2D>(resourcePath);
                    }
                    else
                    {
                        string fullImagePath;

                        if (imagePath.StartsWith("ip:"))
                        {
                            string assetId = imagePath.Substring(3);

                            CachedAssetInfo cachedAsset = GetTemplatizationManager().AssetIndex.GetOrAddAsset(assetId, AssetType.PackImage);
                            // When the index reports a local copy, its LocalPath is loaded like
                            // any other file path below.
                            if(cachedAsset.LocallyAvailable)
                            {
                                fullImagePath = cachedAsset.LocalPath;
                            }
                            else
                            {
                                // Otherwise the binding receives a placeholder. VerifyAsset later
                                // completes it with the loaded texture, or with null plus a logged
                                // error if the asset is still unavailable. This return skips the
                                // TextureCache.Add below, so the texture loaded in the callback is
                                // not cached, and converting the same path again goes through the
                                // asset index again.
                                DeferredConverterResult deferredResult = new DeferredConverterResult(value);

                                GetTemplatizationManager().AssetIndex.VerifyAsset(cachedAsset, r =>
                                {
                                    if (!r.LocallyAvailable)
                                    {
                                        Debug.LogError("Asset not found: " + r.ErrorMessage);
                                        deferredResult.SetFinalValue(null);
                                    }
                                    else
                                    {
                                        Texture2D t = LoadTexture(r.LocalPath);
                                        deferredResult.SetFinalValue(t);
                                    }
                                });

                                return deferredResult;
                            }
                        }
                        else if (imagePath.StartsWith("p:"))
                        {
                            string persistentPath = imagePath.Substring(2);
                            fullImagePath = Path.Combine(Application.persistentDataPath, persistentPath);
                        }
                        else
                        {
                            fullImagePath = Path.Combine(Application.streamingAssetsPath, imagePath);
                        }

                        if (fullImagePath.Contains("://"))
                        {
                            Debug.Log("Loading WWW Image: " + fullImagePath);
                            WWW www = new WWW(fullImagePath);
                            while (!www.isDone)
                            {
                            }
                            tex = www.texture;
                            tex.wrapMode = TextureWrapMode.Clamp;
                        }
                        else
                        {
                            tex = LoadTexture(fullImagePath);
                        }
                    }

                    // Only the synchronous paths reach this point, so only their results are
                    // stored for reuse by later conversions of the same path.
                    StreamingAssetImageLoader.TextureCache.Add(imagePath, tex);
                }

                return tex;
            }
            catch (Exception ex)
            {
                Debug.Log(ex.ToString());
            }

            return null;
        }

        /// <summary>
        /// Used by both the direct and the deferred path. It reads the whole file and decodes it
        /// into a non-mipmapped texture with trilinear filtering and clamped wrapping; LoadImage
        /// replaces the 0x0 size with the image's own dimensions.
        /// </summary>
        private static Texture2D LoadTexture(string fullImagePath)
        {
            Debug.Log("Loading file Image: " + fullImagePath);
            Texture2D tex;
            byte[] imageBytes = System.IO.File.ReadAllBytes(fullImagePath);
            tex = new Texture2D(0, 0, TextureFormat.RGB24, false);
            tex.filterMode = FilterMode.Trilinear;
            tex.wrapMode = TextureWrapMode.Clamp;

            tex.LoadImage(imageBytes);
            return tex;
        }

        public object ConvertToSource(object value, Type sourceType, object parameter)
        {
            return null;
        }

        #endregion
    }
}
