/*
 * Base for dialogs. It stores title and text, and its CloseDialog raises the Close event first and
 * then runs the action chosen by the subclass's command.
 */
using System;
using NortaTec.Core.Extentions;
using Assets.ViewModels.Interfaces;

namespace Assets.ViewModels.Dialogs
{
    public abstract class DialogViewModel : IDialogViewModel
    {
        protected DialogViewModel(string title, string text)
        {
            Title = title;
            Text = text;
        }

        public string Title { get; protected set; }
        public string Text { get; protected set; }

        public event EventHandler Close;

        protected virtual void CloseDialog(Action action)
        {
            OnClose();
            action.TryExecute();
        }

        private void OnClose()
        {
            // The delegate is copied first so that a handler unsubscribing between the null check
            // and the call cannot cause a null invocation. Listeners receive this dialog as sender
            // and null event arguments.
            var close = Close;
            if (close != null)
            {
                close(this, null);
            }
        }
    }
}
