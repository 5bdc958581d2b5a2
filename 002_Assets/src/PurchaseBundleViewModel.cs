/*
 * Holds the display text for one store bundle and starts its checkout. The constructor picks a
 * content icon and amount by bundle type, then a cost icon and amount from whether the bundle has
 * a real-money price. Buy hands the bundle to the supplied callback before dispatching the
 * checkout signal.
 */
using System;
using NortaTec.Core.Extentions;
using NortaTec.Adventures.Data;
using NortaTec.Adventures.Data.AdventureEnums;
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Data.AdventureSignals;
using NortaTec.Adventures.Signals;

public class PurchaseBundleViewModel
{
    public BundleItemModel Bundle; 
	private readonly Action<BundleItemModel> _bundlePurchasedCallback;
    
    public PurchaseBundleViewModel(BundleItemModel bundle, string buttonTitle, Action<BundleItemModel> bundlePurchasedCallback)
    {
        Bundle = bundle;
        FullButtonText = buttonTitle;
        
        CostAmount = "None";
        ContentAmount = "0";

        _bundlePurchasedCallback = bundlePurchasedCallback;

        switch (bundle.BundleType)
        {
            case BundleType.CurrencyPrimary:
                BundleTypeIcon = "Tickets";
                // Only primary-currency bundles show contents; other types keep the content amount
                // "0".
                ContentAmount = string.Format("{0}", bundle.CurrencyPrimaryIncluded);
                break;
            default:
                BundleTypeIcon = "None";
                CostTypeIcon = "None";
                break;
        }


		if (bundle.RealCost > 0)
		{
			CostTypeIcon = "Dollars";
			// RealCost is divided by 100 and shown in the current culture's currency format with
			// two decimals, so 499 becomes 4.99 with the local currency symbol; a RealCost of 0 or
			// less falls back to the primary-currency price.
			CostAmount = string.Format("{0:C2}", (decimal)bundle.RealCost / 100);
		}
		else
		{
			CostTypeIcon = "CurrencyPrimary";
			CostAmount = string.Format("{0}", bundle.CurrencyPrimaryCost);
		}
    }


	#region Properties

	public string FullButtonText { get; private set; }

	public string CostAmount { get; private set; }

	public string ContentAmount { get; private set; }

	public string BundleTypeIcon { get; protected set; }

	public string CostTypeIcon { get; protected set; }

	#endregion Properties


	#region Commands

	public void Buy()
	{
		// The callback runs first, so its effects are in place before the checkout signal is
		// handled.
		_bundlePurchasedCallback.TryExecute(Bundle);

		StoreSignals.StartCheckoutForBundleItem.Dispatch(Bundle);
	}

	#endregion Commands
}
