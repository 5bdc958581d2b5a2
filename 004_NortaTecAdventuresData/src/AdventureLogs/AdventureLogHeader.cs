/*
 * Identifies a log by application version, adventure id and character id, as an
 * IAdventureLogHeader.
 */
using NortaTec.Adventures.Data.AdventureLogs.Interfaces;

namespace NortaTec.Adventures.Data.AdventureLogs
{
	public class AdventureLogHeader : IAdventureLogHeader
	{
		public string ApplicationVersion { get; set; }
		public string AdventureId { get; set; }
		public string CharacterId { get; set; }
	}
}
