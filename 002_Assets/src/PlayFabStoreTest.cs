/*
 * After login, fetches the Main catalog version from PlayFab, stores it in the session data and
 * rebuilds the observable Adventures list from it, with one entry per catalog item. Each inventory
 * update signal checks ownership again on every entry.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using PlayFab;
using PlayFab.ClientModels;
using SimpleJSON;
using UnityEngine;

public class PlayFabStoreTest : MonoBehaviour
{
	public const string CatalogVersion = "Main";
	
	public ObservableCollection<AdventureCatalogItemTest> Adventures = new ObservableCollection<AdventureCatalogItemTest>();
	
	private CacheManager m_cacheManager;
	
	
	public void Start()
	{
		PlayFabSignals.LoginComplete.AddListener(LoadStore);
		PlayFabSignals.InventoryUpdated.AddListener(InventoryUpdated);
	}

	private void InventoryUpdated()
	{
		foreach (var adventure in Adventures)
		{
			adventure.UpdatedPlayerOwned();
		}
	}

	public void LoadStore()
	{
		var request = new GetCatalogItemsRequest { CatalogVersion = CatalogVersion };

		PlayFabClientAPI.GetCatalogItems(request, result =>
		{
		    PlayFabSessionData.Catalog = result.Catalog;
            
			BuildAdventureItems(result.Catalog);
			VerifyAdventureAssets();
		}, PlayFabErrorHandler.HandlePlayFabError);
	}
	
	private void VerifyAdventureAssets()
	{
		foreach (var item in Adventures)
		{
		}
	}

	void BuildAdventureItems(List<CatalogItem> items)
	{
		Adventures.Clear();

		foreach (var catalogItem in items)
		{
			// Each item's CustomData is parsed as JSON for the cover image, author, extra info and
			// IpId. Its price table must hold both the TX and RM codes, since the dictionary
			// indexer throws on a missing key, and the unsigned prices are cast to int.
			var customData = JSONNode.Parse(catalogItem.CustomData);
			
			Adventures.Add(new AdventureCatalogItemTest
			{
				Title = catalogItem.DisplayName,
				Description = catalogItem.Description,
				CoverImage = customData["CoverImage"].Value,
				Author = customData["Author"].Value,
				AdditionalInfo = customData["AdditionalInfo"].Value,
				IpId = customData["IpId"].Value,
				Id = catalogItem.ItemId,
				CurrencySecondaryCost = (int) catalogItem.VirtualCurrencyPrices["TX"],
				RealCost = (int) catalogItem.VirtualCurrencyPrices["RM"],

				PlayFabCatalogItem = catalogItem,
				PlayerOwned = PlayFabSessionData.UserInventory.Any(t => t.ItemId==catalogItem.ItemId)
			});
		}
	}
}
