/*
 * Declares shared signals for switching top-level views and for starting, continuing, leaving or
 * scoring adventures. Starting and continuing each come in three forms: by Adventure and
 * Character, a shared variant with the same payload, and a ByIpAndId form taking two strings plus
 * the Character. ScreenNavigation passes a string-keyed dictionary of parameters.
 * AdventureScoreScreen passes a string-to-float dictionary alongside the context.
 */
using System.Collections.Generic;
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Systems.AdventureRunner.Interfaces;
using NortaTec.Core.Signals;

namespace NortaTec.Adventures.Signals
{
    public static class NavigationSignals
    {
        /// <summary>
        /// SetTopLevelView selects a view by integer, while SetTopLevelViewModel takes an untyped
        /// object.
        /// </summary>
        public static Signal<int> SetTopLevelView = new Signal<int>();

        public static Signal<object> SetTopLevelViewModel = new Signal<object>();
        
        public static Signal ChooseExistingCharacter = new Signal();

        public static Signal<Adventure, Character> StartNewAdventureAttempt = new Signal<Adventure, Character>();

        public static Signal<Adventure, Character> StartNewSharedAdventureAttempt = new Signal<Adventure, Character>();

        public static Signal<string, string, Character> StartNewAdventureAttemptByIpAndId = new Signal<string, string, Character>();

        public static Signal<Adventure, Character> ContinueLastAdventureAttempt = new Signal<Adventure, Character>();

        public static Signal<Adventure, Character> ContinueLastSharedAdventureAttempt =
            new Signal<Adventure, Character>();

        public static Signal<string, string, Character> ContinueLastAdventureAttemptByIpAndId = new Signal<string, string, Character>();

        /// <summary>
        /// This has no payload and is a different field from
        /// AdventureSignals.AbandonPausedAdventure, which takes two strings.
        /// </summary>
        public static Signal AbandonPausedAdventure = new Signal();

        public static Signal ExitCurrentAdventure = new Signal();


        public static Signal<string> GotoRoom = new Signal<string>();
        public static Signal<Dictionary<string, float>, IAdventureContext> AdventureScoreScreen = new Signal<Dictionary<string, float>, IAdventureContext>();


        public static Signal<string> NavigatedToAdventureDetails = new Signal<string>();

        public static Signal<Dictionary<string, object>> ScreenNavigation =
            new Signal<Dictionary<string, object>>();
    }
}
