/*
 * Declares shared static Signal fields grouped as adventure life-cycle, in-adventure view and
 * library notifications. Most of them carry the IAdventureContext of the running adventure.
 * AbandonPausedAdventure instead carries two strings, and HideAchievement and AdventureImported
 * carry no payload. The fields are public and not readonly, so any code can dispatch, listen or
 * replace them.
 */
using NortaTec.Adventures.Systems.AdventureRunner.Interfaces;
using NortaTec.Core.Signals;

namespace NortaTec.Adventures.Signals
{
    public static class AdventureSignals
    {
        #region Adventure LifeCycle Signals
        
        public static Signal<IAdventureContext> AdventureStarted = new Signal<IAdventureContext>();
        public static Signal<IAdventureContext> AdventurePaused = new Signal<IAdventureContext>();
        public static Signal<IAdventureContext> AdventureResumed = new Signal<IAdventureContext>();
        public static Signal<IAdventureContext> AdventureAbandoned = new Signal<IAdventureContext>();
        /// <summary>
        /// This one is identified by two strings rather than a context. NavigationSignals has a
        /// separate payload-less field with the same name.
        /// </summary>
        public static Signal<string, string> AbandonPausedAdventure = new Signal<string, string>();
        public static Signal<IAdventureContext> AdventureComplete = new Signal<IAdventureContext>();
        
        #endregion
        
        #region Adventure Event Signals
        
        public static Signal<IAdventureContext> CurrentRoomChanged = new Signal<IAdventureContext>();
        public static Signal<IAdventureContext> CurrentEventChanged = new Signal<IAdventureContext>();
        public static Signal<IAdventureContext> RequestUserInteraction = new Signal<IAdventureContext>();
        public static Signal<IAdventureContext> UserInteractionComplete = new Signal<IAdventureContext>();

        public static Signal<IAdventureContext> ViewPartyInformation = new Signal<IAdventureContext>();
        public static Signal<IAdventureContext> HidePartyInformation = new Signal<IAdventureContext>();
        
        
        public static Signal<IAdventureContext> ViewInventory = new Signal<IAdventureContext>();
        public static Signal<IAdventureContext> HideInventory = new Signal<IAdventureContext>();
        
        public static Signal<IAdventureContext> ViewAchievement = new Signal<IAdventureContext>();
        /// <summary>
        /// This takes no payload, unlike its View counterpart and the other Hide signals.
        /// </summary>
        public static Signal HideAchievement = new Signal();
        
        public static Signal<IAdventureContext> ViewUpgradeAttributes = new Signal<IAdventureContext>();
        public static Signal<IAdventureContext> HideUpgradeAttributes = new Signal<IAdventureContext>();
        
        #endregion

        #region Adventure Library

        /// <summary>
        /// This is raised without any argument, so listeners must reload whatever they need.
        /// </summary>
        public static Signal AdventureImported = new Signal();

        #endregion
    }
}
