using PlayFab;
using UnityEngine;

/// <summary>
/// Error callbacks for PlayFab calls: they log the error and nothing else.
/// </summary>
public static class PlayFabErrorHandler
{
	public static void HandlePlayFabError(PlayFabError error)
	{
		Debug.LogError("PlayFab: " + error.GenerateErrorReport());
	}

	public static void HandlePurchaseError(PlayFabError error)
	{
		Debug.LogError("PlayFab purchase failed: " + error.GenerateErrorReport());
	}
}
