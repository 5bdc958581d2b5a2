/*
 * Loads one value of type TValue from a Lua script that calls the function name given to the
 * constructor, and saves a value as text that starts with a call name. During Load the script can
 * also call monster, which reads and initializes a Monster and returns it to Lua, so the monster
 * can be part of the value's table.
 */
using System;
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Data.DataPersistance.Interfaces;
using NortaTec.Adventures.Data.LuaFramework;
using MoonSharp.Interpreter;

namespace NortaTec.Adventures.Data.DataPersistance
{
    public class LuaLoadItem<TValue>
    {
        private TValue m_results;
        private readonly IDataLoader m_dataLoader;
        private readonly string m_luaFunctionName;

        public LuaLoadItem(string luaFunctionName, IDataLoader dataLoader)
        {
            m_luaFunctionName = luaFunctionName;
            m_dataLoader = dataLoader;
        }

        public virtual TValue Load(string filename)
        {
            // Reset so that a script which never calls the named function, or fails before calling
            // it, returns default(TValue), which is null for reference types.
            m_results = default(TValue);

            UserData.RegisterType<Monster>();
            Script lua = new Script();

            lua.Globals[m_luaFunctionName] = new Action<DynValue>(Define);
            lua.Globals["monster"] = new Func<DynValue, Monster>(CreateMonster);

            try
            {
                string luaString = m_dataLoader.LoadFileAsString(filename);
                lua.DoString(luaString);
            }
            catch (Exception exception)
            {
                Console.WriteLine(exception.ToString());
            }

            // Logs the type, not a count, whether or not a value was read.
            Console.WriteLine("Items Loaded: " + typeof(TValue));
            return m_results;
        }

        public virtual void Save(string luaFunctionName, TValue value, string filename, IObjectToStringMapping objectToStringMapping)
        {
            // convert value to a string
            string valueString = objectToStringMapping.ObjectToString(value);
            // The saved text begins with the given function name followed by the mapped value, the
            // call form that Load binds under that name.
            m_dataLoader.SaveStringToFile(filename, luaFunctionName + " " + valueString);   
        }

        /// <summary>
        /// Virtual so a subclass can change how each call's table is stored; by default a later
        /// call replaces an earlier one.
        /// </summary>
        protected virtual void Define(DynValue luaTable)
        {
            m_results = LuaReader.Read<TValue>(luaTable);
        }

        private Monster CreateMonster(DynValue luaTable)
        {
            Monster monster = LuaReader.Read<Monster>(luaTable);
            monster.Initialize();

            return monster;
        }
    }
}
