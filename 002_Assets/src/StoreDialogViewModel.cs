/*
 * Builds what a store dialog shows: bundle lists made from the store manager's bundles, the
 * current user's two currency balances, rewarded-ad availability and online status. The
 * constructor reads each value through Provider, subscribes to heartbeat and video-ad signals, and
 * reports an "InStore" navigation event; CloseDialog removes both listeners. Every bundle view
 * model gets BundlePurchasedCallback, so a purchase made from any row runs through the store
 * manager here. When a heartbeat reports offline, an offline notice is shown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NortaTec.Adventures.Data.AdventureEnums;
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Signals;
using NortaTec.Adventures.Systems.User.Interfaces;
using NortaTec.Core.Services;
using NortaTec.Core.Threading;
using Assets.Scripts.Interfaces;
using Assets.Signals;
using Assets.ViewModels.Dialogs;

/// <summary>
/// Holds a title and a list of bundle rows for one section of the store.
/// </summary>
public class StoreBundleGroupViewModel
{
    public StoreBundleGroupViewModel()
    {
        
    }
    public String Title { get; set; }

	public List<PurchaseBundleViewModel> Bundles { get; set; }
}

public class StoreDialogViewModel : OkDialogViewModel
{
    public StoreBundleGroupViewModel GemBundleGroup;
    public StoreBundleGroupViewModel FreePlayBundleGroup;
    public StoreBundleGroupViewModel VanityBundleGroup;
    public StoreBundleGroupViewModel AllBundleGroup;

    private readonly Action m_callback;
    private bool m_didPurchase = false;

    /// <summary>
    /// The callback goes to the base OK dialog and is also kept in m_callback.
    /// </summary>
    public StoreDialogViewModel(string title, Action callback) : base(title, string.Empty, "OK", callback)
    {
        Title = title;
        m_callback = callback;

        RewardedAdAvailable = Provider.Get<IAdManager>().RewardedVideoAvailable;

        User = Provider.Get<IUserSystem>().CurrentUserProfile;

        // Bundles are built once, here; later changes to the store manager's list are not picked
        // up.
        SetBundles(Provider.Get<IStoreManager>().Bundles);

        IsOnline = Provider.Get<IStoreManager>().IsStoreOnline;

        HeartbeatSignals.HeartbeatOnlineUpdated.AddListener(HeartbeatHandler);
        SettingsSignals.VideoAdAvailable.AddListener(VideoAdAvailableHandler);


        NavigationSignals.ScreenNavigation.Dispatch(new Dictionary<string, object>()
        {
            { "InStore", DateTime.UtcNow },
        });
    }

    /// <summary>
    /// The signal listeners end with the dialog, so a closed store no longer reacts to them.
    /// </summary>
    protected override void CloseDialog(Action action)
    {
        HeartbeatSignals.HeartbeatOnlineUpdated.RemoveListener(HeartbeatHandler);
        SettingsSignals.VideoAdAvailable.RemoveListener(VideoAdAvailableHandler);
        base.CloseDialog(action);
    }

    void VideoAdAvailableHandler(bool rewardedAdAvailable)
    {
        RewardedAdAvailable = rewardedAdAvailable;
    }
    /// <summary>
    /// Each heartbeat that reports offline opens another offline dialog, so repeated offline
    /// heartbeats stack notices.
    /// </summary>
    void HeartbeatHandler(bool isOnline)
    {
       this.IsOnline = isOnline;
        if (!this.IsOnline)
        { OfflineClick(); }
    }


	public string Error { get; private set; }

    public List<PurchaseBundleViewModel> AvailableGemBundles { get; private set; }
    public List<PurchaseBundleViewModel> AvailableHeartBundles { get; private set; }
	public List<PurchaseBundleViewModel> AllAvailableBundles { get; private set; }

    public bool RewardedAdAvailable { get;  private set; }
    public bool IsOnline { get; private set; }
    public UserProfile User { get; set; }

    /// <summary>
    /// Returns an empty string when there is no user profile, so a binding shows a blank instead of
    /// throwing.
    /// </summary>
    public string CurrentTickets
    {
        get
        {
            if (this.User != null)
            {
                return this.User.CurrentCurrencyPrimary.ToString();
            }

            return String.Empty;
        }
    }

    public string CurrentFreeTrials
    {
        get
        {
            if (this.User != null)
            {
                return this.User.CurrentCurrencySecondary.ToString();
            }

            return String.Empty;
        }
    }


    /// <summary>
    /// Must run after both groups are assigned in SetBundles, or the group references are null.
    /// </summary>
    private void BuildBundles()
    {
        AvailableGemBundles = this.GemBundleGroup.Bundles;
        AllAvailableBundles = this.AllBundleGroup.Bundles;
    }


    /// <summary>
    /// The gem group keeps only Gems bundles and labels them with RealCost in hundredths; for
    /// example, 499 becomes 4.99, formatted as currency with two decimals in the current culture.
    /// </summary>
    private void SetBundles(IList<BundleItemModel> bundles)
    {
        this.GemBundleGroup = new StoreBundleGroupViewModel()
        {
            Title = "Ticket",
            Bundles = bundles.Where(t => t.BundleType == BundleType.Gems)
                .Select(t => new PurchaseBundleViewModel(t, string.Format("Buy {0} for {1:C2}", t.Title, (decimal)t.RealCost / 100), BundlePurchasedCallback))
                .ToList()
        };


        // The all-bundles group keeps every bundle in input order, including gem bundles, labelled
        // with its primary-currency cost.
        this.AllBundleGroup = new StoreBundleGroupViewModel();
        this.AllBundleGroup.Bundles = new List<PurchaseBundleViewModel>();

        for (int b = 0; b < bundles.Count; b++)
        {
            this.AllBundleGroup.Bundles.Add(new PurchaseBundleViewModel(bundles[b], String.Format("Buy {0} for {1} stuff", bundles[b].Title, bundles[b].CurrencyPrimaryCost), BundlePurchasedCallback));
        }

        BuildBundles();
    }

    public void BundlePurchasedCallback(BundleItemModel bundleToPurchase)
    {
        Provider.Get<IStoreManager>().PurchaseBundle(bundleToPurchase, (ActionAttemptResult r) =>
        {

            if (r.Success)
            {
                m_didPurchase = true;

                // A bundle that grants primary currency shows the gain; otherwise one that costs
                // it shows the cost as negative, for example 50 shows -50. A bundle with neither
                // shows no text.
                if (bundleToPurchase.CurrencyPrimaryIncluded > 0)
                {
                    ViewSignals.FloatValueText.Dispatch("TX", (float)bundleToPurchase.CurrencyPrimaryIncluded);
                }
                else if (bundleToPurchase.CurrencyPrimaryCost > 0)
                {
                    ViewSignals.FloatValueText.Dispatch("TX", (float)(-bundleToPurchase.CurrencyPrimaryCost));
                }
            }
            else
            {
            }
        });
    }

    public void OfflineClick()
    {
        // The dialog's callback does nothing.
        ViewSignals.ShowDialog.Dispatch(new OkDialogViewModel("Currently Offline", "You appear to be offline, in order to successfully complete this activity, you must be online.",() =>
        {
            return;
            
        }));
    }
    
    /// <summary>
    /// Dispatches the video signal without checking RewardedAdAvailable, then records an
    /// "InWatchAd" navigation event with the UTC time.
    /// </summary>
    public void ShowRewardedVideo()
    {
        ViewSignals.ShowRewardedVideo.Dispatch();
        NavigationSignals.ScreenNavigation.Dispatch(new Dictionary<string, object>()
        {
            { "InWatchAd", DateTime.UtcNow },
        });
    }
}
