// Stand-in for PlayFab.ClientModels.StoreItem of the PlayFab client SDK (sign-in and billing service): an item of a store (a type the game names only).
namespace PlayFab.ClientModels
{
    public class StoreItem
    {
    }
}
