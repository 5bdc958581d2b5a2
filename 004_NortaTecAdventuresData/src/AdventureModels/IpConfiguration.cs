/*
 * Holds per-IP settings as plain lookup tables and lists, keyed by string or int. It has no logic
 * of its own, and callers read the values directly.
 */
using System.Collections.Generic;

namespace NortaTec.Adventures.Data.AdventureModels
{
	public class IpConfiguration
	{
		public string IpId { get; set; }
		public string Name { get; set; }

		public Dictionary<string, List<string>> AdventureAttributeGroups { get; set; }
		/// <summary>
		/// Maps a level number to an AP value.
		/// </summary>
		public Dictionary<int, int> LevelToAPTable { get; set; }
		public float AddsOverValue { get; set; }
		public Dictionary<int, string> CombatProcessors { get; set; }
		public Dictionary<string, float> DifficultyValues { get; set; }
        public Dictionary<string, string> CombatValues { get; set; }
        public List<string> DefaultCharacterIds { get; set; }
	    public List<string> RequiredSoundBanks { get; set; }
	}
}
