/*
 * Declares shared store signals for the store loading and for bundle checkout and real-money
 * spending, each with its BundleItemModel. Purchase completion carries a bool and a string.
 * Currency and level-point spending or gains carry an int amount, and the two adventure currency
 * signals also carry a string.
 */
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Core.Signals;

namespace NortaTec.Adventures.Signals
{
    public static class StoreSignals
    {
        public static Signal StoreLoaded = new Signal();

        public static Signal<BundleItemModel> SpentRealMoneyForBundleItem = new Signal<BundleItemModel>();

        public static Signal<BundleItemModel> StartCheckoutForBundleItem = new Signal<BundleItemModel>();

        public static Signal<bool, string> CompletedPurchaseStatus = new Signal<bool, string>();

        public static Signal<string, int> SpentCurrencySecondaryToPlayAdventure = new Signal<string, int>();

        public static Signal<string, int> SpentCurrencyPrimaryToPurchaseAdventure = new Signal<string, int>();

        public static Signal<int> GainedCurrencySecondaryForRewardedAd = new Signal<int>();

        public static Signal<int> SpentLevelPointsOnAttribute = new Signal<int>();
    }
}
