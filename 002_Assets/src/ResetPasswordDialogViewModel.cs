using System;
using Assets.ViewModels.Interfaces;
using NortaTec.Core.Threading;

/// <summary>
/// Asks for the e-mail address of the account whose password is to be reset. The callback, if
/// any, receives failure when the user backs out.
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

	public void Back()
	{
		if (m_closeCallback != null)
		{
			m_closeCallback(ActionAttemptResult.FailResult());
		}
		var close = Close;
		if (close != null)
		{
			close(this, EventArgs.Empty);
		}
	}
}
