/*
 * Carries whether an event context finished and which room, if any, comes next.
 */
using NortaTec.Adventures.Systems.AdventureRunner.Interfaces;

namespace NortaTec.Adventures.Systems.AdventureRunner
{
	public class AdventureEventContextResult : IAdventureEventContextResult
	{
        public bool Completed { get; set; }
        public string NextRoomId { get; set; }
	}
}
