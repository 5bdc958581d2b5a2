using System;
using NortaTec.Adventures.Signals;

/// <summary>
/// What the heartbeat last reported. The metadata timestamp starts at a fixed date and follows
/// HeartbeatSignals.MetaDataUpdated; MetaDataLoader only re-checks the IP metadata with the
/// server when it differs from the one stored after the last check.
/// </summary>
public class HeartBeatData : IHeartBeatData
{
	public HeartBeatData()
	{
		MetaDataTimestamp = new DateTime(2018, 1, 1, 0, 0, 0, DateTimeKind.Utc);
		HeartbeatSignals.MetaDataUpdated.AddListener(t => MetaDataTimestamp = t);
	}

	public DateTime MetaDataTimestamp { get; private set; }
}
