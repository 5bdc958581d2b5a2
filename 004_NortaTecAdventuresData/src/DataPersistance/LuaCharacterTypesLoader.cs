/*
 * Builds a list of CharacterType objects from a Lua script, one entry per characterType call, in
 * the order the script makes the calls. Each Load creates the list anew, so results from earlier
 * loads stay independent of later ones.
 */
using System;
using System.Collections.Generic;
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Data.DataPersistance.Interfaces;
using NortaTec.Adventures.Data.LuaFramework;
using MoonSharp.Interpreter;

namespace NortaTec.Adventures.Data.DataPersistance
{
    public class LuaCharacterTypesLoader
    {
        private List<CharacterType> m_characterTypes;
        private readonly IDataLoader m_dataLoader;
        private readonly IObjectToStringMapping m_objectToStringMapping;

        public LuaCharacterTypesLoader(IDataLoader dataLoader, IObjectToStringMapping objectToStringMapping)
        {
            m_dataLoader = dataLoader;
            m_objectToStringMapping = objectToStringMapping;
        }

        public List<CharacterType> Load(string filename)
        {
            m_characterTypes = new List<CharacterType>();
            Script lua = new Script();
            lua.Globals["characterType"] = new Action<DynValue>(DefineCharacterTypes);

            try
            {
                string luaString = m_dataLoader.LoadFileAsString(filename);
                lua.DoString(luaString);
            }
            catch (Exception exception)
            {
                Console.WriteLine(exception.ToString());
            }

            // This line is also reached after a script error: types defined before the failing
            // statement are returned, and the logged count covers only those.
            Console.WriteLine("Character Types Loaded: " + m_characterTypes.Count);

            return m_characterTypes;
        }

        private void DefineCharacterTypes(DynValue luaTable)
        {
            // The value is added as read, with no further initialization and no duplicate check.
            CharacterType type = LuaReader.Read<CharacterType>(luaTable);
            m_characterTypes.Add(type);
        }
    }
}
