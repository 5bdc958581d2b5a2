/*
 * Runs a Lua script in which each defineAttribute call adds one attribute definition under its
 * Key, and returns all of them as a dictionary.
 */
using System;
using System.Collections.Generic;
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Data.DataPersistance.Interfaces;
using NortaTec.Adventures.Data.LuaFramework;
using MoonSharp.Interpreter;

namespace NortaTec.Adventures.Data.DataPersistance
{
	public class LuaAttributeDefinitionLoader
	{
		private readonly IDataLoader m_dataLoader;
		private readonly IObjectToStringMapping m_objectToStringMapping;

		public LuaAttributeDefinitionLoader(IDataLoader dataLoader, IObjectToStringMapping objectToStringMapping)
		{
			m_dataLoader = dataLoader;
			m_objectToStringMapping = objectToStringMapping;
		}

		/// <summary>
		/// DefineAttribute fills this during one Load, and the next Load clears it.
		/// </summary>
		private readonly Dictionary<string, AdventureAttributeDefinition> m_adventureAttributeDefinitions = new Dictionary<string, AdventureAttributeDefinition>();

		public Dictionary<string, AdventureAttributeDefinition> Load(string filename)
		{
			// A copy is returned, so a later Load does not change what earlier callers hold.
			m_adventureAttributeDefinitions.Clear();

			Script lua = new Script();
			lua.Globals["defineAttribute"] = (Action<DynValue>)DefineAttribute;

			// Read and script errors are only logged. The definitions added before an error are
			// still returned, so the result is never null but may be partial.
			try
			{
				string scriptString = m_dataLoader.LoadFileAsString(filename);
				lua.DoString(scriptString);
			}
			catch (Exception e)
			{
				Console.WriteLine(e.ToString());
			}

			Console.WriteLine("AdventureAttributeDefinitions Loaded: " + m_adventureAttributeDefinitions.Count);
			return new Dictionary<string, AdventureAttributeDefinition>(m_adventureAttributeDefinitions);
		}

		private void DefineAttribute(DynValue luaTable)
		{
			AdventureAttributeDefinition luaAdventureAttributeDefinition = LuaReader.Read<AdventureAttributeDefinition>(luaTable);
			// Add throws on a repeated Key, which stops the script and ends in the catch in Load;
			// the definitions added earlier are kept.
			m_adventureAttributeDefinitions.Add(luaAdventureAttributeDefinition.Key, luaAdventureAttributeDefinition);
		}
	}
}
