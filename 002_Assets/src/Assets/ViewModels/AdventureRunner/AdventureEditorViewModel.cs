using NortaTec.Adventures.Systems.AdventureRunner.Interfaces;

namespace Assets.ViewModels.AdventureRunner
{
    /// <summary>
    /// The editor panel beside a running adventure, shown while the Editor setting is on.
    /// </summary>
    public class AdventureEditorViewModel
    {
        public AdventureEditorViewModel(IAdventureContext adventureContext)
        {
            AdventureContext = adventureContext;
        }

        public IAdventureContext AdventureContext { get; private set; }
    }
}
