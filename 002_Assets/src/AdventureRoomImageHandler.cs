/*
 * Shows a room image in a RawImage and cross-fades whenever SpritePath changes. A new path is
 * loaded synchronously into a spare texture and flagged. Update then either shows it at once and
 * fades it in, or fades the current image out first; FadeOutComplete swaps the textures and fades
 * in after ImageFadeInDelay. iTween drives the alpha through FadeUpdate, which it finds by method
 * name. Templatization assets that are not yet on disk are verified or updated, and their status
 * callback reloads the same path.
 */
using System.Collections;
using System.IO;
using SimpleBind.DataBinding;
using UnityEngine;
using UnityEngine.UI;
using NortaTec.Adventures.Data.DataPersistance;
using NortaTec.Adventures.Systems.Templatization.Interfaces;
using NortaTec.Core;

public class AdventureRoomImageHandler : MonoBehaviour
{
	public float ImageFadeInTime = 0.5f;
	public float ImageFadeOutTime = 0.5f;

	public float ImageFadeInDelay = 0.0f;
	public float ImageFadeOutDelay = 0.0f;
	
	public RawImage rawImage;
	public RectTransform referenceTransform;
	public AspectRatioFitter aspectRatioFitter;

	private string m_spritePath = "";
	private bool m_nextSpriteUpdated = false;
	/// <summary>
	/// m_texture is the one shown and m_nextTexture is the spare that each load writes into; every
	/// swap trades them, so the old image's texture receives the next load.
	/// </summary>
	private Texture2D m_texture;
	private Texture2D m_nextTexture;
	private Texture2D m_emptyTexture;
	private bool m_isFadingOut = false;
	private bool m_isFadingIn = false;
	private CachedAssetInfo m_currentAsset;
	private ITemplatizationManager m_templatizationManager;

	public string SpritePath
	{
		get
		{
			return m_spritePath;
		}
		set
		{
			if (m_spritePath != value)
			{
				m_spritePath = value;
				SpritePathUpdated();
			}
		}
	}

	private ITemplatizationManager GetTemplatizationManager()
	{
		// Also resolves the service on first use when Awake has not run yet.
		return m_templatizationManager ?? (m_templatizationManager = Services.Provider.Get<ITemplatizationManager>());
	}
	
	void Awake()
	{
		m_templatizationManager = Services.Provider.Get<ITemplatizationManager>();
		m_texture = new Texture2D(0, 0, TextureFormat.ARGB32, false);
		m_texture.filterMode = FilterMode.Bilinear;
		m_texture.wrapMode = TextureWrapMode.Clamp;

		m_nextTexture = new Texture2D(0, 0, TextureFormat.ARGB32, false);
		m_nextTexture.filterMode = FilterMode.Bilinear;
		m_nextTexture.wrapMode = TextureWrapMode.Clamp;
		
		m_emptyTexture = new Texture2D(1, 1, TextureFormat.ARGB32, false);
		m_emptyTexture.filterMode = FilterMode.Bilinear;
		m_emptyTexture.wrapMode = TextureWrapMode.Clamp;
	}

	void Update()
	{
		// If there's something to fade to and there is no current fade update, begin the fade out of the image
		if (!m_isFadingOut && m_nextSpriteUpdated)
		{
			// If there's nothing to fade out of instantly switch over to the next image and then fade it in
			if (rawImage.texture == null)
			{
				// Alpha goes to zero first so the new image does not appear at full opacity before
				// its fade-in.
				FadeUpdate(0.0f);
				SwapTextureAndNextTexture();
				UpdateAspectRatio();
				rawImage.texture = m_texture;
				
				BeginFadeIn();
			}
			else
			{
				BeginFadeOut();
			}
		}
	}

	void OnDestroy()
	{
		// Detached first so the RawImage is not left pointing at a destroyed texture.
		rawImage.texture = null;
		Destroy(m_texture);
		Destroy(m_nextTexture);
		Destroy(m_emptyTexture);
	}

	void SwapTextureAndNextTexture()
	{
		Texture2D tempTexture = m_texture;
		m_texture = m_nextTexture;
		m_nextTexture = tempTexture;
		m_nextSpriteUpdated = false;
	}

	void SpritePathUpdated()
	{
		LoadNextSprite(m_spritePath);
		m_nextSpriteUpdated = true;
	}

	void BeginFadeIn()
	{
		m_isFadingIn = true;
		m_isFadingOut = false;
		// Starting from the current alpha lets a fade that interrupts another continue from where
		// it was. The callbacks are looked up by name, so renaming them breaks the fade.
		iTween.ValueTo(rawImage.gameObject, iTween.Hash(
			"from", rawImage.color.a, 
			"to", 1.0f, 
			"time", ImageFadeInTime,
			"onupdatetarget", gameObject,
			"onupdate", "FadeUpdate",
			"oncompletetarget", gameObject,
			"oncomplete", "FadeInComplete"));
	}

	void BeginFadeOut()
	{
		m_isFadingIn = false;
		m_isFadingOut = true;
		iTween.ValueTo(rawImage.gameObject, iTween.Hash(
			"from", rawImage.color.a, 
			"to", 0.0f, 
			"time", ImageFadeOutTime,
			"onupdatetarget", gameObject,
			"onupdate", "FadeUpdate",
			"oncompletetarget", gameObject,
			"oncomplete", "FadeOutComplete"));
	}
	
	public void FadeUpdate(float newValue)
	{
		rawImage.color = new Color(rawImage.color.r, rawImage.color.g, rawImage.color.b, newValue);
	}

	public void FadeInComplete()
	{
		m_isFadingIn = false;
	}

	public void FadeOutComplete()
	{
		m_isFadingOut = false;
		SwapTextureAndNextTexture();
		UpdateAspectRatio();
		rawImage.texture = m_texture;
		StartCoroutine(FadeInDelay());
	}

	void UpdateAspectRatio()
	{
		// The float cast avoids integer division: 1920x1080 gives about 1.78, not 1.
		float imageAspectRatio = m_texture.width / (float)m_texture.height;
		
		aspectRatioFitter.aspectRatio = imageAspectRatio;
	}

	IEnumerator FadeInDelay()
	{
		yield return new WaitForSeconds(ImageFadeInDelay);

		BeginFadeIn();
	}
	
	public void LoadNextSprite(string imagePath)
	{
		// A path that is not a templatization asset leaves no asset to recheck on a failed load.
		m_currentAsset = null;
		if (string.IsNullOrEmpty(imagePath))
		{
			// The spare is replaced by a copy of the placeholder, so later loads never write into
			// the shared placeholder.
			Destroy(m_nextTexture);
			m_nextTexture = Instantiate(m_emptyTexture);
			return;
		}
		
		try
		{
			// 'r:' loads from Resources, 'ip:' a templatization asset's local file, 'p:' a path
			// under persistentDataPath, and anything else a path under streamingAssetsPath;
			// 'p:rooms/a.png' reads persistentDataPath/rooms/a.png.
			if (imagePath.StartsWith("r:"))
			{
				string path = imagePath.Substring(2);
				Destroy(m_nextTexture);
				// A copy, so the spare stays the handler's own to load into and destroy; a missing
				// resource shows the placeholder.
				Texture2D resource = Resources.Load<Texture2D>(path);
				m_nextTexture = Instantiate(resource != null ? resource : m_emptyTexture);
			}
			else
			{
				string finalPath;
				if (imagePath.StartsWith("ip:"))
				{
					m_currentAsset = GetTemplatizationManager().GetOrAddAsset(imagePath.Substring(3), AssetType.Image);
					if (!m_currentAsset.LocallyAvailable)
					{
						GetTemplatizationManager().AssetIndex.VerifyAsset(m_currentAsset, CurrentAssetStatusChangedHandler);
					}

					// A null local path becomes empty, which makes the file read throw and fall
					// into the catch.
					finalPath = m_currentAsset.LocalPath ?? string.Empty;
				}
				
				else if (imagePath.StartsWith("p:"))
				{
					finalPath = Path.Combine(Application.persistentDataPath, imagePath.Substring(2));
				}
				else
				{
					finalPath = Path.Combine(Application.streamingAssetsPath, imagePath);
				}
				
				// URL paths go through WWW and plain paths are read from disk; both replace the
				// spare texture's contents and size with the image.
				if (finalPath.Contains("://"))
				{
					Debug.Log("Loading WWW Image: " + finalPath);
					WWW www = new WWW(finalPath);
					while (!www.isDone) { }
					www.LoadImageIntoTexture(m_nextTexture);
				}
				else
				{
					Debug.Log("Loading file Image: " + finalPath);
					byte[] data = File.ReadAllBytes(finalPath);
					m_nextTexture.LoadImage(data);
				}
			}
		}
		catch (System.Exception e)
		{
			Debug.Log(e.ToString());
			// On any failure the spare becomes the placeholder, and an asset is rechecked locally,
			// with an update requested if it is still not available.
			Destroy(m_nextTexture);
			m_nextTexture = Instantiate(m_emptyTexture);
			if (m_currentAsset != null)
			{
				GetTemplatizationManager().AssetIndex.ForceLocallyVerifyAsset(m_currentAsset,
					c => {
						     if (!c.LocallyAvailable)
						     {
							     GetTemplatizationManager().AssetIndex.UpdateAsset(m_currentAsset, CurrentAssetStatusChangedHandler);
						     }
				     });
			}
		}
	}

	private void CurrentAssetStatusChangedHandler(CachedAssetInfo asset)
	{
		// Reference check: a callback for an asset from an earlier path no longer matches and is
		// ignored.
		if (m_currentAsset == asset && m_currentAsset.LocallyAvailable)
		{
			SpritePathUpdated();
		}
	}
}
