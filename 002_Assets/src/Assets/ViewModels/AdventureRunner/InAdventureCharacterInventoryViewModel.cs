/*
 * Inventory screen view model for the character in a running adventure. Initialize must be called
 * first: it stores the context used by the back and return commands, fills name, kindred, type and
 * level, builds a header whose back command hides the inventory, and dispatches a navigation
 * request keyed InAdventureCharacterInventory with the current UTC time as its value.
 */
using System;
using System.Collections.Generic;
using Assets.ViewModels.Common;
using NortaTec.Adventures.Signals;
using NortaTec.Adventures.Systems.AdventureRunner.Interfaces;

namespace Assets.ViewModels.AdventureRunner
{
    public class InAdventureCharacterInventoryViewModel : CharacterInventoryViewModel
    {
        private IAdventureContext m_context;

        #region Properties

        public string Name { get; private set; }
        public string Kindred { get; private set; }
        public string Type { get; private set; }
        public string Level { get; private set; }

        #endregion

        #region Public Methods

        public void Initialize(IAdventureContext context)
        {
            m_context = context;
            InitializeCharacter(m_context.Character);

            Name = context.Character.Name;
            Kindred = context.Character.Race.Name;
            Type = context.Character.Type.Name;
            Level = context.Character.GetAttributeValueOrZero("LVL").ToString();
            
            Header = new CommonHeaderViewModel
            {
                Title = Character.Name + " Information",
                BackCommand = new SimpleBind.EventBinding.Command("Return to Character Details", GoBack)
            };

            Dictionary<string, object> parameters = new Dictionary<string, object> { { "InAdventureCharacterInventory", DateTime.UtcNow } };
            NavigationSignals.ScreenNavigation.Dispatch(parameters);
        }

        /// <summary>
        /// Hides both the inventory and the party information, while GoBack hides only the
        /// inventory.
        /// </summary>
        public void GotoAdventure()
        {
            AdventureSignals.HideInventory.Dispatch(m_context);
            AdventureSignals.HidePartyInformation.Dispatch(m_context);
        }
        #endregion

        #region Private Methods
        private void GoBack()
        {
            AdventureSignals.HideInventory.Dispatch(m_context);
        }
        #endregion
    }
}
