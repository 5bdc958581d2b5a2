/*
 * Runs the intro once the application reports it is initialized. Main content is shifted one
 * screen width left and both start-view faders fade. The first fade to finish hides the start
 * panels and lets Update slide the content back to its first anchors, which then enables the
 * hamburger menu view model. Two flags make the slide run once, and destroying this component
 * dispatches application shutdown.
 */
using NortaTec.Core.Services;
using UnityEngine;
using UnityEngine.UI;
using NortaTec.Core.Signals;

public class LoginManagerHook : MonoBehaviour
{
	public Fader StartViewFader;
	public Fader StartViewLogoFader;
	public GameObject hamburgerMenu;
	public GameObject mainContent;
	public GameObject startView;

	private RectTransform mainRect;
	private RectTransform startViewRect;

	/// <summary>
	/// Set once the slide snaps to the goal; from then on Update does nothing.
	/// </summary>
	private bool reachedWantedZone;
	private bool readyToMoveToWantedZone;

	/// <summary>
	/// Replaced in MoveToStartZone by the content's first anchors, which become the slide target.
	/// </summary>
	private Vector2 anchorGoalMin = Vector2.zero;
	private Vector2 anchorGoalMax = Vector2.one;
	public float slideSpeed = 1f;

	void Awake()
	{
		// Cached here because the initialization handler and Update both need it.
		mainRect = mainContent.transform as RectTransform;
		startViewRect = startView.transform as RectTransform;
	}

	void Start()
	{
		ApplicationSignals.ApplicationInitialized.AddListener(ApplicationInitializedHandler);
	}

	void Update()
	{
		if (readyToMoveToWantedZone && !reachedWantedZone)
		{
			// The threshold is a squared distance, so the slide stops within about 0.003 anchor
			// units.
			if ((mainRect.anchorMin - anchorGoalMin).sqrMagnitude > 0.00001f || (mainRect.anchorMax - anchorGoalMax).sqrMagnitude > 0.00001f)
			{
				// A fraction of the gap is closed each frame: at 60 fps and slideSpeed 1, about
				// 1.7%, so it eases out and needs the snap below.
				mainRect.anchorMin = Vector2.Lerp(mainRect.anchorMin, anchorGoalMin, Time.deltaTime * slideSpeed);
				mainRect.anchorMax = Vector2.Lerp(mainRect.anchorMax, anchorGoalMax, Time.deltaTime * slideSpeed);
			}
			else
			{
				var hamburgerMenuViewModel = Provider.Get<HamburgerMenuViewModel>();
				hamburgerMenuViewModel.isEnabled = true;
				mainRect.anchorMin = anchorGoalMin;
				mainRect.anchorMax = anchorGoalMax;
				reachedWantedZone = true;
			}
		}
	}

	private void MoveToStartZone()
	{
		anchorGoalMin = mainRect.anchorMin;
		anchorGoalMax = mainRect.anchorMax;
		// Anchors (0,0)-(1,1) become (-1,0)-(0,1), fully left of the parent.
		mainRect.anchorMin = new Vector2(mainRect.anchorMin.x - 1f, mainRect.anchorMin.y);
		mainRect.anchorMax = new Vector2(mainRect.anchorMax.x - 1f, mainRect.anchorMax.y);
	}

	private void ApplicationInitializedHandler()
	{
		// Both faders share one handler; it removes both listeners, so only the first completion
		// acts.
		StartViewFader.OnFadeComplete.AddListener(FadeInComplete);
		StartViewLogoFader.OnFadeComplete.AddListener(FadeInComplete);

		MoveToStartZone();

		StartViewFader.BeginFade();
		StartViewLogoFader.BeginFade();

		hamburgerMenu.SetActive(true);
	}

	private void UserLoggedOutHandler()
	{
		if (StartViewFader != null && StartViewLogoFader != null)
		{
			//Fade panels back out
			StartViewFader.gameObject.SetActive(true);
			StartViewLogoFader.gameObject.SetActive(true);
			StartViewFader.ReverseFade();
			StartViewLogoFader.ReverseFade();
		}
	}

	private void UserLoggedInHandler(bool autoLogin)
	{
		// Start panels are faded away here only for automatic logins.
		if (autoLogin && StartViewFader != null && StartViewLogoFader != null)
		{
			// Hide start panels
			StartViewFader.OnFadeComplete.AddListener(FadeInComplete);
			StartViewLogoFader.OnFadeComplete.AddListener(FadeInComplete);
			StartViewFader.BeginFade();
			StartViewLogoFader.BeginFade();
		}
	}

	private void FadeInComplete()
	{
		// Unsubscribe from our fade complete events
		StartViewFader.OnFadeComplete.RemoveListener(FadeInComplete);
		StartViewLogoFader.OnFadeComplete.RemoveListener(FadeInComplete);
		StartViewFader.gameObject.SetActive(false);
		StartViewLogoFader.gameObject.SetActive(false);
		readyToMoveToWantedZone = true;
	}

	public void OnDestroy()
	{
		ApplicationSignals.ApplicationShutdown.Dispatch();
	}
}
