/*
 * Signs the player in on PlayFab and keeps what it reads in the static PlayFabSessionData, which
 * other classes read. Each login runs one chain: a PlayFab login, then LoadSession stores the ids
 * and title data, then RefreshAccount reads the account and then the inventory, and only then the
 * caller's callback runs. A successful e-mail login, logout or auto login ends in CompleteLogin,
 * while AddUsernameAndPassword and UpdateAccountInfo only rerun RefreshAccount. Failed account or
 * inventory reads go through Failed, which logs and reports a failed result.
 */
using System;
using NortaTec.Adventures.Systems.User.Interfaces;
using NortaTec.Core.Extentions;
using NortaTec.Core.Services;
using NortaTec.Core.Threading;
using PlayFab;
using PlayFab.ClientModels;
using UnityEngine;

/// <summary>
/// Login manager on PlayFab. The auto login signs in with an id this device keeps in PlayerPrefs,
/// fills PlayFabSessionData (ids, title data, account, inventory and currencies), raises
/// PlayFabSignals.LoginComplete and ends in IUserSystem.UserLoggedIn(account, true). A failed step
/// is logged and the start goes on with what could be read.
/// </summary>
public class PlayfabLoginManager : ILoginManager
{
	public const string CustomIdKey = "PlayFabCustomId";

	public bool IsRegisteredUser
	{
		// True only when the last account read has a username; with no account read yet it is
		// false.
		get { return PlayFabSessionData.UserAccountInfo != null && !string.IsNullOrEmpty(PlayFabSessionData.UserAccountInfo.Username); }
	}

	public bool IsGooglePlayServicesAvailable
	{
		get { return false; }
	}

	public void Initialize()
	{
		PlayFabSessionData.Clear();
	}

	public void BeginAutoLoginProcess()
	{
		// The result passed to the first lambda is not checked, so a failed account read still
		// completes the auto login with whatever account info was stored.
		LoginWithDeviceId(r => CompleteLogin(true), error =>
		{
			PlayFabErrorHandler.HandlePlayFabError(error);
			// A failed login still ends the start, with a null account.
			Provider.Get<IUserSystem>().UserLoggedIn(null, true);
		});
	}

	public void Logout(Action<ActionAttemptResult> callback)
	{
		// The device then signs in as a new player of its own; the account stays reachable by
		// e-mail login.
		PlayFabClientAPI.ForgetAllCredentials();
		PlayFabSessionData.Clear();
		// With the stored id empty, LoginWithDeviceId creates and saves a fresh one.
		PlayerPrefs.SetString(CustomIdKey, string.Empty);
		LoginWithDeviceId(r =>
		{
			CompleteLogin(false);
			callback.TryExecute(ActionAttemptResult.SuccessResult());
		}, error => Failed(error, callback));
	}

	public void UpdateAccountInfo(Action<ActionAttemptResult> callback)
	{
		RefreshAccount(r =>
		{
			if (r.Success)
			{
				Provider.Get<IUserSystem>().UpdateLoggedInUserProfile(PlayFabSessionData.UserAccountInfo);
			}
			callback.TryExecute(r);
		});
	}

	public void LoginWithEmail(Action<ActionAttemptResult> callback, string email, string password)
	{
		var request = new LoginWithEmailAddressRequest { Email = email, Password = password };
		PlayFabClientAPI.LoginWithEmailAddress(request, result => LoadSession(result, r =>
		{
			CompleteLogin(false);
			callback.TryExecute(ActionAttemptResult.SuccessResult());
		}), error => Failed(error, callback));
	}

	public void AddUsernameAndPassword(Action<ActionAttemptResult> callback, string username, string password, string email)
	{
		var request = new AddUsernamePasswordRequest { Username = username, Password = password, Email = email };
		// The account is read again so the profile gets the new username, and the caller receives
		// the result of that read.
		PlayFabClientAPI.AddUsernamePassword(request, result => UpdateAccountInfo(callback), error => Failed(error, callback));
	}

	public void SendAccountRecoveryEmail(Action<ActionAttemptResult> callback, string email)
	{
		var request = new SendAccountRecoveryEmailRequest { Email = email };
		PlayFabClientAPI.SendAccountRecoveryEmail(request, result => callback.TryExecute(ActionAttemptResult.SuccessResult()), error => Failed(error, callback));
	}

	private void LoginWithDeviceId(Action<ActionAttemptResult> loaded, Action<PlayFabError> failed)
	{
		var customId = PlayerPrefs.GetString(CustomIdKey);
		if (string.IsNullOrEmpty(customId))
		{
			// Format "N" gives 32 hex digits without hyphens. Save writes it to disk at once, so a
			// restart signs in as the same player.
			customId = Guid.NewGuid().ToString("N");
			PlayerPrefs.SetString(CustomIdKey, customId);
			PlayerPrefs.Save();
		}

		// CreateAccount makes the first login with a new id create the player.
		var request = new LoginWithCustomIDRequest { CustomId = customId, CreateAccount = true };
		PlayFabClientAPI.LoginWithCustomID(request, result => LoadSession(result, loaded), failed);
	}

	/// <summary>
	/// Reads the title data and the account after a login. A failed read is logged and the session
	/// goes on without it.
	/// </summary>
	private void LoadSession(LoginResult login, Action<ActionAttemptResult> loaded)
	{
		PlayFabSessionData.PlayFabId = login.PlayFabId;
		PlayFabSessionData.SessionTicket = login.SessionTicket;

		PlayFabClientAPI.GetTitleData(new GetTitleDataRequest(), result =>
		{
			PlayFabSessionData.TitleData = result.Data;
			RefreshAccount(loaded);
		}, error =>
		{
			// Missing title data is not fatal: the account is still read.
			PlayFabErrorHandler.HandlePlayFabError(error);
			RefreshAccount(loaded);
		});
	}

	private void RefreshAccount(Action<ActionAttemptResult> callback)
	{
		PlayFabClientAPI.GetAccountInfo(new GetAccountInfoRequest(), account =>
		{
			PlayFabSessionData.UserAccountInfo = account.AccountInfo;
			PlayFabClientAPI.GetUserInventory(new GetUserInventoryRequest(), inventory =>
			{
				PlayFabSessionData.UserInventory = inventory.Inventory;
				PlayFabSessionData.UserCurrency = inventory.VirtualCurrency;
				// Raised before the callback, so listeners see the new inventory before the login
				// completes.
				PlayFabSignals.InventoryUpdated.Dispatch();
				callback.TryExecute(ActionAttemptResult.SuccessResult());
			}, error => Failed(error, callback));
		}, error => Failed(error, callback));
	}

	private void CompleteLogin(bool autoLogin)
	{
		// Raised only after the session data is filled, and before UserLoggedIn, which reads the
		// account info.
		PlayFabSignals.LoginComplete.Dispatch();
		Provider.Get<IUserSystem>().UserLoggedIn(PlayFabSessionData.UserAccountInfo, autoLogin);
	}

	private static void Failed(PlayFabError error, Action<ActionAttemptResult> callback)
	{
		PlayFabErrorHandler.HandlePlayFabError(error);
		callback.TryExecute(new ActionAttemptResult { Success = false, ErrorMessage = error.ErrorMessage });
	}
}
