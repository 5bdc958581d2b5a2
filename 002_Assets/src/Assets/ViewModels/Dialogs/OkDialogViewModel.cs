/*
 * A dialog with a single command that closes it and then runs the supplied action. The
 * three-argument constructor labels the button OK.
 */
using System;
using SimpleBind.EventBinding;

namespace Assets.ViewModels.Dialogs
{
    public class OkDialogViewModel : DialogViewModel
    {
        private readonly Action m_okAction;

        public OkDialogViewModel(string title, string text, Action okAction) 
            : this(title, text, "OK", okAction)
        {
        }

        public OkDialogViewModel(string title, string text, string okLabel, Action okAction) 
            : base(title, text)
        {
            m_okAction = okAction;

            // The label becomes the command's display text; the action runs only after Close has
            // been raised.
            OkCommand = new Command(okLabel, () =>
            {
                CloseDialog(m_okAction);
            });
        }

        public Command OkCommand { get; private set; }
    }
}
