/*
 * A dialog with two commands, each of which closes the dialog through CloseDialog and then runs
 * its own action, so one press runs only one of the two actions. Labels default to Yes and No.
 */
using System;
using NortaTec.Core.Extentions;
using Assets.ViewModels.Interfaces;
using SimpleBind.EventBinding;

namespace Assets.ViewModels.Dialogs
{
    public class YesNoDialogViewModel : DialogViewModel
    {
        private readonly Action m_yesAction;
        private readonly Action m_noAction;

        public YesNoDialogViewModel(string title, string text, Action yesAction, Action noAction) : 
            this(title, text, "Yes", "No", yesAction, noAction)
        {
        }

        public YesNoDialogViewModel(string title, string text, string yesLabel, string noLabel, Action yesAction, Action noAction) : 
            base(title, text)
        {
            m_yesAction = yesAction;
            m_noAction = noAction;

            YesCommand = new Command(yesLabel, () =>
            {
                CloseDialog(m_yesAction);
            });

            // Raises the same Close event as the yes command; only the action that follows is
            // different.
            NoCommand = new Command(noLabel, () =>
            {
                CloseDialog(m_noAction);
            });
        }

        public Command YesCommand { get; private set; }
        public Command NoCommand { get; private set; }
    }
}
