/*
 * Static signals for login, signup, logout and offline state, inventory and profile resets, user
 * attribute changes and character selection.
 */
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Core.Signals;
using System;

namespace NortaTec.Adventures.Data.AdventureSignals {

    public static class UserSignals {
        
        public static Signal<bool> UserLoggedIn = new Signal<bool> ();
        public static Signal <bool> UserSignup = new Signal<bool> ();
        public static Signal UserLoggedOut = new Signal ();
        public static Signal UserOffline = new Signal();
        public static Signal UserInventoryUpdated = new Signal ();
        public static Signal ProfileReset = new Signal();
        public static Signal<bool> AllCharactersReset = new Signal<bool>();

        /// <summary>
        /// The payload is the user profile, the changed attribute and a float amount, without the
        /// bool that the character version carries.
        /// </summary>
        public static Signal<UserProfile, AdventureAttribute, float> AttributeUpdated = new Signal<UserProfile, AdventureAttribute, float>();

        /// <summary>
        /// Carries the Guid of the newly selected character.
        /// </summary>
        public static Signal<Guid> SelectedCharacterChanged = new Signal<Guid>();
    }
}
