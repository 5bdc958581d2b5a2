/*
 * Shares PlayFabSessionData with the login code: the catalog, inventory and currency balances are
 * read from it and partly written back. Catalog loading depends entirely on the LoginComplete
 * listener that Initialize adds, and each load replaces both item lists rather than editing them.
 * Each purchase calls PlayFab first. On success the local state is updated and the account info is
 * refreshed before the callback hears success. Failures log the PlayFab error and pass its message
 * back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Interfaces;
using Assets.Signals;
using NortaTec.Adventures.Data.AdventureEnums;
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Signals;
using NortaTec.Adventures.Systems.User.Interfaces;
using NortaTec.Core.Extentions;
using NortaTec.Core.Services;
using NortaTec.Core.Threading;
using PlayFab;
using PlayFab.ClientModels;
using SimpleJSON;
using UnityEngine;

/// <summary>
/// The store on PlayFab, and the ad manager (there are no ads here). After each login the catalog
/// of CurrentCatalogVersion is read: items of class "Adventure" become Adventures, the others
/// Bundles, then StoreSignals.StoreLoaded fires, also when the catalog could not be read (the store
/// is then offline). Purchases go through PlayFab and only a success grants anything.
/// </summary>
public class StoreManager : IStoreManager, IAdManager
{
	/// <summary>
	/// Replaced by a new list on each successful catalog load, so an enumerable taken from
	/// Adventures earlier still holds the old items.
	/// </summary>
	private List<CatalogItemModel> m_adventures = new List<CatalogItemModel>();
	private List<BundleItemModel> m_bundles = new List<BundleItemModel>();

	/// <summary>
	/// Sent as is in the catalog request, so it must be set before LoginComplete fires to pick the
	/// catalog for that login.
	/// </summary>
	public string CurrentCatalogVersion { get; set; }

	/// <summary>
	/// Set by the first load attempt, whether it succeeds or fails, and never cleared;
	/// IsStoreOnline says which.
	/// </summary>
	public bool IsStoreLoaded { get; private set; }

	public bool IsStoreOnline { get; private set; }

	public IEnumerable<CatalogItemModel> Adventures
	{
		get { return m_adventures; }
	}

	public IList<BundleItemModel> Bundles
	{
		get { return m_bundles; }
	}

	/// <summary>
	/// Always false; a ShowRewardedVideo request only logs a line in ShowRewardedVideoHandler.
	/// </summary>
	public bool RewardedVideoAvailable
	{
		get { return false; }
	}

	/// <summary>
	/// Store loading and ownership refresh hang on the listeners added here, so this runs before
	/// the login that should load the store.
	/// </summary>
	public void Initialize()
	{
		Provider.Register<IAdManager>(this);
		PlayFabSignals.LoginComplete.AddListener(LoadStore);
		PlayFabSignals.InventoryUpdated.AddListener(InventoryUpdatedHandler);
		ViewSignals.ShowRewardedVideo.AddListener(ShowRewardedVideoHandler);
	}

	public void PurchaseItemWithCurrencyPrimary(CatalogItemModel item, Action<ActionAttemptResult> callback)
	{
		var request = new PurchaseItemRequest { ItemId = item.StoreItemId, VirtualCurrency = PlayFabSessionData.TicketsCode, Price = item.CurrencyPrimaryCost };
		PlayFabClientAPI.PurchaseItem(request, result =>
		{
			// The flag is set at once, without waiting for an inventory refresh. The caller is
			// told success only after UpdateAccountInfo answers, and the result r is ignored, so a
			// failed refresh still reports success.
			item.PlayerOwned = true;
			StoreSignals.SpentCurrencyPrimaryToPurchaseAdventure.Dispatch(item.StoreItemId, item.CurrencyPrimaryCost);
			Provider.Get<ILoginManager>().UpdateAccountInfo(r => callback.TryExecute(ActionAttemptResult.SuccessResult()));
		}, error => PurchaseFailed(error, callback));
	}

	public void SubtractUserCurrencySecondary(int amount, Action<ActionAttemptResult> callback)
	{
		// Subtracts secondary currency directly, with no catalog item. The returned balance is
		// stored under its currency code before the profile is rebuilt from session data.
		var request = new SubtractUserVirtualCurrencyRequest { VirtualCurrency = PlayFabSessionData.FreePlayCode, Amount = amount };
		PlayFabClientAPI.SubtractUserVirtualCurrency(request, result =>
		{
			PlayFabSessionData.UserCurrency[result.VirtualCurrency] = result.Balance;
			Provider.Get<IUserSystem>().UpdateLoggedInUserProfile(PlayFabSessionData.UserAccountInfo);
			callback.TryExecute(ActionAttemptResult.SuccessResult());
		}, error => PurchaseFailed(error, callback));
	}

	public void PurchaseBundle(BundleItemModel bundle, Action<ActionAttemptResult> callback)
	{
		// Any positive real-money price makes this a real-money sale. For example, RealCost 199
		// with CurrencyPrimaryCost 50 charges 199 in RealMoneyCode and ignores the 50. A bundle
		// with neither price is sold for 0 in tickets.
		var realMoney = bundle.RealCost > 0;
		var request = new PurchaseItemRequest
		{
			ItemId = bundle.StoreItemId,
			VirtualCurrency = realMoney ? PlayFabSessionData.RealMoneyCode : PlayFabSessionData.TicketsCode,
			Price = realMoney ? bundle.RealCost : bundle.CurrencyPrimaryCost
		};
		PlayFabClientAPI.PurchaseItem(request, result =>
		{
			if (realMoney)
			{
				// Only real-money bundles dispatch a signal. Ticket bundles, unlike adventures,
				// set no ownership flag.
				StoreSignals.SpentRealMoneyForBundleItem.Dispatch(bundle);
			}
			Provider.Get<ILoginManager>().UpdateAccountInfo(r => callback.TryExecute(ActionAttemptResult.SuccessResult()));
		}, error => PurchaseFailed(error, callback));
	}

	private void LoadStore()
	{
		PlayFabClientAPI.GetCatalogItems(new GetCatalogItemsRequest { CatalogVersion = CurrentCatalogVersion }, result =>
		{
			PlayFabSessionData.Catalog = result.Catalog;
			// The two filters split on the same class test, so each catalog item lands in exactly
			// one of the two lists.
			m_adventures = result.Catalog.Where(t => t.ItemClass == PlayFabSessionData.AdventureItemClass).Select(BuildAdventure).ToList();
			m_bundles = result.Catalog.Where(t => t.ItemClass != PlayFabSessionData.AdventureItemClass).Select(BuildBundle).ToList();
			StoreLoaded(true);
		}, error =>
		{
			PlayFabErrorHandler.HandlePlayFabError(error);
			// A failed load still marks the store loaded, so listeners go on. The lists keep what
			// they held: empty before any success, or the previous catalog.
			StoreLoaded(false);
		});
	}

	private void StoreLoaded(bool isOnline)
	{
		// Both flags are set before the dispatch so listeners read the new state.
		IsStoreOnline = isOnline;
		IsStoreLoaded = true;
		StoreSignals.StoreLoaded.Dispatch();
	}

	private CatalogItemModel BuildAdventure(CatalogItem item)
	{
		var customData = JSONNode.Parse(item.CustomData);
		return new CatalogItemModel
		{
			StoreItemId = item.ItemId,
			Title = item.DisplayName,
			Description = item.Description,
			CoverImage = customData["CoverImage"].Value,
			Author = customData["Author"].Value,
			AdditionalInfo = customData["AdditionalInfo"].Value,
			IpId = customData["IpId"].Value,
			CurrencyPrimaryCost = Price(item.VirtualCurrencyPrices, PlayFabSessionData.TicketsCode),
			SinglePlayCurrencySecondaryCost = Price(item.VirtualCurrencyPrices, PlayFabSessionData.FreePlayCode),
			PlayerOwned = IsOwned(item.ItemId)
		};
	}

	private BundleItemModel BuildBundle(CatalogItem item)
	{
		// A catalog item without Bundle data gets 0 for both included amounts and so becomes
		// Vanity.
		var included = item.Bundle != null ? item.Bundle.BundledVirtualCurrencies : null;
		var bundle = new BundleItemModel
		{
			StoreItemId = item.ItemId,
			Title = item.DisplayName,
			Description = item.Description,
			RealCost = Price(item.VirtualCurrencyPrices, PlayFabSessionData.RealMoneyCode),
			CurrencyPrimaryCost = Price(item.VirtualCurrencyPrices, PlayFabSessionData.TicketsCode),
			CurrencyPrimaryIncluded = Price(included, PlayFabSessionData.TicketsCode),
			CurrencySecondaryIncluded = Price(included, PlayFabSessionData.FreePlayCode)
		};
		// Tickets take precedence. A bundle with 100 TX and 5 FP is Ticket, one with only FP is
		// Ebnis, and one with neither is Vanity.
		bundle.BundleType = bundle.CurrencyPrimaryIncluded > 0 ? BundleType.Ticket : bundle.CurrencySecondaryIncluded > 0 ? BundleType.Ebnis : BundleType.Vanity;
		return bundle;
	}

	private static int Price(Dictionary<string, uint> prices, string currencyCode)
	{
		uint price;
		// A missing dictionary or currency code yields 0. A uint above int.MaxValue turns negative
		// in the cast.
		return prices != null && prices.TryGetValue(currencyCode, out price) ? (int)price : 0;
	}

	private static bool IsOwned(string itemId)
	{
		// Any inventory entry with the same id counts. Each call scans the whole session
		// inventory.
		return PlayFabSessionData.UserInventory.Any(t => t.ItemId == itemId);
	}

	private void InventoryUpdatedHandler()
	{
		// Only adventures are re-marked; bundles carry no ownership flag.
		foreach (var adventure in m_adventures)
		{
			adventure.PlayerOwned = IsOwned(adventure.StoreItemId);
		}
	}

	private void ShowRewardedVideoHandler()
	{
		Debug.Log("No rewarded video is available.");
	}

	private static void PurchaseFailed(PlayFabError error, Action<ActionAttemptResult> callback)
	{
		PlayFabErrorHandler.HandlePurchaseError(error);
		// The error is logged before the caller hears failure with PlayFab's message.
		callback.TryExecute(new ActionAttemptResult { Success = false, ErrorMessage = error.ErrorMessage });
	}
}
