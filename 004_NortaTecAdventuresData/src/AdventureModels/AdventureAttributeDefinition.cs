/*
 * Describes one kind of attribute: its display text, key, value type and whether it can be
 * selected. AdventureObject looks these up by key when it initializes or adds attributes.
 */
using NortaTec.Adventures.Data.AdventureEnums;
using NortaTec.Adventures.Data.AdventureModels.Interfaces;
using System;

namespace NortaTec.Adventures.Data.AdventureModels
{
    public class AdventureAttributeDefinition: IDisplayDetails, IAdventureAttributeDefinition
    {
        /// <summary>
        /// This is a static field that is neither const nor readonly, so any code can reassign it.
        /// </summary>
        public static string UnknownKey = "Unknown";
        
        public string Name { get; set; }
        public string Description { get; set; }
        public string FullDescription { get; set; }
        public string Key { get; set; }
        public AdventureAttributeValueType ValueType { get; set; }
        public bool IsSelectable { get; set; }
    }
}
