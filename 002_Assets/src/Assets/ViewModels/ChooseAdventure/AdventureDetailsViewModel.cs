/*
 * Backs the details screen for one catalog adventure: it works out which of the buy, play and
 * free-trial actions apply, exposes them as commands, and routes a chosen action to the right
 * start or resume signal. Construction reads the user's profile and the store status, asks for
 * fresh account info whose callback later fills in the free-trial command, and subscribes weakly
 * to login and heartbeat signals. Play, purchase and free-trial commands all pass through
 * LetsPrepare, which may first ask to abandon another paused adventure, and then through LetsPlay,
 * which picks preview, shared or catalog handling. A shared adventure missing in memory is loaded
 * from a temp file or downloaded first.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Assets.Scripts.Interfaces;
using Assets.ViewModels.Common;
using Assets.ViewModels.Dialogs;
using Assets.ViewModels.Interfaces;
using Assets.Signals;
using AzureStorageClient;
using AzureStorageClient.Shared;
using SimpleBind.EventBinding;
using NortaTec.Adventures.Data;
using NortaTec.Adventures.Data.AdventureEnums;
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Data.AdventureSignals;
using NortaTec.Adventures.Data.DataPersistance;
using NortaTec.Adventures.Data.DataPersistance.Interfaces;
using NortaTec.Adventures.Systems.User.Interfaces;
using NortaTec.Adventures.Signals;
using NortaTec.Core.Services;
using NortaTec.Core.Signals;
using NortaTec.Core.Threading.Interfaces;
using UnityEngine;
using NortaTec.Core.ErrorHandling;
using NortaTec.Core.Extentions;
using NortaTec.Adventures.Data.CloudDataManagement;

namespace Assets.ViewModels.ChooseAdventure
{
    public class AdventureDetailsViewModel
    {
        private readonly Character m_currentCharacter;
        private readonly bool m_isInProgress;
        /// <summary>
        /// Cleared once the player agrees to abandon the other paused adventure, so later play
        /// attempts on this screen skip that dialog.
        /// </summary>
        private bool m_isOtherInProgress;
        private readonly INavigationContainer m_parent;
        /// <summary>
        /// Starts armed so the first offline call, including the one in the constructor, reads the
        /// cache file; CheckForOfflineAndNotCachedMode flips this and the next flag together.
        /// </summary>
        private bool firstOfflineCheck = true;
        private bool checkedSinceLastOnline;
        

        /// <summary>
        /// isInProgress marks this adventure as paused and resumable; isOtherInProgress marks a
        /// different paused adventure that must be abandoned before this one can start.
        /// </summary>
        public AdventureDetailsViewModel(CatalogItemModel catalogInfo, INavigationContainer parent, Character currentCharacter, bool isInProgress, bool isOtherInProgress)
        {
            AdventureCatalog = catalogInfo;
            m_currentCharacter = currentCharacter;
            m_isInProgress = isInProgress;
            m_isOtherInProgress = isOtherInProgress;

            // Variables initialized from provided data
            ReadyToPlay = catalogInfo.PlayerOwned || isInProgress;
            // Owned or in-progress adventures can be played, so buying is offered only for the
            // rest; being offline below clears it too, but only here, since the heartbeat handler
            // never touches ReadyToBuy.
            ReadyToBuy = !ReadyToPlay;
            // Can be null before login; CurrentTickets and CurrentFreeTrials then show empty text
            // until the login handler replaces it.
            User = Provider.Get<IUserSystem>().CurrentUserProfile;

            // Refreshes User when a login completes, because the profile read a few lines below
            // can be missing at construction. Held weakly, as is the heartbeat listener below, so
            // a details screen that is left can be released.
            NortaTec.Adventures.Data.AdventureSignals.UserSignals.UserLoggedIn.AddWeakListener(UserLoggedInHandler);
            // Getting the user's ecurrency number
            updateCurrencySecondary();
            
            // Saving a reference of the parent object
            m_parent = parent;
            
            // Logic to check for broken cached assets and whether or not we have an internet connection
            IsOnline = Provider.Get<IStoreManager>().IsStoreOnline;
            // Needs IsOnline and ReadyToPlay set first, since the check reads both: an unowned
            // adventure opened offline counts as not cached even if its file exists.
            IsOfflineAndNotCached = CheckForOfflineAndNotCachedMode();
            if (!IsOnline)
            {
                ReadyToBuy = false;
            }

            // We need to strictly monitor online/offline status in order to dynamically update the view according to the current status.
            HeartbeatSignals.HeartbeatOnlineUpdated.AddWeakListener(HeartbeatOnlineUpdatedHandler);
            
            // Setting up dynamic view variables
            Header = new CommonHeaderViewModel
            {
                BackCommand = new Command("Back to Adventure Library", parent.GoBack),
                Title = catalogInfo.Title
            };
            
            // Using a terniary operator to dynamically set the play button's text for strings
            var playButtonString = m_isInProgress ? "Resume Game" : "Select Character";
            // A positive price gives a label such as "Purchase - 250"; a free item reuses the play
            // label instead.
            var purchaseButtonString = catalogInfo.CurrencyPrimaryCost > 0 ? 
                string.Format("Purchase - {0}", catalogInfo.CurrencyPrimaryCost) :
                playButtonString;
            
            // The new screen gets the same parent, so its Back command returns here through
            // parent.GoBack.
            MoreInfoCommand = new Command("More about the Adventure", () =>
            {
                parent.GoForward(new AdventureMoreInfoViewModel(catalogInfo, parent));
            });

            PurchaseCommand = new Command(purchaseButtonString, ExecutePurchase, null);
            PlayCommand = new Command(playButtonString, ExecutePlay, null);
            
            TrophyRoomCommand = new Command("Visit Trophy Room", () =>
            {
                parent.GoForward(new TrophyRoomViewModel(AdventureCatalog.StoreItemId, AdventureCatalog.Title, parent));
            });
            
            RechargeCoolDown = new Command("Recharge Character", ExecuteRechargeCharacter, null);
            // Announces the screen twice: once with just the item id, once as a generic screen
            // event carrying a UTC timestamp under "InAdventureLobby".
            NavigationSignals.NavigatedToAdventureDetails.Dispatch(catalogInfo.StoreItemId);
            var args = new Dictionary<string, object>
            {
                {"InAdventureLobby", DateTime.UtcNow},
                {"AdventureId", catalogInfo.StoreItemId}
            };
            NavigationSignals.ScreenNavigation.Dispatch(args);

            // Local function, called earlier in the constructor; the account refresh finishes
            // later, so ReadyToFreePlay and PlayForFreeCommand stay unset until a successful
            // result arrives, and a failed refresh leaves them unset.
            void updateCurrencySecondary()
            {
                // Getting the user's latest currencySecondary value
                Provider.Get<ILoginManager>().UpdateAccountInfo(result =>
                {
                    if (result.Success)
                    {
                        var currentUserProfile = Provider.Get<IUserSystem>().CurrentUserProfile;
                        // Reads ReadyToPlay at callback time, so a purchase that completed first
                        // turns free play off. Example: 3 trials on an unowned adventure gives
                        // true and the label "3 Trials Left"; 0 trials gives false.
                        ReadyToFreePlay = currentUserProfile.CurrentCurrencySecondary > 0 && !ReadyToPlay;
                        var playFreeButtonString = $"{currentUserProfile.CurrentCurrencySecondary} Trials Left";
                        PlayForFreeCommand = new Command(playFreeButtonString, ExecutePlayWithCurrencySecondary, null);
                    }
                });
            }
        }

        public CatalogItemModel AdventureCatalog { get; private set; }

        public CommonHeaderViewModel Header { get; private set; }

        public Command MoreInfoCommand { get; private set; }   
        public Command PlayForFreeCommand { get; private set; }
        public Command PurchaseCommand { get; private set; }
        public Command PlayCommand { get; private set; }
        public Command TrophyRoomCommand { get; private set; }
        public Command RechargeCoolDown { get; private set; }

        public bool ReadyToPlay { get; private set; }
        public bool ReadyToBuy { get; private set; }
        public bool ReadyToFreePlay { get; private set; }
        public bool IsOnline { get; private set; }
        public bool IsOfflineAndNotCached { get; private set; }

        public UserProfile User { get; set; }
        public string CurrentTickets => User != null ? User.CurrentCurrencyPrimary.ToString() : String.Empty;
        public string CurrentFreeTrials => User != null ? User.CurrentCurrencySecondary.ToString() : String.Empty;
     
  
        /// <summary>
        /// Replaces User with the profile current at login, so the ticket and trial strings follow
        /// the logged-in account.
        /// </summary>
        private void UserLoggedInHandler(bool autoLogin)
        {
            ProfileTimer.Mark("AdventureDetailsViewModel.UserLoggedInHandler");
            User = Provider.Get<IUserSystem>().CurrentUserProfile;
            if(User != null && User.CurrentCharacterGuid == Guid.Empty)
            {
                User.CurrentCharacterGuid = Guid.Empty;
            }
        }

        /// <summary>
        /// Online always returns false and re-arms the check. The cache file is checked once per
        /// spell offline; later offline calls in the same spell return the previous result.
        /// </summary>
        private bool CheckForOfflineAndNotCachedMode()
        {
            // This logic is used to prevent the tiny chance that the user launches the game without the internet, remains offline continuously, backs out of library, then re-enters.
            // This would lead to them having a broken adventure in their library and no way to refresh adventures to fix it.
            // This logic block forces a check to see if the adventure's data is missing when the
            if (IsOnline)
            {
                // If we go back online, we will re-check the next time we are offline.
                firstOfflineCheck = true;
                checkedSinceLastOnline = false;
                return false;
            }
            else if (firstOfflineCheck && !checkedSinceLastOnline)
            {
                // The one check for this offline spell is used up before the file is touched, so
                // repeated offline heartbeats do not hit the disk again.
                firstOfflineCheck = false;
                checkedSinceLastOnline = true;
                var cachePath = FindCachePathForCurrentAdventure();
                var fileMissing = !File.Exists(cachePath);
                // Example: an owned adventure with its .lua file present gives false; a missing
                // file, or an adventure neither owned nor in progress, gives true.
                return fileMissing || !ReadyToPlay;
            }
            else
            {
                // Offline again after the one check: the stored result is kept, so the flag cannot
                // change until the connection returns.
                return IsOfflineAndNotCached;
            }
        }

        /// <summary>
        /// This method finds the path of the current AdventureCatalog adventure.
        /// </summary>
        /// <returns>string representing the path to cached adventure.</returns>
        private string FindCachePathForCurrentAdventure()
        {
            // The adventure script is expected in the IP's adventure cache folder as StoreItemId
            // plus ".lua"; its presence is what the offline check tests.
            var cachePath = Provider.Get<ICacheManager>().GetIpDataCachePath(AdventureCatalog.IpId, AssetType.Adventure);
            var fullPath = Path.Combine(cachePath, AdventureCatalog.StoreItemId + ".lua");
            return fullPath;
        }

        /// <summary>
        /// IsOnline must be set before the check, which branches on it; coming online therefore
        /// always clears IsOfflineAndNotCached.
        /// </summary>
        private void HeartbeatOnlineUpdatedHandler(bool isOnline)
        {
            IsOnline = isOnline;
            IsOfflineAndNotCached = CheckForOfflineAndNotCachedMode();
        }

        private void LetsPrepare(bool playWithCurrencySecondary)
        {
            ProfileTimer.Mark($"AdventureDetailsViewModel.LetsPrepare - {AdventureCatalog.StoreItemId}");
            // A different paused adventure blocks starting this one; the player must confirm
            // abandoning it, and declining leaves everything as it was.
            if (m_isOtherInProgress)
            {
                ViewSignals.ShowDialog.Dispatch(new YesNoDialogViewModel(
                    "Abandon Previous Adventure?",
                    "There is currently another adventure paused. Do you wish to abandon that adventure in order to start this one?",
                    () =>
                    {
                        NavigationSignals.AbandonPausedAdventure.Dispatch();
                        m_isOtherInProgress = false;
                        // After abandoning, the flag picks the same path the branches below take
                        // without a dialog: trial spending or a direct play.
                        if (playWithCurrencySecondary)
                        {
                            PlayWithCurrencySecondary();   
                        }
                        else
                        {
                            LetsPlay();
                        }
                    }, () =>
                    {
                        // Do Nothing
                    }));
            }
            else if (playWithCurrencySecondary)
            {
                PlayWithCurrencySecondary();
            }
            else
            {
                LetsPlay();
            }
        }

        private void LetsPlay()
        {
            ProfileTimer.Mark($"AdventureDetailsViewModel.LetsPlay - {AdventureCatalog.StoreItemId}");
            // Preview is tested before shared, so an item flagged as both takes the preview path.
            if (AdventureCatalog.IsPreview)
            {
                LetsPlayPreviewAdventure();
            }
            else if (AdventureCatalog.IsShared)
            {
                LetsPlaySharedAdventure();
            }
            else
            {
                if (m_isInProgress)
                {
                    // A loaded adventure object is passed directly through the shared-attempt
                    // signal; without one the attempt is found by IP id and store id.
                    if (AdventureCatalog.Adventure != null)
                    {
                        NavigationSignals.ContinueLastSharedAdventureAttempt.Dispatch(AdventureCatalog.Adventure, m_currentCharacter);
                    }
                    else
                    {
                        NavigationSignals.ContinueLastAdventureAttemptByIpAndId.Dispatch(AdventureCatalog.IpId, AdventureCatalog.StoreItemId, m_currentCharacter);
                    }
                }
                else
                {
                    if (AdventureCatalog.Adventure != null)
                    {
                        NavigationSignals.StartNewSharedAdventureAttempt.Dispatch(AdventureCatalog.Adventure, m_currentCharacter);
                    }
                    else
                    {
                        // A new catalog adventure needs a character chosen first, so the flow
                        // moves to the character list instead of starting.
                        m_parent.GoForward(new ExistingCharactersViewModel(m_parent, AdventureCatalog, false));
                    }
                }
            }
        }

        private void LetsPlayPreviewAdventure()
        {
            ProfileTimer.Mark($"AdventureDetailsViewModel.LetsPlayPreviewAdventure - {AdventureCatalog.StoreItemId}");
            // Resuming a preview passes the catalog's Adventure object; a new preview run also
            // goes through character selection.
            if (m_isInProgress)
            {
                NavigationSignals.ContinueLastAdventureAttempt.Dispatch(AdventureCatalog.Adventure, m_currentCharacter);
            }
            else
            {
                m_parent.GoForward(new ExistingCharactersViewModel(m_parent, AdventureCatalog, false));
            }
        }

        private void LetsPlaySharedAdventure()
        {
            ProfileTimer.Mark($"AdventureDetailsViewModel.LetsPlaySharedAdventure - {AdventureCatalog.StoreItemId}");
            // LoadSharedAdventure calls back only after Adventure is set, so this re-entry takes
            // the else branch and does not loop; if loading fails an error dialog appears and
            // nothing starts.
            if (AdventureCatalog.Adventure == null)
            {
                LoadSharedAdventure(LetsPlaySharedAdventure);
            }
            else
            {
                if (m_isInProgress)
                {
                    NavigationSignals.ContinueLastSharedAdventureAttempt.Dispatch(AdventureCatalog.Adventure, m_currentCharacter);
                }
                else
                {
                    NavigationSignals.StartNewSharedAdventureAttempt.Dispatch(AdventureCatalog.Adventure, m_currentCharacter);
                }
            }
        }

        private void LoadSharedAdventure(Action onLoadedCallback)
        {
            ProfileTimer.Mark($"AdventureDetailsViewModel.LoadSharedAdventure - {AdventureCatalog.StoreItemId}");
            // Downloaded files are kept in Unity's temporary cache under the index's storage
            // filename, so a later attempt can load them without another download.
            var tempPath = Path.Combine(Application.temporaryCachePath, AdventureCatalog.PlayerAdventureIndex.StorageFilename);
            
            if(File.Exists(tempPath))
            {
                ProfileTimer.Mark($"AdventureDetailsViewModel.LoadSharedAdventure - File Exists Locally - {AdventureCatalog.StoreItemId}");
                AdventureCatalog.Adventure = Provider.Get<IDataPersistanceSystem>().LoadAdventure(tempPath);
                if (AdventureCatalog.Adventure != null)
                {
                    // The local branch runs the callback at once, on the calling thread.
                    onLoadedCallback.TryExecute();
                }
                else
                {
                    ViewSignals.ShowDialog.Dispatch(new OkDialogViewModel("Error", "Could not load adventure", null));
                }
            }
            else
            {
                Provider.Get<SharedAdventuresManager>().GetPlayerAdventure(AdventureCatalog.PlayerAdventureIndex, (r) =>
                {
                    ProfileTimer.Mark($"AdventureDetailsViewModel.LoadSharedAdventure - From CDN Complete - {AdventureCatalog.StoreItemId}");
                    if (r.Status == CallBackResult.Success)
                    {
                        // Written before loading because LoadAdventure reads from a path; this
                        // also makes the next call take the local branch.
                        File.WriteAllBytes(tempPath, r.Result);
                        AdventureCatalog.Adventure = Provider.Get<IDataPersistanceSystem>().LoadAdventure(tempPath);
                        if (AdventureCatalog.Adventure != null)
                        {
                            // The play step is posted to the main thread through the task manager
                            // rather than run inside the download callback.
                            Provider.Get<ITaskManager>().StartOnMain(() =>
                            {
                                onLoadedCallback.TryExecute();
                            });
                        }
                        else
                        {
                            ViewSignals.ShowDialog.Dispatch(new OkDialogViewModel("Error", "Could not load adventure", null));
                        }
                    }
                    else
                    {
                        // Failure shows the exception text from the result and changes nothing
                        // else, so the player can try again.
                        ViewSignals.ShowDialog.Dispatch(new OkDialogViewModel("Error", r.Exception.ToString(), null));
                    }
                });
            }
        }

// EVENT ACTIONS
        private void ExecutePlay()
        {
            ProfileTimer.Mark($"AdventureDetailsViewModel.ExecutePlay - {AdventureCatalog.StoreItemId}");
            LetsPrepare(false);
        }

        // Launches the premium currency purchase process
        private void ExecutePurchase()
        {
            // Purchases need the store online; offline, only an informational dialog is shown.
            if (!IsOnline)
            {
                ViewSignals.ShowDialog.Dispatch(new OkDialogViewModel("Currently Offline",
                    "You appear to be offline, in order to successfully complete this activity, you must be online.",
                    () => { }));
                return;
            }
                
            var userProfile = Provider.Get<IUserSystem>().CurrentUserProfile;
            // Example: 300 tickets and a 250 price asks for confirmation; a 0 price passes this
            // test at any balance and buys without asking; 100 tickets against 250 opens the store
            // dialog.
            if (userProfile.CurrentCurrencyPrimary >= AdventureCatalog.CurrencyPrimaryCost)
            {
                if(AdventureCatalog.CurrencyPrimaryCost > 0)
                {
                    ViewSignals.ShowDialog.Dispatch(new YesNoDialogViewModel("Purchase Adventure",
                        "Do you want to purchase " + AdventureCatalog.Title + " for " + AdventureCatalog.CurrencyPrimaryCost + " Tickets?",
                        () =>
                        {
                            PerformCurrencyPrimaryPurchase();
                        },
                        () => { }
                    ));
                }
                else
                {
                    PerformCurrencyPrimaryPurchase();
                }
            }
            else
            {
                // Not enough Tickets to buy the product
                Debug.Log("AdventureDetailsViewModel::ExecutePurchase() - Need to buy more tickets - launching store.");
                ViewSignals.ShowDialog.Dispatch(new StoreDialogViewModel("store", null));
            }
        }

        private void PerformCurrencyPrimaryPurchase()
        {
            // Only success changes state: the adventure becomes playable, free play is withdrawn,
            // and play starts at once, still through the abandon prompt if another adventure is
            // paused. A failed purchase does nothing here.
            Provider.Get<IStoreManager>().PurchaseItemWithCurrencyPrimary(AdventureCatalog, r =>
            {
                if (r.Success)
                {
                    ReadyToPlay = true;
                    ReadyToFreePlay = false;
                    LetsPrepare(false);
                }
            });
        } 
        
        private void ExecutePlayWithCurrencySecondary()
        {
            // Spending trials goes through the store, so offline only shows the same dialog as
            // purchasing.
            if (IsOnline)
            {
                LetsPrepare(true);
            }
            else
            {
                 ViewSignals.ShowDialog.Dispatch(new OkDialogViewModel("Currently Offline",
                     "You appear to be offline, in order to successfully complete this activity, you must be online.",
                    () => { }));
            }
        }

        private void ExecuteRechargeCharacter()
        {
        }
        
        private void PlayWithCurrencySecondary()
        {
            // A single play that costs nothing starts directly, with no dialog and no spend.
            if(AdventureCatalog.SinglePlayCurrencySecondaryCost == 0)
            {
                LetsPlay();
            }
            else
            {
                var userProfile = Provider.Get<IUserSystem>().CurrentUserProfile;
                // Example: a cost of 1 with 2 trials shows the confirm dialog, which spends and
                // then calls LetsPlay; with 0 trials nothing happens at all.
                if (userProfile.CurrentCurrencySecondary >= AdventureCatalog.SinglePlayCurrencySecondaryCost)
                {
                    ViewSignals.ShowDialog.Dispatch(new PlayAdventureWithHeartsViewModel(AdventureCatalog,
                                m_currentCharacter, LetsPlay));
                }
            }
        }
    }
}
