/*
 * Builds a header and one retelling text for one character's run through one adventure. The
 * constructor stores the adventure and the character, sets the header title and back command, then
 * calls BuildRetelling. BuildRetelling asks the bard retelling system for the adventure's bards
 * and the log system for the character's log. It has one randomly picked bard retell the log, or
 * falls back to a fixed message when there are no bards or no recorded log.
 */
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Data.AdventureLogs.Interfaces;
using NortaTec.Adventures.Signals;
using NortaTec.Adventures.Systems.BardsRetelling.Interfaces;
using NortaTec.Core.Services;
using SimpleBind.EventBinding;
using System;
using System.Linq;

namespace Assets.ViewModels.BardsRetelling
{
    public class BardsRetellingViewModel
    {
        Character m_character;
        Adventure m_adventure;

        public BardsRetellingViewModel(Adventure adventure, Character character)
        {
            m_adventure = adventure;
            m_character = character;

            // The back command returns to the heroes top-level view.
            Header = new Common.CommonHeaderViewModel
            {
                Title = "Tales of the Hero " + m_character.Name + " through the journey of " + adventure.Name,
                BackCommand = new Command("BACK", () => NavigationSignals.SetTopLevelView.Dispatch(View_Navigation.HEROES))
            };

            BuildRetelling();
            
        }

        public Common.CommonHeaderViewModel Header { get; private set; }
        public string Retelling { get; set; }

        private void BuildRetelling()
        {
            var retellingSystem = Services.Provider.Get<IBardRetellingSystem>();
            
            var adventureBards = retellingSystem.GetBardsForAdventure(m_adventure);

            var adventureLogSystem = Services.Provider.Get<IAdventureLogSystem>();

            var adventureLog = adventureLogSystem.GetAdventureLog(m_adventure, m_character, false);

            // The bard check comes first, so the empty-tavern message shows even when a log
            // exists.
            if (adventureBards.Any())
            {
                // A null log and a log whose Entries is null both count as not yet recorded.
                if( adventureLog != null && adventureLog.Entries != null)
                {
                    // Next's upper bound is exclusive, so with 3 bards the index is 0, 1 or 2.
                    Retelling = retellingSystem.Retell(adventureBards[new System.Random().Next(0, adventureBards.Count)], adventureLog);
                }
                else
                {
                    Retelling = "The story for this hero has yet to be recorded";
                }
            }
            else
            {
                Retelling = "The tavern is empty...there are no Bards to re-tell the heroic tales!";
            }
        }
    }
}
