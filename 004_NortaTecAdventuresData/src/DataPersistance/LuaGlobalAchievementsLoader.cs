/*
 * Reads and writes achievements kept as Lua scripts. The eventAchievement, attributeAchievement
 * and itemAchievement handlers turn their calls into Achievement objects queued in m_achievements.
 * The attributeCriteria and tagCriteria handlers return their objects to Lua so they can sit
 * inside those tables. Load returns the queue itself. LoadGlobalAchievement also binds
 * globalAchievement, which hands the queued achievements to the group read at that call and starts
 * a new queue. Save writes one achievement string per line, and ExportAchievement writes one line
 * per group, each prefixed with the globalAchievement call name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Data.DataPersistance.Interfaces;
using NortaTec.Adventures.Data.LuaFramework;
using MoonSharp.Interpreter;

namespace NortaTec.Adventures.Data.DataPersistance
{
    public class LuaGlobalAchievementsLoader
    {
        /// <summary>
        /// Achievements read since the last group was closed. LoadGlobalAchievement replaces it
        /// after each globalAchievement call, and Load returns it directly.
        /// </summary>
        private List<Achievement> m_achievements;
        private List<GlobalAchievementObject> m_globalAchievements;
        private readonly IDataLoader m_dataLoader;
        private readonly IObjectToStringMapping m_objectToStringMapping;

        public LuaGlobalAchievementsLoader(IDataLoader dataLoader, IObjectToStringMapping objectToStringMapping)
        {
            m_dataLoader = dataLoader;
            m_objectToStringMapping = objectToStringMapping;
        }

        public void Save(List<Achievement> globalAchievements, string filename)
        {
            StringBuilder allAchievements = new StringBuilder();
            foreach (Achievement achievement in globalAchievements)
            {
                string achivementString = m_objectToStringMapping.ObjectToString(achievement);
                allAchievements.AppendLine(achivementString);
            }
            
            // The whole text is written in one call after every achievement is converted; an empty
            // list writes an empty string.
            m_dataLoader.SaveStringToFile(filename, allAchievements.ToString());
        }

        public void ExportAchievement(List<GlobalAchievementObject> globalAchievements, string filename)
        {
            StringBuilder allAchievements = new StringBuilder();
            foreach (GlobalAchievementObject achievement in globalAchievements)
            {
                // The prefix is the global name that LoadGlobalAchievement binds to
                // DefineGlobalAchievement.
                string achivementString = "globalAchievement " + m_objectToStringMapping.ObjectToString(achievement);
                allAchievements.AppendLine(achivementString);
            }

            m_dataLoader.SaveStringToFile(filename, allAchievements.ToString());
        }

        public List<GlobalAchievementObject> LoadGlobalAchievement(string filename)
        {
            // Both lists are recreated on each load, so groups and pending achievements from an
            // earlier load cannot carry over.
            m_achievements = new List<Achievement>();
            m_globalAchievements = new List<GlobalAchievementObject>();
            Script lua = new Script();
            lua.Globals["globalAchievement"] = new Action<DynValue>(DefineGlobalAchievement);
            lua.Globals["eventAchievement"] = new Action<DynValue>(DefineEventAchievement);
            lua.Globals["attributeAchievement"] = new Action<DynValue>(DefineAttributeAchievement);
            lua.Globals["itemAchievement"] = new Action<DynValue>(DefineItemAchievement);

            // Registering the criteria types lets the objects returned by the criteria handlers
            // cross into Lua as userdata and be placed in achievement tables.
            UserData.RegisterType<AttributeCriteria>();
            UserData.RegisterType<TagCriteria>();
            lua.Globals["attributeCriteria"] = new Func<DynValue, AttributeCriteria>(DefineAttributeCriteria);
            lua.Globals["tagCriteria"] = new Func<DynValue, TagCriteria>(DefineTagCriteria);

            try
            {
                string luaString = m_dataLoader.LoadFileAsString(filename);
                lua.DoString(luaString);

                if (m_globalAchievements != null)
                {
                    Console.WriteLine(m_globalAchievements);
                }
            }
            catch (Exception exception)
            {
                Console.WriteLine(exception.ToString());
            }

            // Achievements defined after the last globalAchievement call belong to no group and
            // are not part of the result.
            Console.WriteLine("Global Achievements Loaded: " + m_globalAchievements.Count);

            return m_globalAchievements;
        }

        public List<Achievement> Load(string filename)
        {
            m_achievements = new List<Achievement>();
            Script lua = new Script();
            // globalAchievement is not bound here, so a script that calls it raises a Lua error at
            // that point; the achievements read before the error are still returned.
            lua.Globals["eventAchievement"] = new Action<DynValue>(DefineEventAchievement);
            lua.Globals["attributeAchievement"] = new Action<DynValue>(DefineAttributeAchievement);
            lua.Globals["itemAchievement"] = new Action<DynValue>(DefineItemAchievement);

            UserData.RegisterType<AttributeCriteria>();
            UserData.RegisterType<TagCriteria>();
            lua.Globals["attributeCriteria"] = new Func<DynValue, AttributeCriteria>(DefineAttributeCriteria);
            lua.Globals["tagCriteria"] = new Func<DynValue, TagCriteria>(DefineTagCriteria);

            try
            {
                string luaString = m_dataLoader.LoadFileAsString(filename);
                lua.DoString(luaString);
            }
            catch (Exception exception)
            {
                Console.WriteLine(exception.ToString());
            }

            Console.WriteLine("Global Achievements Loaded: " + m_achievements.Count);

            return m_achievements;
        }

        private TagCriteria DefineTagCriteria(DynValue luaTable)
        {
            return LuaReader.Read<TagCriteria>(luaTable);
        }

        private AttributeCriteria DefineAttributeCriteria(DynValue luaTable)
        {
            return LuaReader.Read<AttributeCriteria>(luaTable);
        }

        private void DefineEventAchievement(DynValue luaTable)
        {
            EventAchievment achievement = LuaReader.Read<EventAchievment>(luaTable);
            m_achievements.Add(achievement);
        }

        private void DefineAttributeAchievement(DynValue luaTable)
        {
            AttributeAchievement achievement = LuaReader.Read<AttributeAchievement>(luaTable);
            m_achievements.Add(achievement);
        }

        private void DefineItemAchievement(DynValue luaTable)
        {
            ItemAchievement achievement = LuaReader.Read<ItemAchievement>(luaTable);
            m_achievements.Add(achievement);
        }

        private void DefineGlobalAchievement(DynValue luaTable)
        {
            try
            {
                GlobalAchievementObject globalAchievement = LuaReader.Read<GlobalAchievementObject>(luaTable);
                if (globalAchievement != null)
                {
                    // If the table already filled Achievements, the queued ones are appended after
                    // them; otherwise the queue becomes the group's list, even when it is empty.
                    // Example: eventAchievement A, itemAchievement B, globalAchievement G1,
                    // attributeAchievement C, globalAchievement G2 gives G1 [A, B] and G2 [C].
                    if (globalAchievement.Achievements != null && globalAchievement.Achievements.Count > 0 && m_achievements != null)
                    {
                        globalAchievement.Achievements.AddRange(m_achievements);
                    }
                    else
                    {
                        globalAchievement.Achievements = m_achievements;
                    }

                    // A new queue is needed because the old one may now be the group's own list,
                    // and clearing it would empty the group.
                    m_achievements = new List<Achievement>();
                    m_globalAchievements.Add(globalAchievement);
                }
            }
            catch (Exception exception)
            {
                Console.WriteLine("global achievement \n" + exception.ToString());
                // The failed group's achievements are dropped, not attached to the next group.
                m_achievements = new List<Achievement>();
            }
        }
    }
}
