/*
 * A room adventure object with an id, a type id, a display index, visited text and image, and
 * sound keys. CloneRoom copies these fields itself and then copies the base state through CloneTo.
 */
using System.Runtime.Serialization;
using NortaTec.Adventures.Data.AdventureModels.Interfaces;

namespace NortaTec.Adventures.Data.AdventureModels
{
	public class Room : AdventureObject
	{
		public string Id { get; set; }
		public int RoomTypeId { get; set; }
		public int DisplayIndex { get; set; }

		/// <summary>
		/// Reads the "Room" entry of the base EventGroups on each access. IgnoreDataMember keeps it
		/// out of serialized data.
		/// </summary>
		[IgnoreDataMember]
		public IAdventureEventGroup EventGroup { get { return EventGroups["Room"]; } }
		public string VisitedDescription { get; set; }
		public string VisitedImagePath { get; set; }
		public string SoundFxKey { get; set; }
		public string SoundAmbientKey { get; set; }

		#region Constructors
		public Room()
		{
			// Sound keys start empty rather than null, and clones copy them as they are.
			SoundFxKey = string.Empty;
			SoundAmbientKey = string.Empty;
		}

		public override AdventureObject Clone()
		{
			return CloneRoom();
		}

		public Room CloneRoom()
		{
			var clone = new Room
			{
				Id = Id,
				RoomTypeId = RoomTypeId,
				DisplayIndex = DisplayIndex,
				VisitedDescription = VisitedDescription,
				VisitedImagePath = VisitedImagePath,
				SoundFxKey = SoundFxKey,
				SoundAmbientKey = SoundAmbientKey,
			};
			CloneTo(clone);
			return clone;
		}
		#endregion
	}
}
