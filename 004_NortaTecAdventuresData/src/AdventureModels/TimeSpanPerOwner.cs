/*
 * Stored cooldown data: a list of per-owner entries, each a Guid string with a timestamp string,
 * plus the last save time as a string.
 */
using System;
using System.Collections.Generic;

namespace NortaTec.Adventures.Data.AdventureModels
{
	public class CooldownManagerStoredData
	{
		public List<TimeSpanPerOwner> TimeSpanPerOwners { get; set; }
		public string LastTimeSaved { get; set; }

		public CooldownManagerStoredData()
		{
			// The list starts empty, so entries can be added to a new instance at once.
			TimeSpanPerOwners = new List<TimeSpanPerOwner>();
		}
	}

	public class TimeSpanPerOwner
	{
		public string Guid { get; set; }
		public string TimeStamp { get; set; }

		public TimeSpanPerOwner (){}
		public TimeSpanPerOwner(string guid, string timeStamp)
        {
            Guid = guid;
            TimeStamp = timeStamp;
        }
	}
}
