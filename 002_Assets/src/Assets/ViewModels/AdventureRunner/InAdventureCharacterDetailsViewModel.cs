/*
 * Adapts the character details screen for use inside an adventure. Initialize stores the adventure
 * context and initializes the character from it. It also builds a header whose back command hides
 * the party information, and reports the screen to navigation. The other public methods dispatch
 * adventure signals that carry the stored context, so Initialize must run first.
 */
using System;
using System.Collections.Generic;
using Assets.ViewModels.Interfaces;
using NortaTec.Adventures.Signals;
using NortaTec.Adventures.Systems.AdventureRunner.Interfaces;
using NortaTec.Core.Services;
using Assets.ViewModels.Common;
using SimpleBind.EventBinding;

namespace Assets.ViewModels.AdventureRunner
{
    public class InAdventureCharacterDetailsViewModel : CharacterDetailsViewModel
    {
        private INavigationContainer m_parent { get; set; }
        private IAdventureContext m_context;

        public void Initialize(IAdventureContext context)
        {
            m_context = context;
            InitializeCharacter(m_context.Character);
            Header = new CommonHeaderViewModel
            {
                Title = context.Character.Name + " Information",
                BackCommand = new Command("Return to Adventure", GoBack)
            };

            // Each navigation report is a one-entry dictionary keyed by the screen name, with the
            // current UTC time as its value.
            var dict = new Dictionary<string, object> { { "InAdventureCharacterDetail", DateTime.UtcNow } };
            NavigationSignals.ScreenNavigation.Dispatch(dict);

        }

        public void ShowInventory()
        {
            AdventureSignals.ViewInventory.Dispatch(m_context);

            var dict = new Dictionary<string, object> { { "InAdventureCharacterInventory", DateTime.UtcNow } };
            NavigationSignals.ScreenNavigation.Dispatch(dict);

        }

        public void ShowUpgradeAttributes()
        {
            AdventureSignals.ViewUpgradeAttributes.Dispatch(m_context);

            var dict = new Dictionary<string, object> { { "InAdventureCharacterUpgradeAttribute", DateTime.UtcNow } };
            NavigationSignals.ScreenNavigation.Dispatch(dict); 
        }

        private void GoBack()
        {
            AdventureSignals.HidePartyInformation.Dispatch(m_context);
        }

        public void ViewAchievements()
        {
            // Hides the party information before asking to view achievements.
            AdventureSignals.HidePartyInformation.Dispatch(m_context);
            AdventureSignals.ViewAchievement.Dispatch(m_context);
        }
    }
}
