/*
 * Runs an adventure Lua script in a new MoonSharp interpreter whose globals are C# callbacks, and
 * builds the Adventure from what those callbacks collect; it can also write an Adventure back out
 * as script text. Calls such as item and dMonster queue objects in pending lists, and the next
 * room or itemGenerator call takes them over and empties the list, so the order of calls in the
 * script decides which room or generator owns an object. Event, criteria and achievement
 * constructors hand the object they read straight back to the script so it can be nested. Once the
 * script finishes, LoadAdventure copies the collected rooms, generators, lookup tables and global
 * object onto the Adventure and initializes it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using NortaTec.Adventures.Data.AdventureEvents;
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Data.DataPersistance.Interfaces;
using NortaTec.Adventures.Data.LuaFramework;
using NortaTec.Core.ErrorHandling;
using MoonSharp.Interpreter;

namespace NortaTec.Adventures.Data.DataPersistance
{
	public class LuaAdventureLoader
	{
		/// <summary>
		/// Set only by the script's adventure call; if the script never makes that call it stays
		/// null, and LoadAdventure returns null without logging anything.
		/// </summary>
		public Adventure Adventure;
		/// <summary>
		/// Object read by the script's global call; a later call replaces an earlier one.
		/// </summary>
		private AdventureObject m_global;
		private readonly IDataLoader m_dataLoader;
		private readonly IObjectToStringMapping m_objectToStringMapping;
		/// <summary>
		/// Rooms that DefineRoom completed, in script order; they are keyed by Id only at the end
		/// of LoadAdventure.
		/// </summary>
		public List<Room> Rooms = new List<Room>();
		private readonly List<AdventureEvent> m_temporaryEvents = new List<AdventureEvent>();
		/// <summary>
		/// Items and monsters waiting for the next room or itemGenerator call, which takes them and
		/// clears this list.
		/// </summary>
		private readonly List<AdventureObject> m_temporaryObjects = new List<AdventureObject>();
		/// <summary>
		/// Lookup tables waiting for the next itemGenerator call, which takes and clears them; only
		/// tables defined after the last itemGenerator call are left for Adventure.LookupTables.
		/// </summary>
		private readonly List<IRollLookupTable> m_temporaryRollLookupTables = new List<IRollLookupTable>();
		private readonly List<ItemGeneratorDefinition> m_temporaryItemGenerators = new List<ItemGeneratorDefinition>();

		public LuaAdventureLoader(IDataLoader dataLoader, IObjectToStringMapping objectToStringMapping)
		{
			m_dataLoader = dataLoader;
			m_objectToStringMapping = objectToStringMapping;
		}

		public Adventure LoadAdventure(string filename)
		{
			// Every per-load field is reset, so one loader can run many scripts without objects
			// from an earlier script joining this adventure.
			Adventure = null;
			Rooms.Clear();
			m_temporaryEvents.Clear();
			m_temporaryObjects.Clear();
			m_temporaryRollLookupTables.Clear();
			m_temporaryItemGenerators.Clear();
			m_global = null;
			// Monster is registered so MoonSharp can hand Monster instances to the script, as the
			// monster global does.
			UserData.RegisterType<Monster>();

			Script lua = new Script();
			lua.Globals["adventure"] = (Action<DynValue>)DefineAdventure;
			lua.Globals["room"] = (Action<DynValue>)DefineRoom;
			// Unlike dMonster, this returns the monster to the script instead of queuing it for
			// the next room, so it can be placed inside another table, such as an event.
			lua.Globals["monster"] = (Func<DynValue, Monster>)CreateMonster;
			lua.Globals["item"] = (Action<DynValue>)DefineItem;
            lua.Globals["rollLookupTable"] = (Action<DynValue>)DefineRollLoookupTable;
            lua.Globals["rollStringLookup"] = (Action<DynValue>)DefineRollStringLookup;
			lua.Globals["itemGenerator"] = (Action<DynValue>)DefineItemGenerator;
			lua.Globals["global"] = (Action<DynValue>)DefineGlobal;

			lua.Globals["dMonster"] = (Action<DynValue>)DefineMonster;
			RegisterAdventureEvents(lua);
			RegisterAchievements(lua);

			// A failure while reading or running the script is printed to the console, and the
			// caller gets null.
			try
			{
				string scriptString = m_dataLoader.LoadFileAsString(filename);

				using (UsableProfileTimer cacheTimer = UsableProfileTimer.Create("LuaAdventureLoader.LoadADventure - DoString"))
				{
					lua.DoString(scriptString);
				}

				if (Adventure != null)
				{
					// ToDictionary throws on duplicate room ids, generator names or table names.
					// That exception lands in the catch.
					Adventure.Rooms = Rooms.ToDictionary(t => t.Id, t => t);
					Adventure.ItemGeneratorDefinitions = m_temporaryItemGenerators.ToDictionary(t => t.Name, t => t);
					Adventure.Global = m_global;
					Adventure.SourceFileTimeStamp = m_dataLoader.GetLastWriteTimeUtc(filename);
					if (m_temporaryRollLookupTables != null)
					{
						Adventure.LookupTables = m_temporaryRollLookupTables.ToDictionary(t => t.Name, t => t);
					}
					Adventure.Initialize();
				}
			}
			catch (Exception e)
			{
				Console.WriteLine(e.ToString());
				return null;
			}

			return Adventure;
		}

		/// <summary>
		/// Each achievement or criteria name becomes a Lua constructor that returns the read object
		/// to the script.
		/// </summary>
		private void RegisterAchievements(Script lua)
		{
			RegisterType<EventAchievment>(lua, "eventAchievement");
			RegisterType<AttributeAchievement>(lua, "attributeAchievement");
			RegisterType<ItemAchievement>(lua, "itemAchievement");
			RegisterType<AttributeCriteria>(lua, "attributeCriteria");
			RegisterType<TagCriteria>(lua, "tagCriteria");
		}

		/// <summary>
		/// The type must be registered before the script can hold a T; the delegate lets Lua call
		/// Read&lt;T&gt; with the table it passes in.
		/// </summary>
		private void RegisterType<T>(Script lua, string name)
		{
			UserData.RegisterType<T>();
			lua.Globals[name] = (Func<DynValue, T>)LuaReader.Read<T>;
		}

		private void DefineGlobal(DynValue luaTable)
		{
			m_global = LuaReader.Read<AdventureObject>(luaTable);
		}

		private Monster CreateMonster(DynValue luaTable)
		{
			Monster monster = LuaReader.Read<Monster>(luaTable);
			monster.Initialize();
			return monster;
		}

		private void DefineItemGenerator(DynValue luaTable)
		{
			ItemGeneratorDefinition itemGenerator = LuaReader.Read<ItemGeneratorDefinition>(luaTable);
			// The generator takes the lookup tables and items defined since the previous room or
			// generator call, keyed by Name; a repeated name throws, which stops the script and
			// makes LoadAdventure return null.
			itemGenerator.RollLookupTables = m_temporaryRollLookupTables.ToDictionary(t => t.Name, t => t);
			itemGenerator.Items = m_temporaryObjects.ToDictionary(t => t.Name, t => t);
			if (itemGenerator.EventGroups != null)
			{
				foreach (var eventGroup in itemGenerator.EventGroups)
				{
					eventGroup.Value.Initialize();
				}
			}

			m_temporaryItemGenerators.Add(itemGenerator);
			// Clearing gives the next room or generator an empty pending set, so each queued item
			// belongs to this generator alone.
			m_temporaryObjects.Clear();
            m_temporaryEvents.Clear();
            m_temporaryRollLookupTables.Clear();
        }

        private void DefineRollLoookupTable(DynValue luaTable)
        {
            RollLookupTable rollLookupTable = LuaReader.Read<RollLookupTable>(luaTable);
            m_temporaryRollLookupTables.Add(rollLookupTable);
        }
        private void DefineRollStringLookup(DynValue luaTable)
        {
            RollStringLookupTable rollLookupTable = LuaReader.Read<RollStringLookupTable>(luaTable);
            m_temporaryRollLookupTables.Add(rollLookupTable);

        }

        private void DefineAdventure(DynValue luaTable)
		{
			Adventure = LuaReader.Read<Adventure>(luaTable);
		}

		private void DefineRoom(DynValue luaTable)
		{
			// A room that fails to read or initialize is logged with its Id and left out, and the
			// script carries on with its next statement.
			try
			{
				Room room = LuaReader.Read<Room>(luaTable);
				if (room != null)
				{
					// Queued objects go after the items the room table listed itself. Example:
					// item A, dMonster B, then room{Items={C}} gives Items C, A, B.
					if (room.Items != null)
					{
						room.Items.AddRange(m_temporaryObjects);
					}
					else
					{
						room.Items = m_temporaryObjects.ToList();
					}
					room.Initialize();
					Rooms.Add(room);
				}
			}
			catch (Exception e)
			{
				string id = (luaTable.Table.Get("Id").String);
				Console.WriteLine("RoomId = " + id + "\n" + e.ToString());
			}

			// This runs even when the room failed, so that room's queued objects are dropped and
			// do not pass to the next room.
			m_temporaryEvents.Clear();
			m_temporaryObjects.Clear();
		}

		private void DefineMonster(DynValue luaTable)
		{
			Monster monster = LuaReader.Read<Monster>(luaTable);
			monster.Initialize();
            m_temporaryObjects.Add(monster);
		}

		private void DefineItem(DynValue luaTable)
		{
			Item item = LuaReader.Read<Item>(luaTable);
			item.Initialize();
			m_temporaryObjects.Add(item);
		}

		private void RegisterAdventureEvents(Script lua)
		{
			RegisterAdventureEvent<GotoRoomEvent>(lua, "gotoRoom");
			RegisterAdventureEvent<ChoiceEvent>(lua, "choice");
			RegisterAdventureEvent<CompleteAdventureEvent>(lua, "completeAdventure");
			RegisterAdventureEvent<SavingRollEvent>(lua, "savingRoll");
			RegisterAdventureEvent<ModifyAttributeEvent>(lua, "modifyAttribute");
			RegisterAdventureEvent<QueryEvent>(lua, "query");
			RegisterAdventureEvent<QueryAchievementEvent>(lua, "queryAchievement");
			RegisterAdventureEvent<DisplayGroupEvent>(lua, "displayGroup");
			RegisterAdventureEvent<DiceRollEvent>(lua, "diceRoll");
			RegisterAdventureEvent<DeadCheckEvent>(lua, "deadCheck");
			RegisterAdventureEvent<CombatEvent>(lua, "combat");
			RegisterAdventureEvent<WanderingMonsterEvent>(lua, "wanderingMonster");
			RegisterAdventureEvent<GenerateItemsEvent>(lua, "generateItems");
			RegisterAdventureEvent<SetTagEvent>(lua, "setTag");
			RegisterAdventureEvent<SetTagFromLookupEvent>(lua, "setTagFromLookup");
			RegisterAdventureEvent<CompleteEventGroupEvent>(lua, "completeEventGroup");
			RegisterAdventureEvent<AquireItemEvent>(lua, "aquireItem");
			RegisterAdventureEvent<UnAcquireItemsEvent>(lua, "unaquireItem");
			RegisterAdventureEvent<QueryItemEvent>(lua, "queryItem");
			RegisterAdventureEvent<AchievementEvent>(lua, "achievement");
			RegisterAdventureEvent<ExecuteEventGroupEvent>(lua, "executeEventGroup");
			RegisterAdventureEvent<CashOutItemsEvent>(lua, "cashOutItems");
			RegisterAdventureEvent<DivideGoldEvent>(lua, "divideGold");
			RegisterAdventureEvent<QueryCoinValueEvent>(lua, "queryCoinValueEvent");

			RegistgerQueryAchievementCriteria<AchievementCriteria>(lua, "achievementResult");

			RegistgerQueryCriteria<SingleCriteria>(lua, "singleResult");
			RegistgerQueryCriteria<RangeCriteria>(lua, "rangeResult");
			RegistgerQueryCriteria<GreaterThanCriteria>(lua, "greaterThanResult");
			RegistgerQueryCriteria<LessThanCriteria>(lua, "lessThanResult");
			RegistgerQueryCriteria<GreaterThanOrEqualCriteria>(lua, "greaterThanOrEqualResult");
			RegistgerQueryCriteria<LessThanOrEqualCriteria>(lua, "lessThanOrEqualResult");
		}

		private void RegisterAdventureEvent<T>(Script lua, string globalName)
		{
			UserData.RegisterType<T>();
			lua.Globals[globalName] = (Func<DynValue, T>)CreateEventReader<T>;
		}

		private T CreateEventReader<T>(DynValue luaTable)
		{
			return LuaReader.Read<T>(luaTable);
		}

		private void RegistgerQueryCriteria<T>(Script lua, string globalName) where T : IQueryCriteria
		{
			UserData.RegisterType<T>();
			lua.Globals[globalName] = (Func<DynValue, IQueryCriteria>)(ReadQueryCriteria<T>);
		}

		private IQueryCriteria ReadQueryCriteria<T>(DynValue luaTable)
		{
			// T comes only from RegistgerQueryCriteria, whose constraint means the cast succeeds
			// whenever Read returns an object.
			return LuaReader.Read<T>(luaTable) as IQueryCriteria;
		}

		private void RegistgerQueryAchievementCriteria<T>(Script lua, string globalName) where T : IQueryAchievementCriteria
		{
			UserData.RegisterType<T>();
			lua.Globals[globalName] = (Func<DynValue, IQueryAchievementCriteria>)(ReadQueryAchievementCriteria<T>);
		}

		private IQueryAchievementCriteria ReadQueryAchievementCriteria<T>(DynValue luaTable)
		{
			return LuaReader.Read<T>(luaTable) as IQueryAchievementCriteria;
		}

		/// <summary>
		/// Writes the adventure header, then rooms, generators, lookup tables and global, as text
		/// to be loaded again. Returns true once the text is written; a failed write throws.
		/// </summary>
		public bool SaveAdventure(Adventure adventure, string fullAdventurePath)
		{
			// Rooms, generators and tables are written in dictionary enumeration order, not in the
			// order the source script used.
			string adventureString = m_objectToStringMapping.ObjectToString(adventure);
			StringBuilder sb = new StringBuilder(adventureString);

			foreach (KeyValuePair<string, Room> room in adventure.Rooms)
			{
				string roomString = m_objectToStringMapping.ObjectToString(room.Value);
				sb.AppendLine(roomString);
			}

			foreach (var itemGenerator in adventure.ItemGeneratorDefinitions)
			{
				string itemGeneratorString = m_objectToStringMapping.ObjectToString(itemGenerator.Value);
				sb.AppendLine(itemGeneratorString);
			}

			foreach (var rollLookupTable in adventure.LookupTables)
			{
				string table = m_objectToStringMapping.ObjectToString(rollLookupTable.Value);
				sb.AppendLine(table);
			}

			// The "global" prefix is the name LoadAdventure binds to DefineGlobal, so reloading
			// the text sets this object back into Adventure.Global.
			if (adventure.Global != null)
			{
				sb.Append("global");
				sb.AppendLine(m_objectToStringMapping.ObjectToString(adventure.Global));
			}

			m_dataLoader.SaveStringToFile(fullAdventurePath, sb.ToString());

			return true;
		}
	}
}
