/*
 * Reads an adventure log by running its text as a MoonSharp Lua script in which every entry name
 * is a global function. Each call the script makes reads its table argument through LuaReader into
 * the matching C# type and appends it to the entry list in call order. adventureLogHeader sets the
 * header instead, and monster builds an initialized Monster without adding it to the list. If
 * loading or running fails, a copy of the file is kept beside it and null is returned; otherwise
 * the header and entries go into a new AdventureLog.
 */
using System;
using System.Collections.Generic;
using System.IO;
using NortaTec.Adventures.Data.AdventureLogs.LogEntries;
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Data.AdventureModels.Interfaces;
using NortaTec.Adventures.Data.DataPersistance.Interfaces;
using NortaTec.Adventures.Data.LuaFramework;
using MoonSharp.Interpreter;
using NortaTec.Adventures.Data;
using NortaTec.Adventures.Data.AdventureEvents;

namespace NortaTec.Adventures.Data.AdventureLogs
{
	public class LuaAdventureLogLoader
	{
		#region Private Fields

		/// <summary>
		/// Set by whichever adventureLogHeader call ran last, and null if the script never called
		/// it, which AdventureLogSystem.GetAdventureLog treats as a broken log.
		/// </summary>
		private AdventureLogHeader m_header;
		/// <summary>
		/// The returned log holds this list instance itself, which is why a load assigns a new list
		/// rather than clearing the old one.
		/// </summary>
		private List<IAdventureLogEntry> m_logEntries = new List<IAdventureLogEntry>();
	    private IDataLoader m_dataLoader;

        #endregion

        #region Public Constructor

        public LuaAdventureLogLoader(IDataLoader dataLoader)
	    {
	        m_dataLoader = dataLoader;
	    }

	    #endregion

        #region Public Methods

        /// <summary>
        /// Each call starts a new entry list and header and builds a fresh script, so a log returned
        /// earlier by the same instance is left as it was.
        /// </summary>
        public AdventureLog LoadAdventureLog(string filename)
        {
            var adventureLog = new AdventureLog
                                   {
                                       LogFilePath = filename
                                   };
            m_logEntries = new List<IAdventureLogEntry>();
            m_header = null;

            // A new Script per load keeps globals and state left by an earlier file out of this
            // one.
            Script script = new Script();

            // Monster is registered as userdata so the monster global can hand Monster objects to
            // the Lua code.
            UserData.RegisterType<Monster>();

            // Any name the file calls that is not defined here is nil in Lua, so the call raises
            // an error and the whole load fails. These names must therefore stay in step with
            // those registered in AdventureLogSystem.Initialize.
            script.Globals["adventureLogHeader"] = new Action<DynValue>(DefineHeader);
            script.Globals["monster"] = new Func<DynValue, Monster>(CreateMonster);
	        this.RegisterLogEntry<CharacterLogEntry>(script, "character");
	        this.RegisterLogEntry<EnterRoomLogEntry>(script, "enterRoom");
	        this.RegisterLogEntry<LeaveRoomLogEntry>(script, "leaveRoom");
	        this.RegisterLogEntry<Data.AdventureEvents.GotoRoomEventResult>(script, "gotoRoom");
	        this.RegisterLogEntry<CharacterAttributeUpdatedLogEntry>(script, "characterAttributeUpdate");
	        this.RegisterLogEntry<CharacterTagUpdatedLogEntry>(script, "characterTagUpdate");
	        this.RegisterLogEntry<CharacterDroppedItemLogEntry>(script, "droppedItem");
	        this.RegisterLogEntry<CharacterEquippedItemsUpdatedLogEntry>(script, "equippedItemsUpdated");
	        this.RegisterLogEntry<ModifyAttributeResult> (script, "modifyAttribute");
	        this.RegisterLogEntry<CompleteAdventureResult> (script, "completeAdventure");
	        this.RegisterLogEntry<CompleteEventGroupEventResult> (script, "completeEventGroup");
	        this.RegisterLogEntry<SavingRollResult> (script, "savingRoll");
	        this.RegisterLogEntry<DeadCheckEventResult> (script, "deadCheck");
	        this.RegisterLogEntry<AchievementEventResult> (script, "achievement");
	        this.RegisterLogEntry<AquireItemEventResult> (script, "aquireItem");
	        this.RegisterLogEntry<UnAcquireItemsResult> (script, "unaquireItem");
	        this.RegisterLogEntry<CharacterAquiredItemsLogEntry>(script, "aquireItems");
	        this.RegisterLogEntry<CombatEventResult> (script, "combat");
	        this.RegisterLogEntry<WanderingMonsterEventResult> (script, "wanderingMonster");
	        this.RegisterLogEntry<ChoiceEventResult> (script, "choice");
	        this.RegisterLogEntry<DiceRollResult> (script, "diceRoll");
	        this.RegisterLogEntry<DisplayGroupEventResult> (script, "displayGroup");
	        this.RegisterLogEntry<GenerateItemsEventResult> (script, "generateItem");
	        this.RegisterLogEntry<QueryEventResult> (script, "query");
	        // Both names map to QueryAchievementEventResult here; the writer uses "achievementResult".
	        this.RegisterLogEntry<QueryAchievementEventResult> (script, "queryAchievement");
	        this.RegisterLogEntry<QueryItemEventResult> (script, "queryItem");
	        this.RegisterLogEntry<RandomChoiceEventResult> (script, "randomChoice");
	        this.RegisterLogEntry<SetTagEventResult> (script, "setTag");
	        this.RegisterLogEntry<SetTagFromLookupEventResult> (script, "setTagFromLookup");
	        this.RegisterLogEntry<ExecuteEventGroupResult> (script, "executeEventGroup");
	        this.RegisterLogEntry<CashOutItemsEventResult>(script, "cashOutItems");
	        this.RegisterLogEntry<DivideGoldEventResult>(script, "divideGold");
	        this.RegisterLogEntry<QueryCoinValueEventResult>(script, "queryCoinValue");
	        this.RegisterLogEntry<QueryAchievementEventResult> (script, "achievementResult");

            // Reading and running share one try, so a missing file and a Lua error both end in the
            // same copy-and-return-null path.
            try
            {
                string scriptString = m_dataLoader.LoadFileAsString(filename);
                script.DoString(scriptString);
            }
            catch (Exception ex)
            {
                // For an Exception copy the log to the exception folder for revisit
                try
                {
                    var directory = Path.GetDirectoryName(filename);
                    var fileNameNoExt = Path.GetFileNameWithoutExtension(filename);
                    // The tick count gives repeated failures distinct names, so c1_a7.lua becomes
                    // Error_c1_a7_<ticks>.lua in the same folder. A copy made under AdventureLogs
                    // therefore shows up in GetAdventureLogListing.
                    var exceptionFile = string.Format("Error_{0}_{1}.lua", fileNameNoExt, DateTime.Now.Ticks);
                    var combined = Path.Combine(directory, exceptionFile);

                    File.Copy(filename, combined);
                }
                catch (Exception e)
                {
                    // A failed copy, for example when the file could not be read at all, is
                    // printed and ignored so the original error is still reported.
                    Console.WriteLine(e.ToString());
                }


                Console.WriteLine(ex.ToString());
                // Entries read before the error are dropped together with the log.
                return null;
            }

            // The header may still be null here if the script ran but never called
            // adventureLogHeader.
            adventureLog.Header = m_header;
            adventureLog.Entries = m_logEntries;
            return adventureLog;
        }

        #endregion

		#region Private Methods

		private void DefineHeader(DynValue luaTable)
		{
			m_header = LuaReader.Read<AdventureLogHeader>(luaTable);
		}

        /// <summary>
        /// Registers T as userdata and binds globalName to a reader for T. The delegate is bound to
        /// this instance, so entries land in this loader's current list.
        /// </summary>
        private void RegisterLogEntry<T>(Script lua, string globalName)
            where T : IAdventureLogEntry
        {
            UserData.RegisterType<T>();
            lua.Globals[globalName] = new Func<DynValue, T>(CreateLogEntryReader<T>);
        }

        /// <summary>
        /// Hands the entry back to the script as well as storing it.
        /// </summary>
        private T CreateLogEntryReader<T>(DynValue luaTable)
            where T : IAdventureLogEntry
        {
            var entry = LuaReader.Read<T>(luaTable);
            m_logEntries.Add(entry);
            return entry;
        }

        /// <summary>
        /// Unlike log entries, a monster is not added to the entry list, and Initialize runs before
        /// it is handed back to the script.
        /// </summary>
        private Monster CreateMonster(DynValue luaTable)
        {
            var monster = LuaReader.Read<Monster>(luaTable);
            monster.Initialize();
            return monster;
        }

        #endregion
    }
}
