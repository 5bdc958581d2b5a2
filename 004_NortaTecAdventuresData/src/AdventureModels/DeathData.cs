/*
 * Result of a death check; Monster.DeadCheck sets only IsDead, leaving DeathReason null.
 */
namespace NortaTec.Adventures.Data.AdventureModels
{
	public class DeathData
	{
		public bool IsDead { get; set; }
		public string DeathReason { get; set; }
	}
}
