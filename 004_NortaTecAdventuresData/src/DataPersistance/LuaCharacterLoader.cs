/*
 * Loads a single Character from a Lua script that calls character with a table, and saves one as
 * the string produced by the object-to-string mapping. Load clears the field, runs the script with
 * character bound to DefineCharacter, and then initializes whatever was read.
 */
using System;
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Data.DataPersistance.Interfaces;
using NortaTec.Adventures.Data.LuaFramework;
using MoonSharp.Interpreter;

namespace NortaTec.Adventures.Data.DataPersistance
{
    public class LuaCharacterLoader
    {
        private Character m_character;
        private readonly IDataLoader m_dataLoader;
        private readonly IObjectToStringMapping m_objectToStringMapping;

        public LuaCharacterLoader(IDataLoader dataLoader, IObjectToStringMapping objectToStringMapping)
        {
            m_dataLoader = dataLoader;
            m_objectToStringMapping = objectToStringMapping;
        }

        public Character Load(string filename)
        {
            m_character = null;
            Script lua = new Script();
            lua.Globals["character"] = new Action<DynValue>(DefineCharacter);

            try
            {
                string luaString = m_dataLoader.LoadFileAsString(filename);
                lua.DoString(luaString);
            }
            catch (Exception exception)
            {
                Console.WriteLine(exception.ToString());
            }

            // Initialize runs only when a character was read. It also runs if the script failed
            // after its character call, because the field keeps that value.
            if (m_character != null)
            {
                m_character.Initialize();
            }

            return m_character;
        }

        public void Save(Character character, string filename)
        {
            string characterString = m_objectToStringMapping.ObjectToString(character);
            m_dataLoader.SaveStringToFile(filename, characterString);
        }

        private void DefineCharacter(DynValue luaTable)
        {
            // Each call replaces the previous one, so the last character call in the script wins.
            m_character = LuaReader.Read<Character>(luaTable);
        }
    }
}
