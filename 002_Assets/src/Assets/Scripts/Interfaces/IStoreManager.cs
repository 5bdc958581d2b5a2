using System;
using System.Collections.Generic;
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Core.Threading;

namespace Assets.Scripts.Interfaces
{
    /// <summary>
    /// The store: adventures and bundles of the current catalog version, and purchases with the
    /// player's currencies. StoreSignals.StoreLoaded fires once the catalog has been read.
    /// </summary>
    public interface IStoreManager
    {
        void Initialize();

        string CurrentCatalogVersion { set; }

        bool IsStoreLoaded { get; }

        bool IsStoreOnline { get; }

        IEnumerable<CatalogItemModel> Adventures { get; }

        IList<BundleItemModel> Bundles { get; }

        void PurchaseItemWithCurrencyPrimary(CatalogItemModel item, Action<ActionAttemptResult> callback);

        void SubtractUserCurrencySecondary(int amount, Action<ActionAttemptResult> callback);

        void PurchaseBundle(BundleItemModel bundle, Action<ActionAttemptResult> callback);
    }
}
