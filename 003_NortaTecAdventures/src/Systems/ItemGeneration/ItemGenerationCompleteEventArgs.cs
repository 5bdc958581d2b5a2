/*
 * Carries the list of adventure objects from a finished item generation as event data; the
 * constructor keeps the given list reference.
 */
using System.Collections.Generic;
using System;
using NortaTec.Adventures.Data.AdventureModels;

namespace NortaTec.Adventures.Systems.ItemGeneration
{
    public class ItemGenerationCompleteEventArgs:EventArgs
    {
        public List<AdventureObject> Items { get; set; }

        public ItemGenerationCompleteEventArgs(List<AdventureObject> items)
        {   
            Items = items;
        }
    }
}
