using Assets.Scripts;
using Assets.ViewModels;
using NortaTec.Core.Services;
using SimpleBind.DataBinding;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The scene's start. Adds the task manager first (it registers itself as ITaskManager, which the
/// managers below fetch when they wake) and registers the heartbeat data that nothing else
/// registers, lets the scene's managers start beside it, then creates the application view model
/// and keeps it as the view root. The scene objects the dialog manager and the login hook are
/// wired to are plain objects here: dialogs are shown as children of "Dialogs", each holding its
/// view model in a BindingContext; the saving roll's "ResultText" holds its disabled ScaleAnim.
/// </summary>
public class ApplicationStart : MonoBehaviour
{
	public ApplicationViewModel ApplicationViewModel { get; private set; }

	private void Awake()
	{
		gameObject.AddComponent<UnityTaskManager>();
		Provider.Register<IHeartBeatData>(new HeartBeatData());

		gameObject.AddComponent<LoggingHooks>();
		gameObject.AddComponent<SoundManager>();

		var dialogManager = gameObject.AddComponent<DialogManager>();
		dialogManager.ParentTransform = new GameObject("Dialogs").transform;
		dialogManager.BlockOverlay = Template<Image>("BlockOverlay");
		dialogManager.DialogContent = Template<BindingContext>("DialogContent");

		gameObject.AddComponent<GameAnalyticsManager>();
		new GameObject("ResultText").AddComponent<ScaleAnim>().enabled = false;

		// The hook reads its views when it wakes, so its object wakes once they are set.
		var startView = new GameObject("StartView");
		startView.SetActive(false);
		var loginHook = startView.AddComponent<LoginManagerHook>();
		loginHook.startView = startView;
		loginHook.mainContent = new GameObject("MainContent");
		loginHook.hamburgerMenu = new GameObject("HamburgerMenu");
		loginHook.StartViewFader = NewFader("StartViewFader");
		loginHook.StartViewLogoFader = NewFader("StartViewLogoFader");
		startView.SetActive(true);
	}

	private void Start()
	{
		ApplicationViewModel = new ApplicationViewModel();
	}

	private static GameObject Template<T>(string name) where T : Component
	{
		var template = new GameObject(name);
		template.AddComponent<T>();
		template.SetActive(false);
		return template;
	}

	private static Fader NewFader(string name)
	{
		var fader = new GameObject(name).AddComponent<Fader>();
		fader.fadeImg = fader.gameObject.AddComponent<Image>();
		return fader;
	}
}
