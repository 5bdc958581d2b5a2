/*
 * Turns a bound image path into a Sprite. The path's prefix decides whether the texture comes from
 * Resources, a local path given by the templatization manager, persistent data or streaming
 * assets. Textures and sprites are kept in the static StreamingAssetImageLoader caches, keyed by
 * the unmodified path, so a repeated path is served from memory. All loading runs synchronously
 * inside ConvertToTarget; any exception is logged and the binding gets null.
 */
using System;
using System.IO;
using SimpleBind.DataBinding;
using UnityEngine;
using NortaTec.Core.Services;
using NortaTec.Adventures.Systems.Templatization.Interfaces;

namespace Assets.Converters
{
    public class ImagePathToSpriteStreamingConverter : IValueConverter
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
                Sprite sprite;
                Texture2D tex;

                // The sprite cache is checked first. On a miss, a texture already in TextureCache
                // is wrapped rather than reloaded; ImagePathToTextureStreamingConverter fills the
                // same cache.
                if(!StreamingAssetImageLoader.SpriteCache.TryGetValue(imagePath, out sprite))
                {
                    if (!StreamingAssetImageLoader.TextureCache.TryGetValue(imagePath, out tex))
                    {
                        // Prefixes are stripped before use. "r:icons/a" loads Resources path
                        // "icons/a", "p:" resolves under persistentDataPath, "ip:" asks the
                        // templatization manager for a local path, and anything else is taken
                        // relative to streamingAssetsPath.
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
                                string packShortTag = imagePath.Substring(3);
                                fullImagePath = GetTemplatizationManager().GetLocalAssetPath(packShortTag);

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
                                Debug.Log("Loading file Image: " + fullImagePath);
                                byte[] imageBytes = System.IO.File.ReadAllBytes(fullImagePath);
                                // The 0x0 size is only a starting value; LoadImage resizes the
                                // texture to the decoded image.
                                tex = new Texture2D(0, 0, TextureFormat.RGB24, false);
                                tex.filterMode = FilterMode.Trilinear;
                                tex.wrapMode = TextureWrapMode.Clamp;

                                tex.LoadImage(imageBytes);
                            }        
                        }

                        StreamingAssetImageLoader.TextureCache.Add(imagePath, tex); 
                    }
                    // The pivot (0.5, 0) anchors the sprite at its bottom centre. With 1 pixel per
                    // unit, world size equals pixel size: a 256x128 texture gives a sprite 256 by
                    // 128 units.
                    sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.0f), 1.0f);
                    StreamingAssetImageLoader.SpriteCache.Add(imagePath, sprite);
                }
                              
                return sprite;
            }
            catch(Exception ex)
            {
                // Failures such as a missing file are only logged, and the caller receives null.
                Debug.Log(ex.ToString());
            }

            return null;
        }

        public object ConvertToSource(object value, Type sourceType, object parameter)
        {
            return null;
        }

        #endregion
    }
}
