/*
 * Holds one store adventure's display fields and prices next to its PlayFab catalog entry, and
 * works out ownership by matching item ids against the shared session inventory. A purchase spends
 * the secondary virtual currency at the catalog price. On success, the granted items are appended
 * to that inventory and ownership is checked again.
 */
using System.Linq;
using PlayFab;
using PlayFab.ClientModels;
using UnityEngine;

public class AdventureCatalogItemTest
{
    private string m_coverImagePath;

    public string CoverImage;
    public string Title;
    public string Description;
    public string Author;
    public string AdditionalInfo;
    public string IpId;
    public string Id;

    public int RealCost;
    public int CurrencySecondaryCost;
    
    public bool PlayerOwned;

    public CatalogItem PlayFabCatalogItem;

    /// <summary>
    /// A null path is replaced with an empty string on first read, so callers never get null;
    /// nothing else here assigns the field.
    /// </summary>
    public string CoverImagePath { get { return m_coverImagePath ?? (m_coverImagePath = string.Empty); } }
    
    public void UpdatedPlayerOwned()
    {
	    // Needs PlayFabCatalogItem to be set first; only the item id is compared, so a duplicate
	    // copy in the inventory still counts as owned.
	    PlayerOwned = PlayFabSessionData.UserInventory.Any(t => t.ItemId == PlayFabCatalogItem.ItemId);
    }

    public void PurchaseWithCurrencySecondary()
    {
        var request = new PurchaseItemRequest
        {
            ItemId = PlayFabCatalogItem.ItemId,
            VirtualCurrency = PlayFabSessionData.TicketsCode,
            Price = CurrencySecondaryCost
        };
        
        PlayFabClientAPI.PurchaseItem(request, result =>
        {
            foreach (var item in result.Items)
            {
                PlayFabSessionData.UserInventory.Add(item);
            }
            
            UpdatedPlayerOwned();

            if (PlayerOwned == false)
            {
                Debug.LogError("Item not added to inventory");
            }
        }, PlayFabErrorHandler.HandlePurchaseError);
    }
}
