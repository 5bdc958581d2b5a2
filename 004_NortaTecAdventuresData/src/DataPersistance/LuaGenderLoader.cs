/*
 * Collects Gender objects from a Lua script, adding one per gender call in script order. Load
 * starts from a new empty list, binds gender to DefineGender, runs the script, and returns the
 * list even when execution fails partway.
 */
using System;
using System.Collections.Generic;
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Data.DataPersistance.Interfaces;
using NortaTec.Adventures.Data.LuaFramework;
using MoonSharp.Interpreter;

namespace NortaTec.Adventures.Data.DataPersistance
{
    public class LuaGenderLoader
    {
        private List<Gender> m_genders;
        private readonly IDataLoader m_dataLoader;
        private readonly IObjectToStringMapping m_objectToStringMapping;

        public LuaGenderLoader(IDataLoader dataLoader, IObjectToStringMapping objectToStringMapping)
        {
            m_dataLoader = dataLoader;
            m_objectToStringMapping = objectToStringMapping;
        }

        public List<Gender> Load(string filename)
        {
            m_genders = new List<Gender>();
            Script lua = new Script();
            lua.Globals["gender"] = new Action<DynValue>(DefineGender);

            try
            {
                string luaString = m_dataLoader.LoadFileAsString(filename);
                lua.DoString(luaString);
            }
            catch (Exception exception)
            {
                Console.WriteLine(exception.ToString());
            }

            // The count covers only genders added before any error, and is zero for an empty
            // script or an unreadable file.
            Console.WriteLine("Genders Loaded: " + m_genders.Count);

            return m_genders;
        }

        private void DefineGender(DynValue luaTable)
        {
            Gender gender = LuaReader.Read<Gender>(luaTable);
            // Each call appends; nothing is replaced or deduplicated.
            m_genders.Add(gender);
        }
    }
}
