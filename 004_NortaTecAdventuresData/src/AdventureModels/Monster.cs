/*
 * A monster adventure object with round modifiers keyed by int and a defeat sound key. DeadCheck
 * tests the attributes listed in MonsterDeathCheckAttributes.
 */
using System.Collections.Generic;
using System.Linq;

namespace NortaTec.Adventures.Data.AdventureModels
{
	public class Monster : AdventureObject
	{
		public Dictionary<int, RoundModifier> RoundModifiers { get; set; }
		public string DefeatSoundKey { get; set; }

		#region Constructors
		public Monster() {}

		public override AdventureObject Clone()
		{
			return CloneMonster();
		}

		public Monster CloneMonster()
		{
			// The dictionary is rebuilt, so rounds can be added to or removed from the clone
			// alone, but the RoundModifier objects are shared. A null source becomes an empty
			// dictionary.
			var clone = new Monster
			{
				RoundModifiers = RoundModifiers != null
					? RoundModifiers.ToDictionary(t => t.Key, t => t.Value)
					: new Dictionary<int, RoundModifier>(),
				DefeatSoundKey = DefeatSoundKey,
			};
			CloneTo(clone);
			return clone;
		}
		#endregion

		public override DeathData DeadCheck()
		{
			foreach (var attributeName in AdventureObject.MonsterDeathCheckAttributes)
			{
				// One attribute at zero or below is enough; the first one found ends the loop.
				if (GetAttributeValueOrZero(attributeName) <= 0)
				{
					return new DeathData {IsDead = true};
				}
			}
			return new DeathData();
		}
	}
}
