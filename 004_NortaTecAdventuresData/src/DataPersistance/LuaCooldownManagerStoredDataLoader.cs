/*
 * Reads and writes cooldown manager data stored as a Lua script. Load runs the file in a fresh
 * MoonSharp script where the global cooldownManagerStoredData is bound to Define. The file's own
 * call then hands its table back, and LuaReader turns that table into the object. Save goes the
 * other way, through the string mapping.
 */
using System;
using MoonSharp.Interpreter;
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Data.DataPersistance.Interfaces;
using NortaTec.Adventures.Data.LuaFramework;

namespace NortaTec.Adventures.Data.DataPersistance
{
    class LuaCooldownManagerStoredDataLoader
    {
        readonly IDataLoader m_dataLoader;
        readonly IObjectToStringMapping m_objectToStringMapping;
        CooldownManagerStoredData _CooldownManagerStoredData;

        public LuaCooldownManagerStoredDataLoader(IDataLoader dataLoader, IObjectToStringMapping objectToStringMapping)
        {
            m_dataLoader = dataLoader;
            m_objectToStringMapping = objectToStringMapping;
        }

        public CooldownManagerStoredData Load(string filename)
        {
            // Starting from an empty object means a missing or failing file yields defaults rather
            // than null. If the script calls the function twice, the last table wins.
            _CooldownManagerStoredData = new CooldownManagerStoredData();

            var script = new Script();
            script.Globals["cooldownManagerStoredData"] = (Action<DynValue>)Define;

            try
            {
                var content = m_dataLoader.LoadFileAsString(filename);
                script.DoString(content);
                Console.WriteLine("CooldownManagerStoredData Loaded");
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
            }

            return _CooldownManagerStoredData;
        }

        public void Save(CooldownManagerStoredData cooldownManagerStoredData, string filename)
        {
            var luaConfigAsString = m_objectToStringMapping.ObjectToString(cooldownManagerStoredData);
            m_dataLoader.SaveStringToFile(filename, luaConfigAsString);
        }

        private void Define(DynValue luaTable)
        {
            _CooldownManagerStoredData = LuaReader.Read<CooldownManagerStoredData>(luaTable);
        }
    }
}
