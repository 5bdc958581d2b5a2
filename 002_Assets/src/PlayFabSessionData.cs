/*
 * Holds the signed-in player's PlayFab session state in static fields shared across the client:
 * ids, catalog, store, inventory, currency balances and title data. Clear puts a new empty
 * instance into every collection instead of emptying the old one, so a list held elsewhere keeps
 * its old contents.
 */
using System.Collections.Generic;
using PlayFab.ClientModels;

public static class PlayFabSessionData
{
	public const string RealMoneyCode = "RM";
	public const string TicketsCode = "TX";
	public const string FreePlayCode = "FP";

	public const string AdventureItemClass = "Adventure";
	
	public static string PlayFabId;
	public static string SessionTicket;
	
	
	/// <summary>
	/// A missing currency dictionary or a missing key reads as zero instead of throwing.
	/// </summary>
	public static int Tickets { get { return UserCurrency != null && UserCurrency.ContainsKey(TicketsCode) ? UserCurrency[TicketsCode] : 0; } }
	public static int FreePlays { get { return UserCurrency != null && UserCurrency.ContainsKey(FreePlayCode) ? UserCurrency[FreePlayCode] : 0; } }
	

	public static List<CatalogItem> Catalog = new List<CatalogItem>();
	public static List<StoreItem> Store = new List<StoreItem>();
	
	public static List<ItemInstance> UserInventory = new List<ItemInstance>();
	public static Dictionary<string, int> UserCurrency = new Dictionary<string, int>();
	
	public static UserAccountInfo UserAccountInfo;
	
	public static Dictionary<string, string> TitleData;
	

	public static void Clear()
	{
		PlayFabId = string.Empty;
		SessionTicket = string.Empty;
        
		UserAccountInfo = null;
        
		Catalog = new List<CatalogItem>();
		Store = new List<StoreItem>();
        
		UserInventory = new List<ItemInstance>();
		UserCurrency = new Dictionary<string, int>();
        
		TitleData = new Dictionary<string, string>();
	}
}
