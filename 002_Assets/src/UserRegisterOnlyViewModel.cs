/*
 * Runs a registration dialog. Register passes Username, Password and Email to
 * ILoginManager.AddUsernameAndPassword. On success the caller's callback gets a success result,
 * UserSignup carries the success flag, and Close is raised. On failure the error message goes into
 * Error and the dialog stays open. Back gives the callback a failure result and dispatches
 * UserSignup with the Success flag of a failure result before closing.
 */
using Assets.ViewModels.Interfaces;
using NortaTec.Adventures.Data.AdventureSignals;
using NortaTec.Adventures.Signals;
using NortaTec.Core.Extentions;
using NortaTec.Core.Services;
using NortaTec.Core.Threading;
using System;

public class UserRegisterOnlyViewModel : IDialogViewModel
{
	private Action<ActionAttemptResult> m_closeCallback;

	public event EventHandler Close;

	public String Title { get; private set; }
	
	public String Text { get; private set; }

	public UserRegisterOnlyViewModel(Action<ActionAttemptResult> callback)
	{
		Title = "Register With NortaTec";
		m_closeCallback = callback;
	}

	public String Username { get; set; }

	public String Password { get; set; }

	public String Email { get; set; }

	public String Error { get; set; }

	public void Register()
	{
		Provider.Get<ILoginManager>().AddUsernameAndPassword(RegisterCallback, Username, Password, Email);
	}

	public void Back()
	{
		m_closeCallback.TryExecute(ActionAttemptResult.FailResult());
		// Listeners of UserSignup hear about a cancelled signup as well as a completed one.
		UserSignals.UserSignup.Dispatch(ActionAttemptResult.FailResult().Success);
		OnClose();
	}

	private void RegisterCallback(ActionAttemptResult result)
	{
		if (result.Success)
		{
			m_closeCallback.TryExecute(ActionAttemptResult.SuccessResult());
			// Order on success: caller callback, then the signup signal, then Close.
			UserSignals.UserSignup.Dispatch(ActionAttemptResult.SuccessResult().Success);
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
