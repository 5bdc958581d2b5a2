/*
 * Read sorts a Lua value by kind: nil gives null, userdata is returned when it fits the target,
 * tables go to ReadTable and scalars to ReadValue. ReadTable builds an array, dictionary, list or
 * plain object, and each nested value goes back through Read, so the recursion follows the target
 * type's shape. Property maps are built once per type and cached.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Runtime.Serialization;
using MoonSharp.Interpreter;

namespace NortaTec.Adventures.Data.LuaFramework
{
    /// <summary>
    /// Builds objects from the Lua tables a data script passes to its loader functions. Table keys
    /// name public settable properties; unknown keys are ignored and absent keys keep the values
    /// the constructor set. Objects already built by a nested loader call arrive as userdata and
    /// are used as they are.
    /// </summary>
    public static class LuaReader
    {
        /// <summary>
        /// Filled lazily by GetProperties, kept for the life of the process, and touched only under
        /// a lock on itself.
        /// </summary>
        private static readonly Dictionary<Type, Dictionary<string, PropertyInfo>> PropertyCache = new Dictionary<Type, Dictionary<string, PropertyInfo>>();

        public static T Read<T>(DynValue luaTable)
        {
            var result = Read(typeof(T), luaTable);
            // Null becomes default(T), so nil read as int gives 0; for int?, Read works on int and
            // the boxed result unboxes to int?.
            return result == null ? default(T) : (T)result;
        }

        /// <summary>
        /// Returns null for nil, for userdata of another type and for a table given where an
        /// abstract type or interface is expected.
        /// </summary>
        public static object Read(Type type, DynValue value)
        {
            if (value == null || value.IsNil())
            {
                return null;
            }

            // Nullable targets read as their underlying type, so an int? property given 5 gets 5.
            type = Nullable.GetUnderlyingType(type) ?? type;

            if (value.Type == DataType.UserData)
            {
                var userObject = value.UserData.Object;
                // Userdata of the wrong type yields null, which ReadTable treats like an absent
                // key.
                return type.IsInstanceOfType(userObject) ? userObject : null;
            }

            // A table read as object skips ReadTable and is converted whole by ToObject.
            if (value.Type == DataType.Table && type != typeof(object))
            {
                return ReadTable(type, value.Table);
            }

            return ReadValue(type, value);
        }

        private static object ReadValue(Type type, DynValue value)
        {
            if (type == typeof(object))
            {
                return value.ToObject();
            }

            if (type == typeof(string))
            {
                // Numbers use round-trip invariant formatting, so 3 becomes "3" and 0.1 becomes
                // "0.1" whatever the machine culture.
                return value.Type == DataType.Number
                    ? value.Number.ToString("R", CultureInfo.InvariantCulture)
                    : value.CastToString();
            }

            if (type == typeof(bool))
            {
                // A string goes through bool.Parse, which throws unless the text reads true or
                // false in any case; other values use CastToBool.
                return value.Type == DataType.String ? bool.Parse(value.String) : value.CastToBool();
            }

            if (type.IsEnum)
            {
                // Numbers are truncated to long first, so 2.7 selects the member with value 2;
                // strings match member names ignoring case.
                return value.Type == DataType.Number
                    ? Enum.ToObject(type, (long)value.Number)
                    : Enum.Parse(type, value.String, true);
            }

            if (type == typeof(Guid))
            {
                return Guid.Parse(value.String);
            }

            if (type == typeof(DateTime))
            {
                return DateTime.Parse(value.String, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
            }

            var number = value.Type == DataType.String
                ? double.Parse(value.String, CultureInfo.InvariantCulture)
                : value.Number;
            // Every other type converts from a double; integer targets round half to even, so 2.5
            // gives 2 and 3.5 gives 4, and out-of-range values throw.
            return Convert.ChangeType(number, type, CultureInfo.InvariantCulture);
        }

        private static object ReadTable(Type type, Table table)
        {
            if (type.IsArray)
            {
                var items = ReadList(type.GetElementType(), table);
                // The array is sized by the items kept, so nil or unreadable entries shorten it
                // rather than leaving gaps.
                var array = Array.CreateInstance(type.GetElementType(), items.Count);
                items.CopyTo(array, 0);
                return array;
            }

            // Dictionaries are tested before IEnumerable<> because they also enumerate as
            // key-value pairs.
            var dictionaryType = FindGenericInterface(type, typeof(IDictionary<,>));
            if (dictionaryType != null)
            {
                return ReadDictionary(type, dictionaryType.GetGenericArguments(), table);
            }

            var enumerableType = FindGenericInterface(type, typeof(IEnumerable<>));
            if (enumerableType != null && type != typeof(string))
            {
                var items = ReadList(enumerableType.GetGenericArguments()[0], table);
                // The List<> is returned only when the target accepts it, such as IList<T> or
                // IEnumerable<T>; any other collection type falls through to the plain-object
                // build and the items read are dropped.
                if (type.IsAssignableFrom(items.GetType()))
                {
                    return items;
                }
            }

            // An interface or abstract target cannot be constructed, so the table is dropped and
            // the property keeps its constructor value.
            if (type.IsAbstract || type.IsInterface)
            {
                Console.WriteLine("LuaReader: a plain table cannot be read as " + type.Name + ", skipped");
                return null;
            }

            // Needs a public parameterless constructor or a value type; otherwise CreateInstance
            // throws.
            var result = Activator.CreateInstance(type);
            var properties = GetProperties(type);

            foreach (var pair in table.Pairs)
            {
                PropertyInfo property;
                // Entries with number keys are ignored, and names match properties
                // case-sensitively.
                if (pair.Key.Type != DataType.String || !properties.TryGetValue(pair.Key.String, out property))
                {
                    continue;
                }

                var propertyValue = Read(property.PropertyType, pair.Value);
                // Null results are not assigned, so the script cannot set a property to null.
                if (propertyValue != null)
                {
                    property.SetValue(result, propertyValue);
                }
            }

            return result;
        }

        /// <summary>
        /// Pairs are taken in the order the script wrote them, so ordered tables such as level
        /// tables keep their order. Keys may be strings or numbers.
        /// </summary>
        private static object ReadDictionary(Type type, Type[] keyValueTypes, Table table)
        {
            var dictionaryType = typeof(Dictionary<,>).MakeGenericType(keyValueTypes);
            // An interface target gets a Dictionary<K,V>; a concrete target is constructed itself
            // and must implement the non-generic IDictionary, or the cast throws.
            var dictionary = (IDictionary)(type.IsInterface ? Activator.CreateInstance(dictionaryType) : Activator.CreateInstance(type));

            foreach (var pair in table.Pairs)
            {
                // Keys use ReadValue, never an object build; a number key read as a string becomes
                // text, e.g. 1 becomes "1".
                var key = ReadValue(keyValueTypes[0], pair.Key);
                var entry = Read(keyValueTypes[1], pair.Value);
                if (key != null && (entry != null || !keyValueTypes[1].IsValueType))
                {
                    // Null entries are stored only for reference-type values, since a value-type
                    // slot cannot hold null; keys that convert alike, such as 1 and "1" for string
                    // keys, keep the later pair.
                    dictionary[key] = entry;
                }
            }

            return dictionary;
        }

        /// <summary>
        /// Every pair is read, not only 1..n, since a call that returned nil leaves a gap in the
        /// sequence. Entries that read as nothing are left out.
        /// </summary>
        private static IList ReadList(Type elementType, Table table)
        {
            var list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(elementType));

            foreach (var pair in table.Pairs)
            {
                var item = Read(elementType, pair.Value);
                if (item != null)
                {
                    list.Add(item);
                }
            }

            return list;
        }

        private static Type FindGenericInterface(Type type, Type genericInterface)
        {
            if (type.IsGenericType && type.GetGenericTypeDefinition() == genericInterface)
            {
                // An interface type is matched on itself because GetInterfaces on an interface
                // does not list that interface, e.g. IDictionary<string, int>.
                return type;
            }

            foreach (var implemented in type.GetInterfaces())
            {
                if (implemented.IsGenericType && implemented.GetGenericTypeDefinition() == genericInterface)
                {
                    return implemented;
                }
            }

            return null;
        }

        /// <summary>
        /// Public instance properties with a public setter and no IgnoreDataMember, by name.
        /// </summary>
        private static Dictionary<string, PropertyInfo> GetProperties(Type type)
        {
            lock (PropertyCache)
            {
                Dictionary<string, PropertyInfo> properties;
                if (PropertyCache.TryGetValue(type, out properties))
                {
                    return properties;
                }

                properties = new Dictionary<string, PropertyInfo>();
                foreach (var property in type.GetProperties(BindingFlags.Public | BindingFlags.Instance))
                {
                    // A public setter suffices, getter or not; indexers are skipped, and when a
                    // hiding property repeats a name only the first listed is kept.
                    if (property.GetSetMethod() == null || property.GetIndexParameters().Length > 0 ||
                        property.IsDefined(typeof(IgnoreDataMemberAttribute), true) || properties.ContainsKey(property.Name))
                    {
                        continue;
                    }

                    properties.Add(property.Name, property);
                }

                PropertyCache.Add(type, properties);
                return properties;
            }
        }
    }
}
