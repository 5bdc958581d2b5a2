/*
 * Animates the alpha of an Image, or of a RawImage when no Image is assigned, with iTween:
 * BeginFade goes to transparent and ReverseFade to opaque, each starting from the current alpha.
 * iTween calls FadeUpdate and FadeComplete by name. On completion, the object is destroyed if
 * destroyOnComplete is set, and then OnFadeComplete is raised.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class Fader : MonoBehaviour
{
	public Image fadeImg;

	public RawImage fadeRawImg;

	public bool destroyOnComplete;

	public float fadeDuration = 0.5f;

	public UnityEvent OnFadeComplete = new UnityEvent();

	public void BeginFade()
	{
		// The Image takes precedence, and fadeRawImg is read only when fadeImg is unassigned or
		// destroyed.
		iTween.ValueTo(((!fadeImg) ? fadeRawImg.gameObject : (fadeImg.gameObject)), iTween.Hash("from", ((!fadeImg) ? fadeRawImg.color.a : fadeImg.color.a), "to", 0f, "time", fadeDuration, "onupdatetarget", base.gameObject, "onupdate", "FadeUpdate", "oncompletetarget", base.gameObject, "oncomplete", "FadeComplete"));
	}

	public void ReverseFade()
	{
		iTween.ValueTo(((!fadeImg) ? fadeRawImg.gameObject : (fadeImg.gameObject)), iTween.Hash("from", ((!fadeImg) ? fadeRawImg.color.a : fadeImg.color.a), "to", 1f, "time", fadeDuration, "onupdatetarget", base.gameObject, "onupdate", "FadeUpdate", "oncompletetarget", base.gameObject, "oncomplete", "FadeComplete"));
	}

	public void FadeUpdate(float newValue)
	{
		if ((bool)fadeImg)
		{
			fadeImg.color = new Color(fadeImg.color.r, fadeImg.color.g, fadeImg.color.b, newValue);
		}
		else
		{
			fadeRawImg.color = new Color(fadeRawImg.color.r, fadeRawImg.color.g, fadeRawImg.color.b, newValue);
		}
	}

	public void FadeComplete()
	{
		if (destroyOnComplete)
		{
			UnityEngine.Object.Destroy(base.gameObject);
		}
		OnFadeComplete.Invoke();
	}
}
