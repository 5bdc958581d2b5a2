/*
 * Follows the same pattern as the dictionary loader but keeps items in call order. The constructor
 * registers TValue under the Lua function name, and Load binds that name to Define and runs the
 * file. Each call the script makes appends one item read by LuaReader.
 */
using System;
using System.Collections.Generic;
using MoonSharp.Interpreter;
using NortaTec.Adventures.Data.DataPersistance.Interfaces;
using NortaTec.Adventures.Data.LuaFramework;

namespace NortaTec.Adventures.Data.DataPersistance
{
    public class LuaLoadItemsToList<TValue>
    {
        readonly IDataLoader m_dataLoader;
        readonly IObjectToStringMapping m_objectToStringMapping;
        readonly string m_luaFunctionName;
        List<TValue> m_results;



        public LuaLoadItemsToList(string luaFunctionName, IDataLoader dataLoader, IObjectToStringMapping objectToStringMapping)
        {
            m_luaFunctionName = luaFunctionName;
            m_dataLoader = dataLoader;
            m_objectToStringMapping = objectToStringMapping;

            m_objectToStringMapping.RegisterType<TValue>(m_luaFunctionName);

        }

        public virtual List<TValue> Load(string filename)
        {
            m_results = new List<TValue>();

            var script = new Script();
            script.Globals[m_luaFunctionName] = (Action<DynValue>)Define;
            
            
            try
            {
                var content = m_dataLoader.LoadFileAsString(filename);
                script.DoString(content);
            }
            catch(Exception ex)
            {
                // Read and script errors are only logged; the list then holds the items appended
                // before the error.
                Console.WriteLine(ex.ToString());
            }

            Console.WriteLine("ItemsToDictionatyLoaded {0} : {1}", typeof(TValue), m_results.Count);

            return m_results;
        }

        public virtual void Save(List<TValue> list, string filename)
        {
            // Each item is serialized on its own and written as a separate line, rather than the
            // list being serialized as one object. An empty list writes an empty string.
            var stringBuilder = new System.Text.StringBuilder();
            foreach(var item in list)
            {
                stringBuilder.AppendLine(m_objectToStringMapping.ObjectToString(item));
            }

            m_dataLoader.SaveStringToFile(filename, stringBuilder.ToString());
        }

        protected virtual void Define(DynValue luaTable)
        {
            
            var item = LuaReader.Read<TValue>(luaTable);
            m_results.Add(item);
        }

      
    }
}
