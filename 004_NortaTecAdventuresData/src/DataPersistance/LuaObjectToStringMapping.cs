/*
 * Keeps a two-way map between Lua names and CLR types and uses it to serialize objects to Lua
 * text. LuaWriter asks NameFromType for a type's name while writing, so only types registered
 * through RegisterType get a name.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using NortaTec.Adventures.Data.DataPersistance.Interfaces;
using NortaTec.Adventures.Data.LuaFramework;

namespace NortaTec.Adventures.Data.DataPersistance
{
    public class LuaObjectToStringMapping : IObjectToStringMapping
    {
        readonly Dictionary<string, Type> m_nameToTypeMap = new Dictionary<string, Type>();
        readonly Dictionary<Type, string> m_typeToNameMap = new Dictionary<System.Type, string>();

        public void RegisterType<T>(string name)
        {
            // Removing both keys first lets a type be registered again without Add throwing:
            // calling RegisterType<Item>("item") twice leaves one entry in each map.
            m_nameToTypeMap.Remove(name);
            m_typeToNameMap.Remove(typeof(T));

            m_nameToTypeMap.Add(name, typeof(T));
            m_typeToNameMap.Add(typeof(T), name);

        }

        public string ObjectToString<T>(T data)
        {
            using (var luaWriter = new LuaWriter())
            {
                luaWriter.SetTypeToNameProvider(NameFromType);

                string name;
                m_typeToNameMap.TryGetValue(typeof(T), out name);

                luaWriter.SetExcludedAttribute(typeof(IgnoreDataMemberAttribute));
                luaWriter.WriteObject(data, true, false, true);

                return luaWriter.ToString();
            }
        }
        
        string NameFromType(Type type)
        {
            string name;
            if(m_typeToNameMap.TryGetValue(type, out name))
                return name;

            // Unregistered types get an empty name rather than an exception.
            return string.Empty;
        }

        string NameFromTypeWithDefault(Type type)
        {
            string name;
            if (m_typeToNameMap.TryGetValue(type, out name))
                return name;

            return type.FullName;
        }
    }
}
