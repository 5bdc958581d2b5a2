/*
 * Reads every characterRace call in a Lua script into a list of CharacterRace objects, adding one
 * per call in script order. Load creates a new list before it runs the script, so a later load
 * never changes a list returned earlier.
 */
using System;
using System.Collections.Generic;
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Data.DataPersistance.Interfaces;
using NortaTec.Adventures.Data.LuaFramework;
using MoonSharp.Interpreter;

namespace NortaTec.Adventures.Data.DataPersistance
{
    public class LuaCharacterRacesLoader
    {
        private List<CharacterRace> m_characterRaces;
        private readonly IDataLoader m_dataLoader;
        private readonly IObjectToStringMapping m_objectToStringMapping;

        public LuaCharacterRacesLoader(IDataLoader dataLoader, IObjectToStringMapping objectToStringMapping)
        {
            m_dataLoader = dataLoader;
            m_objectToStringMapping = objectToStringMapping;
        }

        public List<CharacterRace> Load(string filename)
        {
            m_characterRaces = new List<CharacterRace>();
            Script lua = new Script();
            lua.Globals["characterRace"] = new Action<DynValue>(DefineCharacterRace);

            try
            {
                string luaString = m_dataLoader.LoadFileAsString(filename);
                lua.DoString(luaString);
            }
            catch (Exception exception)
            {
                Console.WriteLine(exception.ToString());
            }

            // When the script throws, the races added before the error are kept and returned with
            // the logged count, so the result is never null.
            Console.WriteLine("Character Races Loaded: " + m_characterRaces.Count);

            return m_characterRaces;
        }

        private void DefineCharacterRace(DynValue luaTable)
        {
            CharacterRace race = LuaReader.Read<CharacterRace>(luaTable);
            // Nothing checks for duplicates; two calls that define the same race give two entries.
            m_characterRaces.Add(race);
        }
    }
}
