/*
 * Loads hero portrait definitions from a Lua script, one HeroPortraitDefinition per heroPortrait
 * call, in script order. Each Load replaces the list at the start. The list is returned even when
 * reading the file or running the script fails, and then it holds whatever was defined before the
 * failure.
 */
using System;
using System.Collections.Generic;
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Data.DataPersistance.Interfaces;
using NortaTec.Adventures.Data.LuaFramework;
using MoonSharp.Interpreter;

namespace NortaTec.Adventures.Data.DataPersistance
{
    public class LuaHeroPortaitDefinitionLoader
    {
        private List<HeroPortraitDefinition> m_heroPortraitDefinitions;
        private readonly IDataLoader m_dataLoader;
        private readonly IObjectToStringMapping m_objectToStringMapping;

        public LuaHeroPortaitDefinitionLoader(IDataLoader dataLoader, IObjectToStringMapping objectToStringMapping)
        {
            m_dataLoader = dataLoader;
            m_objectToStringMapping = objectToStringMapping;
        }

        public List<HeroPortraitDefinition> Load(string filename)
        {
            m_heroPortraitDefinitions = new List<HeroPortraitDefinition>();
            Script lua = new Script();
            lua.Globals["heroPortrait"] = new Action<DynValue>(DefineHeroPortrait);

            try
            {
                string luaString = m_dataLoader.LoadFileAsString(filename);
                lua.DoString(luaString);
            }
            catch (Exception exception)
            {
                Console.WriteLine(exception.ToString());
            }

            // The logged count equals the number of heroPortrait calls that completed.
            Console.WriteLine("Hero Portraits Loaded: " + m_heroPortraitDefinitions.Count);

            return m_heroPortraitDefinitions;
        }

        private void DefineHeroPortrait(DynValue luaTable)
        {
            // The read definition gets no initialization and no duplicate check.
            HeroPortraitDefinition heroPortrait = LuaReader.Read<HeroPortraitDefinition>(luaTable);
            m_heroPortraitDefinitions.Add(heroPortrait);
        }
    }
}
