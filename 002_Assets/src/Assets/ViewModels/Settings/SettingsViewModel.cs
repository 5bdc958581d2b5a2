/*
 * Backs the settings screen by loading user settings from a Lua file in Unity's persistent data
 * path and making that instance available through Provider. The settings are saved when the back
 * command runs or sound is toggled. Each save, and each change the settings object reports through
 * ChangedAction, dispatches SettingChanged. Account fields such as login state, names, ids,
 * connect-button texts and advanced mode are copied from the login manager and the current user
 * profile by UpdateDisplayFields, which runs again after a successful login or registration and
 * after a logout. Online state starts from the store manager and then follows heartbeat signals.
 */
using Assets.Signals;
using Assets.ViewModels.Common;
using Assets.ViewModels.Dialogs;
using Assets.ViewModels.Interfaces;
using NortaTec.Adventures;
using NortaTec.Adventures.Data;
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Data.AdventureSignals;
using NortaTec.Adventures.Data.DataPersistance;
using NortaTec.Adventures.Data.DataPersistance.Interfaces;
using NortaTec.Adventures.Settings;
using NortaTec.Adventures.Signals;
using NortaTec.Adventures.Systems.Achievements;
using NortaTec.Adventures.Systems.Location.Interfaces;
using NortaTec.Adventures.Systems.Sound.Interfaces;
using NortaTec.Adventures.Systems.User.Interfaces;
using NortaTec.Core.Extentions;
using NortaTec.Core.Logging;
using NortaTec.Core.Services;
using NortaTec.Core.Signals;
using NortaTec.Core.Validation;
using SimpleBind.EventBinding;
using System;
using System.IO;
using System.Linq;
using UnityEngine;

namespace Assets.ViewModels.Settings
{
	public class SettingsViewModel
	{
		public const string SettingsFileName = "Settings.lua";

		/// <summary>
		/// The loader is built with the name "settings", the same name SaveSettings writes under.
		/// </summary>
		private readonly LuaLoadItem<UserSettings> m_settingsLoader = new LuaLoadItem<UserSettings>("settings", Provider.Get<IDataLoader>());

		private readonly string m_fullSettingsPath;

		private ILoginManager m_loginManager;

		private IUserSystem m_userSystem;

		public SettingsViewModel(string backLabel, Action backAction)
		{
			Header = new CommonHeaderViewModel
			{
				Title = "Settings",
				BackCommand = new Command(backLabel, delegate
				{
					// Saving runs before the caller's back action, so the file is written before
					// the screen is left.
					ExecuteBack();
					backAction.TryExecute();
				})
			};

			// The file sits in Unity's persistent data path, so it is kept between sessions.
			m_fullSettingsPath = Path.Combine(Application.persistentDataPath, "Settings.lua");
			// Settings is null until this runs, and Initialize, the handler assignment and the
			// mute check below all dereference it.
			LoadSettings();

			Settings.Initialize();
			// Reported changes are only broadcast here; they are written to disk on back or on a
			// sound toggle.
			Settings.ChangedAction = ChangedHandler;

			IsOnline = Provider.Get<Assets.Scripts.Interfaces.IStoreManager>().IsStoreOnline;
			IsAdvancedMode = false;
			// Muted when background music volume is below 0.1: volume 0 gives true, volume 100
			// gives false.
			IsMuted = (!(Settings.BackgroundMusic.Volume < .1f)) ? false : true;
			Provider.Register(Settings);
			// Keeps IsOnline current after construction. The store's state is only the starting
			// value. Held weakly, so a settings screen that is left can be released.
			HeartbeatSignals.HeartbeatOnlineUpdated.AddWeakListener(HeartbeatOnlineUpdatedHandler);
			// Both services must be fetched before UpdateDisplayFields, which reads from each of
			// them.
			m_loginManager = Provider.Get<ILoginManager>();
			m_userSystem = Provider.Get<IUserSystem>();
			UpdateDisplayFields();
			Provider.Get<HamburgerMenuViewModel>().isVisible = true;
		}
		
		public CommonHeaderViewModel Header
		{
			get;
			private set;
		}
		
		public UserSettings Settings
		{
			get;
			private set;
		}
		
		public Boolean IsMuted
		{
			get;
			private set;
		}
		
		public Boolean IsOnline { get; private set; }

		public Boolean IsAdvancedMode { get; private set; }

		private void HeartbeatOnlineUpdatedHandler(Boolean isOnline)
		{
			IsOnline = isOnline;
		}

		public void AdvancedSettings()
		{
			// The back action dispatches this same instance again, so returning from advanced
			// settings keeps the current state instead of building a new screen.
			NavigationSignals.SetTopLevelViewModel.Dispatch(new AdvancedSettingsViewModel(() =>
			{
				NavigationSignals.SetTopLevelViewModel.Dispatch(this);
			}));
		}

		public void ClickOffline()
		{
			ViewSignals.ShowDialog.Dispatch(new OkDialogViewModel("Currently Offline", "You appear to be offline, in order to successfully complete this activity, you must be online.", ()=>{ }));
		}

		private void ChangedHandler()
		{
			SettingsSignals.SettingChanged.Dispatch(Settings);
		}

		private void ExecuteBack()
		{
			SaveSettings();
		}
		
		private void LoadSettings()
		{
			// When Load returns null, a default UserSettings is used, so Settings is never null
			// after this.
			Settings = m_settingsLoader.Load(m_fullSettingsPath) ?? new UserSettings();
		}

		private void SaveSettings()
		{
			// Writes with a Lua mapping under the loader's "settings" name, then tells listeners
			// the settings changed.
			m_settingsLoader.Save("settings", Settings, m_fullSettingsPath, new LuaObjectToStringMapping());
			SettingsSignals.SettingChanged.Dispatch(Settings);
		}

		public Boolean IsRegisteredUser { get; private set; }

		public String LoginButtonText { get; private set; }

		public Boolean IsGoogleAllowed { get; private set; }

		public String GoogleButtonText { get; private set; }

		public Boolean IsFacebookAllowed { get; private set; }

		public String FacebookButtonText { get; private set; }

		public String DisplayName { get; private set; }

		public String Username { get; private set; }

		public String AccountId { get; private set; }

		public String EmailAddress { get; private set; }

		public void ConnectWithGoogle()
		{
			ViewSignals.ShowDialog.Dispatch(new OkDialogViewModel("Coming Soon", "Google integration coming soon!", null));
		}

		public void ConnectWithFacebook()
		{
			ViewSignals.ShowDialog.Dispatch(new OkDialogViewModel("Coming Soon", "Facebook integration coming soon!", null));
		}

		private void UpdateLoginText()
		{
			LoginButtonText = m_loginManager.IsRegisteredUser ? "Logout" : "Login to Account";
		}

		private void UpdateGoogleConnectText()
		{
			GoogleButtonText = m_userSystem.CurrentUserProfile.IsGoogleConnected ? "Disconnect from Google" : "Connect with Google";
		}

		private void UpdateFacebookConnectText()
		{
			FacebookButtonText = m_userSystem.CurrentUserProfile.IsFacebookConnected ? "Disconnect from Facebook" : "Connect with Facebook";
		}

		public void Register()
		{
			ViewSignals.ShowDialog.Dispatch(new UserRegisterOnlyViewModel(r =>
			{
				if (r.Success)
				{
					UpdateDisplayFields();
				}
			}));
		}

		public void ShowTermsOfService()
		{
			Application.OpenURL("https://www.game-studio.example/terms-of-service");
		}

		public void ShowPrivacyPolicy()
		{
			Application.OpenURL("https://www.game-studio.example/privacy");
		}

		public void ShowCredits()
		{
			Application.OpenURL("https://www.game-studio.example/cthulhu-chronicles-credits");
		}

		public void LoginToggle()
		{
			// A registered user gets the logout confirmation; anyone else gets the login dialog.
			if (m_loginManager.IsRegisteredUser)
			{
				Logout();
			}
			else
			{
				Login();
			}
		}

		public void Login()
		{
			ViewSignals.ShowDialog.Dispatch(new UserLoginOnlyViewModel(r =>
			{
				if (r.Success)
				{
					UpdateDisplayFields();
				}
			}));
		}

		private void UpdateDisplayFields()
		{
			IsRegisteredUser = m_loginManager.IsRegisteredUser;
			IsGoogleAllowed = m_loginManager.IsGooglePlayServicesAvailable;
			// Facebook is always offered; Google only when the login manager reports Play Services
			// available.
			IsFacebookAllowed = true;
			DisplayName = m_userSystem.CurrentUserProfile.DisplayName;
			Username = m_userSystem.CurrentUserProfile.Name;
			AccountId = m_userSystem.CurrentUserProfile.AccountId;
			EmailAddress = m_userSystem.CurrentUserProfile.EmailAddress;
			// Advanced mode follows the profile's admin flag and replaces the false set in the
			// constructor.
			IsAdvancedMode = m_userSystem.CurrentUserProfile.IsAdmin;
			UpdateLoginText();
			UpdateGoogleConnectText();
			UpdateFacebookConnectText();
		}

		public void Logout()
		{
			// Logout only starts after the user confirms, and the display fields refresh whatever
			// result the logout callback gets.
			ViewSignals.ShowDialog.Dispatch(new YesNoDialogViewModel("Logout?", "Are you sure you want to logout from your NortaTec Account?", "Logout", "Cancel", 
				()=> {
				m_loginManager.Logout((r) =>
				{
					UpdateDisplayFields();
				});
			}, null));
		}

		public void SoundToggle()
		{
			// Unmuting turns music on at volume 100, which is above the 0.1 mute threshold; muting
			// turns it off at volume 0. IsMuted only tracks background music.
			if (IsMuted)
			{
				Settings.BackgroundMusic.IsOn = true;
				Settings.BackgroundMusic.Volume = 100;
				SoundSignals.PlaySoundEffect.Dispatch("Clue_Earned");
				IsMuted = false;
			}
			else
			{
				Settings.BackgroundMusic.IsOn = false;
				Settings.BackgroundMusic.Volume = 0;
				IsMuted = true;
			}
			// The change is saved at once rather than waiting for the back command.
			SaveSettings();
		}
	}
}
