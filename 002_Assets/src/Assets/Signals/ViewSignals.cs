using Assets.ViewModels.Interfaces;
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Core.Signals;

namespace Assets.Signals
{
    /// <summary>
    /// Requests from view models to the views: dialogs, floating value text and ads.
    /// </summary>
    public static class ViewSignals
    {
        public static Signal<IDialogViewModel> ShowDialog = new Signal<IDialogViewModel>();

        /// <summary>
        /// The float is the opacity of the overlay that blocks the screen behind the dialog.
        /// </summary>
        public static Signal<IDialogViewModel, float> ShowDialogAdv = new Signal<IDialogViewModel, float>();

        public static Signal<AdventureObject> DiscardExtraItem = new Signal<AdventureObject>();

        /// <summary>
        /// Attribute or currency key, and the change to float above its value.
        /// </summary>
        public static Signal<string, float> FloatValueText = new Signal<string, float>();

        public static Signal ShowRewardedVideo = new Signal();
    }
}
