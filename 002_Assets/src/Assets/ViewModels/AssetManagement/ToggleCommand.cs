using SimpleBind.EventBinding;

namespace Assets.ViewModels.AssetManagement
{
    /// <summary>
    /// A command that flips between on and off. Its group, if any, hears of each real change.
    /// </summary>
    public class ToggleCommand : Command
    {
        private bool m_isOn;

        public ToggleCommand(string name)
            : base(name, null)
        {
        }

        public ToggleCommandGroup ToggleCommandGroup { get; set; }

        public bool IsOn
        {
            get { return m_isOn; }
            set
            {
                // Only a real change is reported; the group sets IsOn back on its commands, so
                // reporting every set would loop.
                if (m_isOn != value)
                {
                    m_isOn = value;

                    if (ToggleCommandGroup != null)
                    {
                        if (m_isOn)
                        {
                            ToggleCommandGroup.ToggledOn(this);
                        }
                        else
                        {
                            ToggleCommandGroup.ToggledOff(this);
                        }
                    }
                }
            }
        }

        public override void Execute()
        {
            if (CanExecute())
            {
                IsOn = !IsOn;
            }
        }
    }
}
