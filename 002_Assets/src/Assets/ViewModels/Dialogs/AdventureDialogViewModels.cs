/*
 * Dialog view models: a yes/no variant for the adventure frame that only forwards its arguments to
 * YesNoDialogViewModel, and a progress dialog that turns a 0–1 fraction into percent text and
 * closes itself on Complete.
 */
using System;

namespace Assets.ViewModels.Dialogs
{
    public class AdventureFrameYesNoDialogViewModel : YesNoDialogViewModel
    {
        public AdventureFrameYesNoDialogViewModel(string title, string text, Action yesAction, Action noAction) : base(title, text, yesAction, noAction)
        {
        }

        public AdventureFrameYesNoDialogViewModel(string title, string text, string yesLabel, string noLabel, Action yesAction, Action noAction) : base(title, text,  yesLabel, noLabel, yesAction, noAction)
        {
        }
    }

    public class ProgressDialogViewModel : DialogViewModel
    {
        public ProgressDialogViewModel(string title, float progress) : base(title, string.Empty)
        {
            UpdateProgress(progress);
        }
        
        public int Progress { get; private set; }

        public void UpdateProgress(float progress)
        {
            // The fraction becomes a whole percent with Math.Round, which rounds halves to even:
            // 0.456 gives 46, 0.125 gives 12.
            Progress = (int)Math.Round(progress * 100);
            Text = string.Format("In Progress...{0}%", Progress);
        }

        public void Complete()
        {
            CloseDialog(null);
        }

        public void UpdateTitle(string title)
        {
            Title = title;
        }

    }
}
