using System;

/// <summary>
/// What the heartbeat last reported about the server's data.
/// </summary>
public interface IHeartBeatData
{
	DateTime MetaDataTimestamp { get; }
}
