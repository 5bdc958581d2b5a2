// Stand-in for PlayFab.ClientModels.ItemInstance of the PlayFab client SDK (sign-in and billing service): one item the player owns.
namespace PlayFab.ClientModels
{
    public class ItemInstance
    {
        public string ItemId;
    }
}
