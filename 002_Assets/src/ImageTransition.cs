using UnityEngine;
using UnityEngine.UI;
using System.Collections;

/// <summary>
/// Fades an Image from its current sprite to the sprite field whenever the two differ.
/// </summary>
public class ImageTransition : MonoBehaviour
{

	public Sprite sprite;
	public Image image;

	public float ImageFadeInTime = 0.5f;
	public float ImageFadeOutTime = 0.5f;

	public float ImageFadeInDelay = 0.0f;
	public float ImageFadeOutDelay = 0.0f;

	private Sprite m_newSprite = null;
	private bool m_isFadingOut = false;
	private bool m_isFadingIn = false;

	void Update()
	{
		// If there's an image that needs to be faded and there is no current fade update, begin the fade out of the image
		if (!m_isFadingOut && image.sprite != sprite)
		{
			// If there's nothing to fade out of instantly switch over to the next image and then fade it in
			if (image.sprite == null)
			{
				// With nothing shown there is nothing to fade out, so the new sprite starts
				// invisible and only fades in.
				FadeUpdate(0.0f);
				image.sprite = sprite;
				BeginFadeIn();
			}
			else
			{
				BeginFadeOut();
			}
		}
	}

	void BeginFadeIn()
	{
		m_isFadingIn = true;
		m_isFadingOut = false;
		iTween.ValueTo(image.gameObject, iTween.Hash(
			"from", image.color.a, 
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
		iTween.ValueTo(image.gameObject, iTween.Hash(
			"from", image.color.a, 
			"to", 0.0f, 
			"time", ImageFadeOutTime,
			"onupdatetarget", gameObject,
			"onupdate", "FadeUpdate",
			"oncompletetarget", gameObject,
			"oncomplete", "FadeOutComplete"));
	}

	public void FadeUpdate(float newValue)
	{
		image.color = new Color(image.color.r, image.color.g, image.color.b, newValue);
	}

	public void FadeInComplete()
	{
		m_isFadingIn = false;
	}

	public void FadeOutComplete()
	{
		m_isFadingOut = false;
		// Takes whatever sprite is current at the end of the fade-out, so several changes during
		// it collapse into one.
		image.sprite = sprite;
		StartCoroutine(FadeInDelay());
	}

	IEnumerator FadeInDelay()
	{
		yield return new WaitForSeconds(ImageFadeInDelay);

		// Check to make sure another fade transition hasn't started or been cancelled
		if (image.sprite == sprite)
		{
			BeginFadeIn();
		}
	}
}
