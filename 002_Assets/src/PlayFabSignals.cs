using NortaTec.Core.Signals;

/// <summary>
/// Raised by the login manager once a PlayFab login has filled PlayFabSessionData, and whenever the
/// player's inventory or currencies have been read again.
/// </summary>
public static class PlayFabSignals
{
	public static Signal LoginComplete = new Signal();
	public static Signal InventoryUpdated = new Signal();
}
