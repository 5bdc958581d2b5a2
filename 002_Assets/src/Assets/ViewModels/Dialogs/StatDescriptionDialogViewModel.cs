/*
 * Shows one stat: Attribute repeats the title and AttributeValue holds the given value, next to an
 * OK button. It declares its own OkCommand, which hides the inherited one and closes with the same
 * label and action.
 */
using System;
using SimpleBind.EventBinding;

namespace Assets.ViewModels.Dialogs
{
    public class StatDescriptionDialogViewModel : OkDialogViewModel
    {
        private readonly Action m_okAction;

        public StatDescriptionDialogViewModel(string title, string text, string value, Action okAction) 
            : this(title, text, value, "OK", okAction)
        {
            Attribute = title;
            AttributeValue = value;
        }

        /// <summary>
        /// The base constructor already builds an OK command from the same label and action. The
        /// one created here is what bindings to this type see.
        /// </summary>
        public StatDescriptionDialogViewModel(string title, string text, string value, string okLabel, Action okAction) 
            : base(title, text, okLabel, okAction)
        {
            Attribute = title;
            AttributeValue = value;
            m_okAction = okAction;

            OkCommand = new Command(okLabel, () =>
            {
                CloseDialog(m_okAction);
            });
        }

        public Command OkCommand { get; private set; }
        public string Attribute { get; set; }
        public string AttributeValue { get; set; }
    }
}
