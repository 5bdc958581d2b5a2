using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Images already loaded by path, shared by the image converters. Used on the main thread only.
/// </summary>
public static class StreamingAssetImageLoader
{
	public static Dictionary<string, Sprite> SpriteCache = new Dictionary<string, Sprite>();

	public static Dictionary<string, Texture2D> TextureCache = new Dictionary<string, Texture2D>();
}
