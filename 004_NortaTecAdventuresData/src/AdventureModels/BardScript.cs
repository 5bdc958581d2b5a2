/*
 * Holds one Bard together with its BardRoom objects, keyed by string.
 */
using System.Collections.Generic;

namespace NortaTec.Adventures.Data.AdventureModels
{
    public class BardScript
    {
        public Bard Bard { get; set; }

        public Dictionary<string, BardRoom> BardRooms { get; set; }
    }
}
