using NortaTec.Adventures.Signals;
using NortaTec.Adventures.Systems.AdventureRunner.Interfaces;
using SimpleBind.EventBinding;

namespace Assets.ViewModels.Menus
{
    /// <summary>
    /// The menu of a room screen. Party, inventory, clues and upgrade open over the room. Pause
    /// leaves the run in its log and returns to the lobby, from where it can be continued; exit
    /// leaves the adventure.
    /// </summary>
    public class AdventureRoomOptionsViewModel
    {
        readonly IAdventureContext m_adventureContext;

        public AdventureRoomOptionsViewModel(IAdventureContext adventureContext)
        {
            m_adventureContext = adventureContext;

            PartyCommand = new Command("Party", () => AdventureSignals.ViewPartyInformation.Dispatch(m_adventureContext));
            InventoryCommand = new Command("Inventory", () => AdventureSignals.ViewInventory.Dispatch(m_adventureContext));
            CluesCommand = new Command("Clues", () => AdventureSignals.ViewAchievement.Dispatch(m_adventureContext));
            UpgradeCommand = new Command("Upgrade", () => AdventureSignals.ViewUpgradeAttributes.Dispatch(m_adventureContext));
            PauseCommand = new Command("Pause", () => AdventureSignals.AdventurePaused.Dispatch(m_adventureContext));
            ExitCommand = new Command("Exit", () => NavigationSignals.ExitCurrentAdventure.Dispatch());
        }

        public Command PartyCommand { get; private set; }
        public Command InventoryCommand { get; private set; }
        public Command CluesCommand { get; private set; }
        public Command UpgradeCommand { get; private set; }
        public Command PauseCommand { get; private set; }
        public Command ExitCommand { get; private set; }
    }
}
