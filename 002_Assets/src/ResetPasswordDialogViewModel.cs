using System;
using Assets.ViewModels.Interfaces;
using NortaTec.Core.Extentions;
using NortaTec.Core.Services;
using NortaTec.Core.Threading;

/// <summary>
/// Asks for the e-mail address of the account whose password is to be reset and sends the account
/// recovery request for it. The callback, if any, receives success when the request is sent, and
/// failure when the user backs out.
/// </summary>
public class ResetPasswordDialogViewModel : IDialogViewModel
{
	private Action<ActionAttemptResult> m_closeCallback;

	public event EventHandler Close;

	public String Title { get; private set; }

	public String Text { get; private set; }

	public ResetPasswordDialogViewModel(Action<ActionAttemptResult> callback)
	{
		Title = "Reset Password";
		m_closeCallback = callback;
	}

	public String Email { get; set; }

	public String Error { get; set; }

	public void ResetPassword()
	{
		Provider.Get<ILoginManager>().SendAccountRecoveryEmail(ResetPasswordCallback, Email);
	}

	public void Back()
	{
		m_closeCallback.TryExecute(ActionAttemptResult.FailResult());
		OnClose();
	}

	private void ResetPasswordCallback(ActionAttemptResult result)
	{
		if (result.Success)
		{
			Error = null;
			Text = "An e-mail to reset your password was sent to " + Email + ".";
			m_closeCallback.TryExecute(ActionAttemptResult.SuccessResult());
			OnClose();
		}
		else
		{
			// On failure the dialog stays open and shows the error message.
			Error = result.ErrorMessage;
		}
	}

	private void OnClose()
	{
		if (Close != null)
		{
			Close(this, EventArgs.Empty);
		}
	}
}
