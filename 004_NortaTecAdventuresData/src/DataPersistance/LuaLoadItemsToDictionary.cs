/*
 * Loads a Lua file in which each item is passed to a named global function, and collects the items
 * into a dictionary keyed by a caller-supplied function. It saves a dictionary back out through
 * the string mapping. The constructor registers TValue under that function name with the mapping,
 * and Load binds the same name to Define, so each call the script makes adds one converted item.
 */
using System;
using System.Collections.Generic;
using MoonSharp.Interpreter;
using NortaTec.Adventures.Data.DataPersistance.Interfaces;
using NortaTec.Adventures.Data.LuaFramework;

namespace NortaTec.Adventures.Data.DataPersistance
{


    public class LuaLoadItemsToDictionary<TKey, TValue>
    {
        readonly IDataLoader m_dataLoader;
        readonly IObjectToStringMapping m_objectToStringMapping;
        readonly string m_luaFunctionName;
        Dictionary<TKey, TValue> m_results;
        readonly Func<TValue, TKey> m_keyFunction;


        public LuaLoadItemsToDictionary(string luaFunctionName, Func<TValue, TKey> keyFunction, IDataLoader dataLoader, IObjectToStringMapping objectToStringMapping) :
        this(luaFunctionName, dataLoader, objectToStringMapping)
        {
            m_keyFunction = keyFunction;

        }

        public LuaLoadItemsToDictionary(string luaFunctionName, IDataLoader dataLoader, IObjectToStringMapping objectToStringMapping)
        {
            m_luaFunctionName = luaFunctionName;
            m_dataLoader = dataLoader;
            m_objectToStringMapping = objectToStringMapping;

            m_objectToStringMapping.RegisterType<TValue>(m_luaFunctionName);
        }

        public virtual Dictionary<TKey, TValue> Load(string filename)
        {
            // A new dictionary is created on each call, so results from an earlier Load are not
            // mixed in.
            m_results = new Dictionary<TKey, TValue>();

            var script = new Script();
            script.Globals[m_luaFunctionName] = (Action<DynValue>)Define;

            try
            {
                var content = m_dataLoader.LoadFileAsString(filename);
                script.DoString(content);
            }
            catch (Exception ex)
            {
                // Errors from reading or running the script are logged and swallowed, including a
                // duplicate key rejected by Add in Define. Load then returns the items added
                // before the failure.
                Console.WriteLine(ex.ToString());
            }

            Console.WriteLine("ItemsToDictionatyLoaded {0} : {1}", typeof(TValue), m_results.Count);

            return m_results;
        }

        public virtual void Save(Dictionary<TKey, TValue> lookups, string filename)
        {
            var luaConfigAsString = m_objectToStringMapping.ObjectToString(lookups);
            m_dataLoader.SaveStringToFile(filename, luaConfigAsString);
        }

        protected virtual void Define(DynValue luaTable)
        {
            var item = LuaReader.Read<TValue>(luaTable);
            m_results.Add(m_keyFunction(item), item);
        }

    }


}
