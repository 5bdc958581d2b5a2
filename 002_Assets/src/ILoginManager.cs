using System;
using NortaTec.Core.Threading;

/// <summary>
/// Signs the player in. An auto login ends in IUserSystem.UserLoggedIn(..., true); the other
/// calls report through their callback.
/// </summary>
public interface ILoginManager
{
	void Initialize();

	void BeginAutoLoginProcess();

	bool IsRegisteredUser { get; }

	bool IsGooglePlayServicesAvailable { get; }

	void Logout(Action<ActionAttemptResult> callback);

	void UpdateAccountInfo(Action<ActionAttemptResult> callback);

	void LoginWithEmail(Action<ActionAttemptResult> callback, string email, string password);

	void AddUsernameAndPassword(Action<ActionAttemptResult> callback, string username, string password, string email);

	void SendAccountRecoveryEmail(Action<ActionAttemptResult> callback, string email);
}
