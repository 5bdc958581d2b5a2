/*
 * Static signals, shared across the whole process, for character state changes and the character
 * lifecycle. Each field's type parameters give the payload its listeners receive, which usually
 * starts with the affected Character.
 */
using System.Collections.Generic;
using NortaTec.Adventures.Data.AdventureEvents;
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Core.Signals;


namespace NortaTec.Adventures.Data.AdventureSignals
{
    public static class CharacterSignals
    {
        /// <summary>
        /// The payload is the character, the changed attribute, a float amount and a bool flag.
        /// </summary>
        public static Signal<Character, AdventureAttribute, float, bool> AttributeUpdated = new Signal<Character, AdventureAttribute, float, bool>();
        public static Signal<Character, string, string> TagUpdated = new Signal<Character, string, string>();
        public static Signal<Character, ICollection<AdventureObject>> ItemsAquired = new Signal<Character, ICollection<AdventureObject>>();
        public static Signal<Character, AdventureObject> ItemDropped = new Signal<Character, AdventureObject>();
        public static Signal<Character, AdventureObject> EquippedItemsUpdated = new Signal<Character, AdventureObject>();
        public static Signal<Character> ReInitialized = new Signal<Character> ();


        public static Signal<Character> CharacterDied = new Signal<Character>();
        /// <summary>
        /// Along with the character and the acquisition result, listeners receive a callback that
        /// takes an AcquireItemsResult.
        /// </summary>
        public static Signal<Character, AcquireItemsResult, System.Action<AcquireItemsResult>> ItemsDoNotFit = new Signal<Character, AcquireItemsResult, System.Action<AcquireItemsResult>>();
        /// <summary>
        /// The payload is a plain object, so listeners must cast it themselves.
        /// </summary>
        public static Signal<object> CompleteFullInventoryManagement = new Signal<object>();
        public static Signal<Character> AdventurePointsSpent = new Signal<Character>();
        public static Signal AllCharactersLoaded = new Signal();
        public static Signal<Character> CharacterCreated = new Signal<Character>();
        public static Signal<Character> CharacterDeleted = new Signal<Character>();
    }
}
