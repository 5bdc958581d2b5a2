/*
 * Runs a Lua bard script and builds a BardScript from the calls the script makes. LoadBardScript
 * resets the shared fields, binds C# handlers to Lua globals, and then executes the text that the
 * data loader returns. The bard and room handlers store what they read, and the event handlers
 * return their objects to Lua. Criteria handlers return nothing; they queue criteria in shared
 * lists, and the next query-style event that is read takes them over, so criteria must run before
 * the event they belong to. A failure of the load as a whole is written to the console and gives
 * null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NortaTec.Adventures.Data.AdventureEvents;
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Data.DataPersistance.Interfaces;
using NortaTec.Adventures.Data.LuaFramework;
using MoonSharp.Interpreter;

namespace NortaTec.Adventures.Data.DataPersistance
{
    public class LuaBardScriptLoader
    {
        /// <summary>
        /// Set by the last bard call; it stays null if the script never calls bard, and then
        /// LoadBardScript returns null.
        /// </summary>
        private Bard m_bard;
        private readonly IDataLoader m_dataLoader;
        /// <summary>
        /// Holds only rooms that were read and initialized without error; a room whose read or
        /// Initialize throws is left out.
        /// </summary>
        private readonly List<BardRoom> m_rooms = new List<BardRoom>();
        /// <summary>
        /// Criteria queued by the criteria handlers since the last query-style event was read;
        /// CreateEventReader drains it.
        /// </summary>
        private readonly List<IQueryCriteria> m_temporaryCriteria = new List<IQueryCriteria>();
        private readonly List<IQueryAchievementCriteria> m_temporaryAchievementCriteria = new List<IQueryAchievementCriteria>();

        public LuaBardScriptLoader(IDataLoader dataLoader)
        {
            m_dataLoader = dataLoader;
        }

        public BardScript LoadBardScript(string filename)
        {
            // The fields are reused across calls, so they are reset before each load; otherwise
            // rooms or pending criteria from an earlier script would leak into this one.
            m_bard = null;
            m_rooms.Clear();
            m_temporaryCriteria.Clear();
            m_temporaryAchievementCriteria.Clear();

            BardScript bardScript = null;

            Script lua = new Script();
            lua.Globals["bard"] = new Action<DynValue>(DefineBard);
            lua.Globals["bardRoom"] = new Action<DynValue>(DefineBardRoom);

            RegisterAdventureEvents(lua);

            try
            {
                string luaString = m_dataLoader.LoadFileAsString(filename);
                // Handlers run synchronously while the script executes, so the fields are filled
                // by the time DoString returns.
                lua.DoString(luaString);

                // Two rooms with the same Id make ToDictionary throw ArgumentException, which the
                // catch below turns into a null result.
                if (m_bard != null)
                {
                    // transfer script from data structure to more readily usable data structures
                    bardScript = new BardScript
                    {
                        Bard = m_bard,
                        BardRooms = m_rooms.ToDictionary(t => t.Id, t => t)
                    };
                }
            }
            catch (Exception exception)
            {
                Console.WriteLine(exception.ToString());
            }

            return bardScript;
        }

        private void RegisterAdventureEvents(Script lua)
        {
            RegisterAdventureEvent<BardTextEvent>(lua, "bardText");
            RegisterAdventureEvent<RandomChoiceEvent>(lua, "randomChoice");
            RegisterAdventureEvent<QueryEvent>(lua, "query");
            RegisterAdventureEvent<QueryAchievementEvent>(lua, "queryAchievement");
            RegisterAdventureEvent<QueryItemEvent>(lua, "queryItem");

            RegistgerQueryAchievementCriteria<AchievementCriteria>(lua, "achievementResult");
            RegistgerQueryCriteria<SingleCriteria>(lua, "singleResult");
            RegistgerQueryCriteria<RangeCriteria>(lua, "rangeResult");
            RegistgerQueryCriteria<GreaterThanCriteria>(lua, "greaterThanResult");
            RegistgerQueryCriteria<LessThanCriteria>(lua, "lessThanResult");
            RegistgerQueryCriteria<GreaterThanOrEqualCriteria>(lua, "greaterThanOrEqualResult");
            RegistgerQueryCriteria<LessThanOrEqualCriteria>(lua, "lessThanOrEqualResult");
        }

        private void RegisterAdventureEvent<T>(Script lua, string globalName)
        {
            // Registering T with MoonSharp's UserData lets the returned object pass back into Lua
            // as userdata, so a script can keep the event in a table or pass it on.
            UserData.RegisterType<T>();
            lua.Globals[globalName] = new Func<DynValue, T>(CreateEventReader<T>);
        }

        private T CreateEventReader<T>(DynValue luaTable)
        {
            T luaObject = LuaReader.Read<T>(luaTable);

            AdventureEvent adventureEvent = luaObject as AdventureEvent;
            if (adventureEvent != null)
            {
                // The event takes every criterion queued since the previous drain. Lua evaluates a
                // call's table argument before the call, so criteria written inside the query's
                // table are queued first. Example: singleResult{...} and rangeResult{...} followed
                // by query{...} give the query two criteria; a bardText after that leaves the
                // queue untouched.
                IQueryCriteriaAdventureEvent queryCriteriaAdventureEvent = adventureEvent as IQueryCriteriaAdventureEvent;
                if (queryCriteriaAdventureEvent != null)
                {
                    // ToList copies the queue, so the Clear below does not empty the list that the
                    // event now holds.
                    queryCriteriaAdventureEvent.Criteria = m_temporaryCriteria.ToList();
                    m_temporaryCriteria.Clear();
                }

                // This is checked separately, so an event that implements both interfaces drains
                // both queues.
                IQueryAchievementCriteriaAdventureEvent queryAchievementCriteriaAdventureEvent = adventureEvent as IQueryAchievementCriteriaAdventureEvent;
                if (queryAchievementCriteriaAdventureEvent != null)
                {
                    queryAchievementCriteriaAdventureEvent.Criteria = m_temporaryAchievementCriteria.ToList();
                    m_temporaryAchievementCriteria.Clear();
                }
            }

            return luaObject;
        }

        private void RegistgerQueryCriteria<T>(Script lua, string globalName)
        {
            // Bound as an Action, so the call returns nothing to Lua; the criterion only takes
            // effect through the queue.
            lua.Globals[globalName] = new Action<DynValue>(CreateQueryCriteriaReader<T>);
        }

        private void CreateQueryCriteriaReader<T>(DynValue luaTable)
        {
            T luaObject = LuaReader.Read<T>(luaTable);

            var criteria = luaObject as IQueryCriteria;
            m_temporaryCriteria.Add(criteria);
        }

        private void RegistgerQueryAchievementCriteria<T>(Script lua, string globalName)
        {
            lua.Globals[globalName] = new Action<DynValue>(CreateQueryAchievementCriteriaReader<T>);
        }

        private void CreateQueryAchievementCriteriaReader<T>(DynValue luaTable)
        {
            T luaObject = LuaReader.Read<T>(luaTable);

            var criteria = luaObject as IQueryAchievementCriteria;
            m_temporaryAchievementCriteria.Add(criteria);
        }

        private void DefineBardRoom(DynValue luaTable)
        {
            try
            {
                BardRoom room = LuaReader.Read<BardRoom>(luaTable);
                room.Initialize();
                m_rooms.Add(room);
            }
            catch (Exception exception)
            {
                // The Id is read straight from the Lua table so the log names the room even when
                // the typed read failed; the error is not rethrown, so the script goes on to
                // define later rooms.
                string id = luaTable.Table.Get("Id").String;
                Console.WriteLine("RoomId = " + id + "\n" + exception.ToString());
            }
        }

        private void DefineBard(DynValue luaTable)
        {
            // A later bard call replaces an earlier one.
            m_bard = LuaReader.Read<Bard>(luaTable);
        }
    }
}
