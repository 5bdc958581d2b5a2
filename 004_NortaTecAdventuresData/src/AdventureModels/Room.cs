using System.Runtime.Serialization;
using NortaTec.Adventures.Data.AdventureModels.Interfaces;

namespace NortaTec.Adventures.Data.AdventureModels
{
	/// <summary>
	/// Room in an adventure, with text, images and sounds for later visits.
	/// </summary>
	public class Room : AdventureObject
	{
		public string Id { get; set; }
		public int RoomTypeId { get; set; }
		public int DisplayIndex { get; set; }

		[IgnoreDataMember]
		public IAdventureEventGroup EventGroup { get { return EventGroups["Room"]; } }
		public string VisitedDescription { get; set; }
		public string VisitedImagePath { get; set; }
		public string SoundFxKey { get; set; }
		public string SoundAmbientKey { get; set; }

		#region Constructors
		public Room()
		{
			// Empty strings rather than null, so a room with no sound keys still has usable
			// values.
			SoundFxKey = string.Empty;
			SoundAmbientKey = string.Empty;
		}

		public override AdventureObject Clone()
		{
			return CloneRoom();
		}

		public Room CloneRoom()
		{
			// RoomTypeId and DisplayIndex are not copied here and so take their default of 0
			// unless CloneTo sets them.
			var clone = new Room
			{
				Id = Id,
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
