/*
 * Event data naming the object, the attribute key and the amount of an attribute change.
 */
using System;

namespace NortaTec.Adventures.Data.AdventureModels
{
    public class AttributeModifiedEventArgs : EventArgs
    {
        public AdventureObject Target;
        public string Key;
        public float Amount;
    }
}
