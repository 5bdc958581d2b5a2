/*
 * Fades a CanvasRenderer and every renderer beneath it between transparent and opaque with iTween:
 * it fades in whenever the object is enabled and out when it is disabled. Wipeout fades out and
 * then destroys this object together with the dialog, overlay and sibling objects that
 * DialogManager assigns.
 */
using UnityEngine;
using UnityEngine.Events;

public class CanvasFader : MonoBehaviour
{
	public CanvasRenderer fadeTarget;

	public bool destroyOnComplete;

	public float fadeDuration = 0.5f;

	public GameObject DialogContentToDestroy;

	public GameObject BlockOverlayToDestroy;

	public GameObject SiblingContentToDestroy;

	public UnityEvent OnFadeComplete = new UnityEvent();

	private void Start()
	{
		// Defaults to this object only when nothing was assigned in the inspector or before
		// activation.
		if (DialogContentToDestroy == null)
		{
			DialogContentToDestroy = base.gameObject;
		}
	}

	private void OnEnable()
	{
		// Alpha is forced to 0 first, so each enable starts fading in from fully transparent.
		FadeUpdate(0f);
		BeginFadeIn();
	}

	private void OnDisable()
	{
		BeginFadeOut();
	}

	public void Wipeout()
	{
		destroyOnComplete = true;
		BeginFadeOut();
	}

	public void BeginFadeIn()
	{
		// Starting from the current alpha lets a fade reverse partway through without a jump.
		iTween.ValueTo(fadeTarget.gameObject, iTween.Hash("from", fadeTarget.GetAlpha(), "to", 1f, "time", fadeDuration, "onupdatetarget", base.gameObject, "onupdate", "FadeUpdate", "oncompletetarget", base.gameObject, "oncomplete", "FadeComplete"));
	}

	public void BeginFadeOut()
	{
		iTween.ValueTo(fadeTarget.gameObject, iTween.Hash("from", fadeTarget.GetAlpha(), "to", 0f, "time", fadeDuration, "onupdatetarget", base.gameObject, "onupdate", "FadeUpdate", "oncompletetarget", base.gameObject, "oncomplete", "FadeComplete"));
	}

	/// <summary>
	/// iTween calls this and FadeComplete by name through the onupdate and oncomplete strings, so
	/// renaming either one stops the fade from working.
	/// </summary>
	public void FadeUpdate(float newValue)
	{
		fadeTarget.SetAlpha(newValue);
		foreach (CanvasRenderer canvasRenderer in fadeTarget.GetComponentsInChildren<CanvasRenderer>())
		{
			canvasRenderer.SetAlpha(newValue);
		}
	}

	public void FadeComplete()
	{
		if (destroyOnComplete)
		{
			UnityEngine.Object.Destroy(base.gameObject);
			UnityEngine.Object.Destroy(DialogContentToDestroy);
			UnityEngine.Object.Destroy(BlockOverlayToDestroy);
			if (SiblingContentToDestroy != null)
			{
				UnityEngine.Object.Destroy(SiblingContentToDestroy);
			}
		}
		OnFadeComplete.Invoke();
	}
}
