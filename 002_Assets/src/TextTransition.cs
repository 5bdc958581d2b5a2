/*
 * Cross-fades a Text to a new string. Update notices when the text field differs from what is
 * shown, fades the shown text out, swaps in the new string, fires OnFadeOut, and fades back in
 * after FadeInDelay. iTween drives the alpha through FadeUpdate, which, with FadeChildren set,
 * also sets the alpha of every descendant's CanvasRenderer. The first change after Start skips the
 * fade-out and applies at once.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using UnityEngine.Events;

public class TextTransition : MonoBehaviour 
{
	[System.Serializable]
	public class TextFadedOutEvent : UnityEvent {}
	
	public string text;
	public Text textObject;

	public float FadeInTime = 0.5f;
	public float FadeOutTime = 0.5f;

	public float FadeInDelay = 0.0f;
	public float FadeOutDelay = 0.0f;

	public bool FadeChildren = false;

	bool m_isFadingOut = false;
	bool m_isFadingIn = false;
	bool m_firstRun = false;

	[SerializeField]
	private TextFadedOutEvent m_OnFadeOut = new TextFadedOutEvent();

	public TextFadedOutEvent OnFadeOut
	{
		get { return m_OnFadeOut; }
		set { m_OnFadeOut = value; }
	}
	
	void Start()
	{
		m_firstRun = true;
		if (FadeChildren)
		{
			// Children start fully transparent and fade in with the text; each descendant must
			// have a CanvasRenderer.
			RecurseChildren(gameObject, 0.0f);
		}
	}

	void Update() 
	{
		// If there's something to fade to and there is no current fade update, begin the fade out of the text
		if (!m_isFadingOut && HasTextChanged())
		{
			// If this is the first run through the script, just update the color of the text and trigger any chained event
			if (m_firstRun)
			{
				m_firstRun = false;
				// Applies the first text at zero alpha and runs the fade-out completion directly,
				// so OnFadeOut fires and the fade-in starts.
				FadeUpdate(0.0f);
				FadeOutComplete();
			}
			else
			{
				BeginFadeOut();
			}
		}
	}

	bool HasTextChanged()
	{
		if (textObject.text == text) { return false; }
		// Null and empty count as the same, so clearing an already empty text starts no fade.
		if (string.IsNullOrEmpty(text) && string.IsNullOrEmpty(textObject.text)) { return false; }
		return true;
	}

	void BeginFadeIn() 
	{
		m_isFadingIn = true;
		m_isFadingOut = false;
		iTween.ValueTo(textObject.gameObject, iTween.Hash(
			"from", textObject.color.a, 
			"to", 1.0f, 
			"time", FadeInTime,
			"onupdatetarget", gameObject,
			"onupdate", "FadeUpdate",
			"oncompletetarget", gameObject,
			"oncomplete", "FadeInComplete"));
	}

	void BeginFadeOut() 
	{
		m_isFadingIn = false;
		m_isFadingOut = true;
		iTween.ValueTo(textObject.gameObject, iTween.Hash(
			"from", textObject.color.a, 
			"to", 0.0f, 
			"time", FadeOutTime,
			"onupdatetarget", gameObject,
			"onupdate", "FadeUpdate",
			"oncompletetarget", gameObject,
			"oncomplete", "FadeOutComplete"));
	}

	public void FadeUpdate(float newValue) 
	{
		textObject.color = new Color(textObject.color.r, textObject.color.g, textObject.color.b, newValue);
		if (FadeChildren)
		{
			RecurseChildren(textObject.gameObject, newValue);
		}
	}

	void RecurseChildren(GameObject parent, float newValue)
	{
		foreach (Transform child in parent.transform)
		{
			child.GetComponent<CanvasRenderer>().SetAlpha(newValue);
			RecurseChildren(child.gameObject, newValue);
		}
	}

	public void FadeInComplete()
	{
		m_isFadingIn = false;
	}	

	public void FadeOutComplete()
	{
		m_isFadingOut = false;
		textObject.text = text;
		OnFadeOut.Invoke();
		StartCoroutine(TextFadeInDelay());
	}

	IEnumerator TextFadeInDelay()
	{
		yield return new WaitForSeconds(FadeInDelay);

		// Check to make sure another fade transition hasn't started or been cancelled
		if (textObject.text == text)
		{
			BeginFadeIn();
		}
	}
}
