/*
 * Loads and saves a StyleConfiguration kept as a Lua script. Load runs the file with the global
 * styleconfiguration bound to DefineStyleConfiguration, which converts the passed table with
 * LuaReader. Save writes the object back as Lua text through the string mapping.
 */
using System;
using MoonSharp.Interpreter;
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Data.DataPersistance.Interfaces;
using NortaTec.Adventures.Data.LuaFramework;

namespace NortaTec.Adventures.Data.DataPersistance
{
    public class LuaStyleConfigurationLoader
    {
        readonly IDataLoader m_dataLoader;
        readonly IObjectToStringMapping m_objectToStringMapping;
        StyleConfiguration m_styleConfig;


        public LuaStyleConfigurationLoader(IDataLoader dataLoader, IObjectToStringMapping objectToStringMapping)
        {
            m_dataLoader = dataLoader;
            m_objectToStringMapping = objectToStringMapping;

        }

        public StyleConfiguration Load(string filename)
        {
            // Reset to null so each Load reports only this file; if the file fails or never calls
            // styleconfiguration, null is returned.
            m_styleConfig = null;

            var script = new Script();
            script.Globals["styleconfiguration"] = (Action<DynValue>)DefineStyleConfiguration;

            try
            {
                var content = m_dataLoader.LoadFileAsString(filename);
                script.DoString(content);
                // Printed once the script finishes without error, even if it never called
                // styleconfiguration.
                Console.WriteLine("StyleConfiguration Loaded");
            }
            catch(Exception ex)
            {
                Console.WriteLine(ex.ToString());
            }

            return m_styleConfig;
        }

        public void Save(StyleConfiguration styleConfig, string filename)
        {
            var luaConfigAsString = m_objectToStringMapping.ObjectToString(styleConfig);
            m_dataLoader.SaveStringToFile(filename, luaConfigAsString);
        }

        private void DefineStyleConfiguration(DynValue luaTable)
        {
            m_styleConfig = LuaReader.Read<StyleConfiguration>(luaTable);
        }

    }
}
