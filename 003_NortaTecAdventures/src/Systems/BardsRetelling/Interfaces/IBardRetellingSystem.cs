using System.Collections.Generic;
using NortaTec.Adventures.Data.AdventureLogs.Interfaces;
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Data.DataPersistance.Interfaces;

namespace NortaTec.Adventures.Systems.BardsRetelling.Interfaces
{
    /// <summary>
    /// Finds an adventure's bards and retells a finished adventure's log through one of them.
    /// </summary>
    public interface IBardRetellingSystem
    {
        void Initialize(IDataPersistanceSystem dataPersistanceSystem);
        IList<BardScript> GetBardsForAdventure(Adventure adventure);
        string Retell(BardScript bard, IAdventureLog adventureLog);
    }
}
