/*
 * Fades the alpha of TextField with iTween while keeping its color, and raises FadedIn or FadedOut
 * when a fade completes. Setting FadeDuration starts a fade: a positive value fades out over that
 * many seconds, a negative one fades in over its absolute value, and zero only logs.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class TextFader : MonoBehaviour
{

	public Text TextField;
	public bool Active	
	{
		get{ return isActive; }
		set
		{
			isActive = value;
			if(isActive)
			{
				// Fades in over the duration stored by the last FadeDuration set, which is zero
				// before any.
				StartFadeIn();
			}
		}
	}
	private float fadeDuration;
	public float FadeDuration	
	{
		get{ return fadeDuration; }
		set
		{
			fadeDuration = value;
			if (fadeDuration > 0)
			{
				StartFadeOut();
			}
			else if (fadeDuration < 0)
			{
				fadeDuration = -fadeDuration;
				StartFadeIn();
			} else
			{
				Debug.Log("No TextFadeDuration requested");
			}
		}
	}

	// Events
	public UnityEvent FadedIn = new UnityEvent();
	public UnityEvent FadedOut	= new UnityEvent();

	private bool isActive = true;

	private void StartFadeIn ()
	{
		// Empty text skips the fade, so FadedIn is not raised.
		if(string.IsNullOrEmpty(TextField.text))
		{
			return;
		}
		iTween.ValueTo( TextField.gameObject, iTween.Hash("from", TextField.color.a, "to", 1f, "time", fadeDuration, "onupdatetarget", gameObject, "onupdate", "FadeUpdate", "oncompletetarget", gameObject, "oncomplete", "FadeInComplete") );
	}
	
	void StartFadeOut ()
	{
		iTween.ValueTo( TextField.gameObject, iTween.Hash("from", TextField.color.a, "to", 0f, "time", fadeDuration, "onupdatetarget", gameObject, "onupdate", "FadeUpdate", "oncompletetarget", gameObject, "oncomplete", "FadeOutComplete") );
	}
	
	public void FadeUpdate(float newValue)
	{
		TextField.color = new Color(TextField.color.r, TextField.color.g, TextField.color.b, newValue);
	}
	
	public void FadeInComplete()
	{
		Debug.Log("TextFadeIn completed");
		FadedIn.Invoke();
	}
	
	public void FadeOutComplete()
	{
		Debug.Log("TextFadeOut completed");
		FadedOut.Invoke();
	}
}
