/*
 * Entry point for bard retellings: it loads an adventure's bard scripts from its bards folder
 * through the persistence system and narrates an adventure log with a chosen script.
 */
using NortaTec.Adventures.Data.AdventureLogs.Interfaces;
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Data.AdventureModels.Interfaces;
using NortaTec.Adventures.Data.DataPersistance.Interfaces;
using NortaTec.Adventures.Data.Services;
using NortaTec.Adventures.Systems.BardsRetelling.Interfaces;
using NortaTec.Core.Services;
using System.Collections.Generic;

namespace NortaTec.Adventures.Systems.BardsRetelling
{
    public class BardsSystem : IBardRetellingSystem
    {
        private IDataPersistanceSystem m_dataPersistanceSystem;

        /// <summary>
        /// Must be called before GetBardsForAdventure, which uses the stored persistence system.
        /// </summary>
        public void Initialize(IDataPersistanceSystem dataPersistanceSystem)
        {
            m_dataPersistanceSystem = dataPersistanceSystem;
        }

        public IList<BardScript> GetBardsForAdventure(Adventure adventure)
        {
            return m_dataPersistanceSystem.LoadBardScriptsInPath(adventure.BardsFolderPath);
        }

        public string Retell(BardScript bard, IAdventureLog adventureLog)
        {
            // A new context per call keeps the log position and accumulated text from carrying
            // over between retellings.
            var retellingContext = new BardsRetellingContext()
            {
                Bard = bard,
                AdventureLog = adventureLog
            };

            return retellingContext.Retell();
        }
    }
}
