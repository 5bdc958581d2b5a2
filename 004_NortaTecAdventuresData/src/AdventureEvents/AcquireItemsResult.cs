/*
 * Sorts items into acquired and not-acquired lists and keeps a running loot value for each side as
 * items are added. Nothing removes items, so both totals only grow.
 */
using System.Collections.Generic;
using NortaTec.Adventures.Data.AdventureModels;

namespace NortaTec.Adventures.Data.AdventureEvents
{
    public class AcquireItemsResult
    {
        public IEnumerable<AdventureObject> AcquiredItems => m_acquiredItems;
        public IEnumerable<AdventureObject> NotAcquiredItems => m_notAcquiredItems;

        public float AcquiredLootValue { get; private set; } 

        public float NotAcquiredLootValue { get; private set; }

        public void AddAcquiredItem(AdventureObject item)
        {
            m_acquiredItems.Add(item);
            // GPV is multiplied by QTY cut to an int, so GPV 2.5 with QTY 3.9 adds 2.5 * 3 = 7.5.
            AcquiredLootValue += item.GetAttributeValueOrZero("GPV") * (int)item.GetAttributeValueOrZero("QTY");
        }

        public void AddNotAcquiredItem(AdventureObject item)
        {
            m_notAcquiredItems.Add(item);
            NotAcquiredLootValue += item.GetAttributeValueOrZero("GPV") * (int)item.GetAttributeValueOrZero("QTY");
        }

        private readonly List<AdventureObject> m_acquiredItems = new List<AdventureObject>();
        private readonly List<AdventureObject> m_notAcquiredItems = new List<AdventureObject>();
    }
}
