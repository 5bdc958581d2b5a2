/*
 * On login, loads the player's inventory and currency balances into PlayFabSessionData, replacing
 * the earlier collections. It then dispatches InventoryUpdated so listeners, such as the store,
 * check ownership again.
 */
using PlayFab;
using PlayFab.ClientModels;
using UnityEngine;

public class PlayFabUserAccountTest : MonoBehaviour
{
    private void Start()
    {
        PlayFabSignals.LoginComplete.AddListener(LoadUserData);
    }

    private void LoadUserData()
    {
        var request = new GetUserInventoryRequest();

        PlayFabClientAPI.GetUserInventory(request, result =>
        {
            PlayFabSessionData.UserInventory = result.Inventory;
            PlayFabSessionData.UserCurrency = result.VirtualCurrency;

            PlayFabSignals.InventoryUpdated.Dispatch();
        }, PlayFabErrorHandler.HandlePlayFabError);
    }
}
