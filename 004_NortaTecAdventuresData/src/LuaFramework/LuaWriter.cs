/*
 * WriteObject stores the line and null options, then WriteValue picks a writer by the value's
 * runtime type; the table writers recurse through WriteValue for every entry, passing the declared
 * element or property type so WriteClass can decide whether to prefix a type name. All text
 * accumulates in one StringBuilder, with m_indent tracking nesting; ToString returns it and
 * Dispose clears it. The name provider and excluded attribute must be set before WriteObject to
 * take effect.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text;

namespace NortaTec.Adventures.Data.LuaFramework
{
    /// <summary>
    /// Writes an object as a Lua table that LuaReader reads back. A type the name provider knows
    /// is written as a call of that name, at the root and wherever the value's type differs from
    /// the declared one, so a loader that registers the name rebuilds the same type.
    /// </summary>
    public class LuaWriter : IDisposable
    {
        /// <summary>
        /// Lua reserved words cannot be bare keys, so a key named end is written as ["end"].
        /// </summary>
        private static readonly HashSet<string> Keywords = new HashSet<string>
        {
            "and", "break", "do", "else", "elseif", "end", "false", "for", "function", "goto", "if", "in",
            "local", "nil", "not", "or", "repeat", "return", "then", "true", "until", "while"
        };

        /// <summary>
        /// Not reset by WriteObject, so a second call appends after the first.
        /// </summary>
        private readonly StringBuilder m_builder = new StringBuilder();
        private Func<Type, string> m_typeToNameProvider;
        private Type m_excludedAttribute;
        private bool m_singleLine;
        private bool m_skipNulls;
        private int m_indent;

        public void SetTypeToNameProvider(Func<Type, string> provider)
        {
            m_typeToNameProvider = provider;
        }

        /// <summary>
        /// Properties marked with this attribute are not written.
        /// </summary>
        public void SetExcludedAttribute(Type attributeType)
        {
            m_excludedAttribute = attributeType;
        }

        /// <summary>
        /// Writes public read/write properties only; fields and statics are left out.
        /// </summary>
        public void WriteObject(object value, bool writeTypeName, bool singleLine, bool skipNulls)
        {
            m_singleLine = singleLine;
            m_skipNulls = skipNulls;
            // Passing null as the declared type makes the root's type differ, so WriteClass
            // prefixes its name; otherwise the root's own type suppresses it.
            WriteValue(value, writeTypeName || value == null ? null : value.GetType());
        }

        public override string ToString()
        {
            return m_builder.ToString();
        }

        public void Dispose()
        {
            m_builder.Clear();
        }

        private void WriteValue(object value, Type declaredType)
        {
            if (value == null)
            {
                m_builder.Append("nil");
                return;
            }

            var customSerializer = value as ICustomLuaSerializer;
            if (customSerializer != null)
            {
                // Such an object writes its own text through this writer and nothing else is
                // emitted for it.
                customSerializer.Serialize(this);
                return;
            }

            if (value is string || value is Guid || value is Enum)
            {
                // Enums write their ToString name and Guids the default hyphenated form, both
                // quoted, matching what LuaReader parses.
                WriteString(value.ToString());
            }
            else if (value is DateTime)
            {
                // The "o" format keeps full precision and the kind for LuaReader's round-trip
                // parse.
                WriteString(((DateTime)value).ToString("o", CultureInfo.InvariantCulture));
            }
            else if (value is bool)
            {
                m_builder.Append((bool)value ? "true" : "false");
            }
            else if (value is float || value is double)
            {
                // "R" on the boxed float or double keeps the shortest text that reads back equal,
                // so 0.1f writes 0.1 instead of widened digits.
                WriteNumber(Convert.ToDouble(value), ((IFormattable)value).ToString("R", CultureInfo.InvariantCulture));
            }
            else if (value.GetType().IsPrimitive || value is decimal)
            {
                // Integers and decimal are written bare in invariant culture, e.g. -12 or 1.5.
                m_builder.Append(Convert.ToString(value, CultureInfo.InvariantCulture));
            }
            else if (value is IDictionary)
            {
                // Dictionaries come before IEnumerable since they enumerate too; the declared
                // entry type is the generic value argument, or object.
                WriteDictionary((IDictionary)value, ElementType(value.GetType(), typeof(IDictionary<,>), 1));
            }
            else if (value is IEnumerable)
            {
                WriteList((IEnumerable)value, ElementType(value.GetType(), typeof(IEnumerable<>), 0));
            }
            else
            {
                WriteClass(value, declaredType);
            }
        }

        private void WriteNumber(double number, string text)
        {
            if (double.IsNaN(number))
            {
                // Lua has no literals for NaN or infinity, so these expressions produce them when
                // the text is run.
                m_builder.Append("(0/0)");
            }
            else if (double.IsInfinity(number))
            {
                m_builder.Append(number > 0 ? "(1/0)" : "(-1/0)");
            }
            else
            {
                m_builder.Append(text);
            }
        }

        private void WriteString(string text)
        {
            m_builder.Append('"');
            foreach (var character in text)
            {
                switch (character)
                {
                    case '\\': m_builder.Append("\\\\"); break;
                    case '"': m_builder.Append("\\\""); break;
                    case '\n': m_builder.Append("\\n"); break;
                    case '\r': m_builder.Append("\\r"); break;
                    case '\t': m_builder.Append("\\t"); break;
                    default:
                        if (character < ' ' || character == 127)
                        {
                            // Other control characters become three-digit decimal escapes, e.g.
                            // char 1 gives \001; the fixed width stops a following digit from
                            // joining the escape.
                            m_builder.Append('\\').Append(((int)character).ToString("000", CultureInfo.InvariantCulture));
                        }
                        else
                        {
                            m_builder.Append(character);
                        }
                        break;
                }
            }
            m_builder.Append('"');
        }

        private void WriteClass(object value, Type declaredType)
        {
            var type = value.GetType();
            // A runtime type that differs from the declared one, such as a subclass in a
            // base-typed property, is written as Name{...}, the Lua call form taking one table.
            if (type != declaredType && m_typeToNameProvider != null)
            {
                m_builder.Append(m_typeToNameProvider(type));
            }

            BeginTable();
            var first = true;
            foreach (var property in type.GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                // Both accessors must be public: the getter to read the value, the setter because
                // LuaReader only fills settable properties.
                if (property.GetGetMethod() == null || property.GetSetMethod() == null || property.GetIndexParameters().Length > 0 ||
                    (m_excludedAttribute != null && property.IsDefined(m_excludedAttribute, true)))
                {
                    continue;
                }

                var propertyValue = property.GetValue(value);
                // Without skipNulls the entry is written as key = nil, which Lua drops, so
                // LuaReader keeps the constructor value.
                if (propertyValue == null && m_skipNulls)
                {
                    continue;
                }

                BeginEntry(ref first);
                WriteKey(property.Name);
                WriteValue(propertyValue, property.PropertyType);
            }
            EndTable(first);
        }

        private void WriteDictionary(IDictionary dictionary, Type valueType)
        {
            BeginTable();
            var first = true;
            foreach (DictionaryEntry entry in dictionary)
            {
                if (entry.Value == null && m_skipNulls)
                {
                    continue;
                }

                BeginEntry(ref first);
                WriteKey(entry.Key);
                WriteValue(entry.Value, valueType);
            }
            EndTable(first);
        }

        private void WriteList(IEnumerable list, Type elementType)
        {
            BeginTable();
            var first = true;
            foreach (var item in list)
            {
                if (item == null && m_skipNulls)
                {
                    continue;
                }

                BeginEntry(ref first);
                // Items are written without keys, so Lua numbers them from 1 in order.
                WriteValue(item, elementType);
            }
            EndTable(first);
        }

        /// <summary>
        /// Names are written bare, numbers as [n] and any other key as a quoted string.
        /// </summary>
        private void WriteKey(object key)
        {
            var name = key as string;
            if (name != null && IsIdentifier(name))
            {
                m_builder.Append(name);
            }
            else if (key is Enum || key is string || key is Guid)
            {
                m_builder.Append('[');
                WriteString(key.ToString());
                m_builder.Append(']');
            }
            else
            {
                // Keys of other types, such as bool, are written by WriteValue, so true gives
                // [true] unquoted.
                m_builder.Append('[');
                WriteValue(key, key.GetType());
                m_builder.Append(']');
            }
            m_builder.Append(" = ");
        }

        private static bool IsIdentifier(string name)
        {
            // Empty names, names starting with a digit and reserved words need brackets.
            if (name.Length == 0 || char.IsDigit(name[0]) || Keywords.Contains(name))
            {
                return false;
            }

            foreach (var character in name)
            {
                // Only ASCII letters, digits and underscore pass, since char.IsLetterOrDigit alone
                // would accept letters Lua identifiers cannot contain.
                if (!(character == '_' || (character < 128 && char.IsLetterOrDigit(character))))
                {
                    return false;
                }
            }

            return true;
        }

        private void BeginTable()
        {
            m_builder.Append('{');
            m_indent++;
        }

        private void BeginEntry(ref bool first)
        {
            if (!first)
            {
                m_builder.Append(',');
            }
            // Each entry after the first gets its comma before the line break, so commas end the
            // previous line.
            first = false;
            NewLine();
        }

        private void EndTable(bool empty)
        {
            // Decremented before the break so the closing brace lines up with the line that opened
            // the table.
            m_indent--;
            // An empty table stays {} with no break; otherwise the brace goes on its own line, and
            // in single-line mode a two-entry table reads { a = 1, b = 2 }.
            if (!empty)
            {
                NewLine();
            }
            m_builder.Append('}');
        }

        private void NewLine()
        {
            if (m_singleLine)
            {
                m_builder.Append(' ');
                return;
            }

            m_builder.AppendLine();
            m_builder.Append('\t', m_indent);
        }

        private static Type ElementType(Type type, Type genericInterface, int argument)
        {
            foreach (var implemented in type.GetInterfaces())
            {
                if (implemented.IsGenericType && implemented.GetGenericTypeDefinition() == genericInterface)
                {
                    return implemented.GetGenericArguments()[argument];
                }
            }

            // With no generic interface the declared type is object, so each class element of a
            // non-generic collection gets a type name when a provider is set.
            return typeof(object);
        }
    }
}
