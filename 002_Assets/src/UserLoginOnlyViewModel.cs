/*
 * Runs a login dialog. Login sends Email and Password to ILoginManager.LoginWithEmail; on success
 * the caller's callback gets a success result and the dialog raises Close, while on failure the
 * error message goes into Error and the dialog stays open. Back reports failure and then closes.
 * ForgotPassword closes the dialog without calling the callback and opens a password reset dialog.
 */
using Assets.ViewModels.Interfaces;
using NortaTec.Core.Extentions;
using NortaTec.Core.Services;
using NortaTec.Core.Threading;
using System;

public class UserLoginOnlyViewModel : IDialogViewModel
{
	private Action<ActionAttemptResult> m_closeCallback;

	public event EventHandler Close;

	public String Title { get; private set; }

	public String Text { get; private set; }

	public UserLoginOnlyViewModel(Action<ActionAttemptResult> callback)
	{
		Title = "Login With NortaTec";
		m_closeCallback = callback;
	}

	public String Username { get; set; }

	public String Password { get; set; }

	public String Email { get; set; }

	public String Error { get; set; }

	public void Login()
	{
		Provider.Get<ILoginManager>().LoginWithEmail(RegisterCallback, Email, Password);
	}

	public void ForgotPassword()
	{ 
		// The callback is not invoked here, so the caller gets neither a success nor a failure
		// result.
		OnClose();
		Assets.Signals.ViewSignals.ShowDialog.Dispatch(new ResetPasswordDialogViewModel(null));
	}

	public void Back()
	{
		// The callback is told of failure before Close is raised.
		m_closeCallback.TryExecute(ActionAttemptResult.FailResult());
		OnClose();
	}

	private void RegisterCallback(ActionAttemptResult result)
	{
		if (result.Success)
		{
			m_closeCallback.TryExecute(ActionAttemptResult.SuccessResult());
			OnClose();
		}
		else
		{
			Error = result.ErrorMessage;
		}
	}

	private void OnClose()
	{
		// Close is raised only when something has subscribed to it.
		if (Close != null)
		{
			Close(this, EventArgs.Empty);
		}
	}
}
