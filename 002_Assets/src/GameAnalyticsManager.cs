/*
 * Turns game signals into GameAnalytics SDK events. On Awake it attaches one handler to each
 * store, adventure, navigation and character signal, then initializes the SDK. Real-money bundle
 * purchases become a business event plus resource source events for the currencies granted.
 * Currency and level-point spending become resource sink events. Adventure start, completion and
 * abandonment become progression events, while pause, resume, lobby views and character changes
 * become design events with colon-separated IDs. The handlers share no state beyond the string
 * constants.
 */
using UnityEngine;
using GameAnalyticsSDK;
using NortaTec.Adventures.Signals;
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Systems.AdventureRunner.Interfaces;
using NortaTec.Adventures.Data.AdventureEnums;
using NortaTec.Adventures.Data.AdventureSignals;

public class GameAnalyticsManager : MonoBehaviour
{
    // Our Store Catagory names
    public const string UsdCode = "USD";
    /// <summary>
    /// Passed as the cart type of every business event.
    /// </summary>
    public const string ShopCartTypeCode = "shop";
    /// <summary>
    /// Serves both as the resource currency name for tickets and as the item type reported for
    /// ticket bundles.
    /// </summary>
    public const string TicketsCode = "tickets";
    /// <summary>
    /// Resource currency name for the secondary currency, used in both source and sink events.
    /// </summary>
    public const string CurrencySecondaryCode = "freeplay";
    /// <summary>
    /// Currency name for level-point sink events.
    /// </summary>
    public const string LevelPointsCode = "levelPoints";

    // game analytics item types
    public const string CurrencyPrimaryItemType = "tickets";
    public const string CurrencySecondaryItemType = "freeplay";
    public const string VanityItemType = "vanity";
    public const string RewardedAdsItemType = "rewardedAds";
    public const string PurchaseItemType = "purchase";
    public const string FullAdventureItemType = "BuyFullAdventure";
    public const string CurrencySecondaryPlayItemType = "tryplayadventure";
    public const string MerchantItemType = "merchantItem";
    public const string AttributesItemType = "attributes";



    /// <summary>
    /// Subscription happens once, when Unity wakes this component.
    /// </summary>
    private void Awake()
    {
        RegisterForSignals();
    }


    private void RegisterForSignals()
    {
        // Business - In App Purchases
        StoreSignals.SpentRealMoneyForBundleItem.AddListener(SpentRealMoneyForBundleItemHandler);

        // Resource - EBs/Ebnis spent to play an occurrence
        StoreSignals.SpentCurrencySecondaryToPlayAdventure.AddListener(SpentCurrencySecondaryToPlayAdventureHandler);

        // Resource - Tickets Spent to purchase an occurrence
        StoreSignals.SpentCurrencyPrimaryToPurchaseAdventure.AddListener(SpentCurrencyPrimaryToPurchaseAdventureHandler);

        // Resource - Level Points Spent
        StoreSignals.SpentLevelPointsOnAttribute.AddListener(SpentLevelPointsOnAttributeHandler);

        // Progression - Pass/Fail Data on Adventures
        AdventureSignals.AdventureStarted.AddListener(AdventureStartedHandler);
        AdventureSignals.AdventureComplete.AddListener(AdventureCompleteHandler);
        AdventureSignals.AdventureAbandoned.AddListener(AdventureAbandonedHandler);
        
        AdventureSignals.AbandonPausedAdventure.AddListener(AbandonPausedAdventureHandler);
        AdventureSignals.AdventurePaused.AddListener(AdventurePausedHandler);
        AdventureSignals.AdventureResumed.AddListener(AdventureResumedHandler);

        // View Count on Adventure Detail View
        NavigationSignals.NavigatedToAdventureDetails.AddListener(NavigatedToAdventureDetailsHandler);

        // Managing Characters - Create & Delete
        CharacterSignals.CharacterCreated.AddListener(CharacterCreatedHandler);
        CharacterSignals.CharacterDeleted.AddListener(CharacterDeletedHandler);

        // The SDK is initialized only after every listener has been attached.
        GameAnalytics.Initialize();
    }

    
    // EVENT PROCESSING

    private void NavigatedToAdventureDetailsHandler(string adventureId)
    {
        // Produces IDs such as "inAdvLobby:abc" for an adventure ID of abc.
        string eventID = string.Format("{0}:{1}", "inAdvLobby", adventureId);
        GameAnalytics.NewDesignEvent(eventID);
    }

    private void CharacterCreatedHandler(Character character)
    {
        // The race name forms the second part of the ID, e.g. "charCreated:Elf", so the character
        // and its Race must be non-null.
        string eventID = string.Format("{0}:{1}", "charCreated", character.Race.Name);
        GameAnalytics.NewDesignEvent(eventID);
    }

    private void CharacterDeletedHandler(Character character)
    {
        string eventID = string.Format("{0}:{1}", "charDeleted", character.Race.Name);
        GameAnalytics.NewDesignEvent(eventID);
    }

    private void AdventureResumedHandler(IAdventureContext context)
    {
        // The room count is read from the adventure's global attributes and cast to int, then sent
        // as the design event's numeric value.
        var roomNumber = (int)context.Adventure.Global.GetAttributeValueOrZero("VisitedRoomCount");
        string eventID = string.Format("{0}:{1}", "resume", context.Adventure.Id);
        GameAnalytics.NewDesignEvent(eventID, roomNumber);
    }

    private void AdventurePausedHandler(IAdventureContext context)
    {
        var roomNumber = (int)context.Adventure.Global.GetAttributeValueOrZero("VisitedRoomCount");
        string eventID = string.Format("{0}:{1}", "pause", context.Adventure.Id);
        GameAnalytics.NewDesignEvent(eventID, roomNumber);
    }

    private void AbandonPausedAdventureHandler(string adventureId, string characterId)
    {
        // Only IDs are available here, so the fail event carries 0 as its score instead of a room
        // count.
        GameAnalytics.NewProgressionEvent(GAProgressionStatus.Fail, adventureId, 0);

        string eventID = string.Format("{0}:{1}", "abandon", adventureId);
        GameAnalytics.NewDesignEvent(eventID);
    }

    private void AdventureAbandonedHandler(IAdventureContext context)
    {
        var roomNumber = (int)context.Adventure.Global.GetAttributeValueOrZero("VisitedRoomCount");
        // Here the visited room count is the fail event's score, and a separate abandon design
        // event follows with no value.
        GameAnalytics.NewProgressionEvent(GAProgressionStatus.Fail, context.Adventure.Id, roomNumber);

        string eventID = string.Format("{0}:{1}", "abandon", context.Adventure.Id);
        GameAnalytics.NewDesignEvent(eventID);
    }

    // just called when an adventure is finished
    private void AdventureCompleteHandler(IAdventureContext context)
    {
        var roomNumber = (int)context.Adventure.Global.GetAttributeValueOrZero("VisitedRoomCount");
        // Any status other than Succeeded is reported as Fail, not just an explicit failure.
        if (context.Status == CompleteAdventureStatus.Succeeded)
        {
            // The third argument is the character name, so progression is grouped by adventure ID
            // and then by character name.
            GameAnalytics.NewProgressionEvent(GAProgressionStatus.Complete, context.Adventure.Id, context.Character.Name);
        }
        else
        {
            GameAnalytics.NewProgressionEvent(GAProgressionStatus.Fail, context.Adventure.Id, context.Character.Name);
        }        
    }

    // occurance started - just called once when an adventure is started, Resume/Pause uses another signal
    private void AdventureStartedHandler(IAdventureContext context)
    {
        // Uses the same adventure ID and character name pair as completion, so start and end
        // events line up.
        GameAnalytics.NewProgressionEvent(GAProgressionStatus.Start, context.Adventure.Id, context.Character.Name);
    }

    // called after buying Tickets (hearts) for cash or buying new Story Packs for Adventure
    private void SpentRealMoneyForBundleItemHandler(BundleItemModel item)
    {
        // The bundle type picks the business event's item type; the store item ID is the item ID.
        string itemType = GetItemTypeFromBundleType(item.BundleType);

        // SDK Call
        GameAnalytics.NewBusinessEvent(UsdCode, (int)item.RealCost, itemType, item.StoreItemId, ShopCartTypeCode);

        // A source event is sent only for currencies the bundle actually grants, so a bundle with
        // neither yields just the business event.
        if (item.CurrencyPrimaryIncluded > 0)
        {
            GameAnalytics.NewResourceEvent(GAResourceFlowType.Source, TicketsCode, item.CurrencyPrimaryIncluded, PurchaseItemType, item.StoreItemId);
        }

        if (item.CurrencySecondaryIncluded > 0)
        {
            GameAnalytics.NewResourceEvent(GAResourceFlowType.Source, CurrencySecondaryCode, item.CurrencySecondaryIncluded, PurchaseItemType, item.StoreItemId);
        }
    }

    private string GetItemTypeFromBundleType(BundleType bundleType)
    {
        // Ticket maps to "tickets", Ebnis to "freeplay" and Vanity to "vanity"; any other bundle
        // type falls back to "purchase".
        switch (bundleType)
        {
            case BundleType.Ticket:
                return TicketsCode;
            case BundleType.Ebnis:
                return CurrencySecondaryItemType;
            case BundleType.Vanity:
                return VanityItemType;
            default:
                return PurchaseItemType;
        }
    }

    // called after spending level points on an attribute
    private void SpentLevelPointsOnAttributeHandler(int levelPointAmount)
    {
        // SDK Call
        GameAnalytics.NewResourceEvent(GAResourceFlowType.Sink, LevelPointsCode, levelPointAmount, AttributesItemType, AttributesItemType);
        // The sink above uses AttributesItemType as both item type and item ID, so individual
        // attributes are not told apart.
        Debug.Log("GameAnaltics: Sent SpentLevelPointsOnAttributeHandler");
    }

    // called after buying an adventure occurrence using hearts (tickets)
    private void SpentCurrencyPrimaryToPurchaseAdventureHandler(string adventureId, int currencyPrimaryAmount)
    {
        // SDK Call
        GameAnalytics.NewResourceEvent(GAResourceFlowType.Sink, TicketsCode, currencyPrimaryAmount, FullAdventureItemType, adventureId);
        // The adventure ID is the sink's item ID, so ticket spending is broken down per adventure.
        Debug.Log("GameAnaltics: Sent SpentCurrencyPrimaryToPurchaseAdventureHandler");
    }

    // called after buying FreePlay for Adventure
    private void SpentCurrencySecondaryToPlayAdventureHandler(string adventureId, int currencySecondaryAmount)
    {
        // SDK Call
        GameAnalytics.NewResourceEvent(GAResourceFlowType.Sink, CurrencySecondaryCode, currencySecondaryAmount, CurrencySecondaryPlayItemType, adventureId);
        // Same pattern as the ticket purchase, using the secondary currency and the try-play item
        // type.
        Debug.Log("GameAnaltics: Sent SpentcurrencySecondaryToPlayAdventureHandler");
    }
}
