/*
 * Runs the whole program through TestProgram.Run for each test and drives the lobby, store,
 * settings, trophy room, hamburger menu and character list by calling the same view-model methods
 * and commands the views bind to. Results are read back from the view models, from services looked
 * up through the static Provider, and from files under the program's persistent path. Dialogs runs
 * a frame and then reads the binding contexts under the scene's "Dialogs" object, so it reflects
 * the state after that frame. The character-list test runs the program twice on one persistent
 * path to check what survives a restart.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using Assets.Scripts;
using Assets.Scripts.Interfaces;
using Assets.ViewModels;
using Assets.ViewModels.AdventureRunner;
using Assets.ViewModels.ChooseAdventure;
using Assets.ViewModels.Dialogs;
using Assets.ViewModels.Settings;
using Assets.ViewModels.TrophyRoom;
using Assets.Signals;
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Data.DataPersistance;
using NortaTec.Adventures.Data.DataPersistance.Interfaces;
using NortaTec.Adventures.Signals;
using NortaTec.Adventures.Systems.Achievements;
using NortaTec.Adventures.Systems.User.Interfaces;
using NortaTec.Core.Services;
using NortaTecAdventures.Tests.Assets;
using NortaTecAdventures.Tests.Program;
using SimpleBind.DataBinding;
using UnityEngine;
using Xunit;

namespace NortaTecAdventures.Tests.Lobby
{
    /// <summary>
    /// The lobby and menu jobs, each from the start, pressed as the views press them.
    /// </summary>
    public class LobbyJobsTests
    {
        [Fact]
        public void Lobby_ListsStoreItemsThenPreviews_FeaturesTheFirst_ZoomsAndOpensDetailsMoreInfoAndBack()
        {
            // With previews on, the catalogue holds two store items first, followed by two preview
            // entries.
            using (var program = TestProgram.Run(previews: true))
            {
                var lobby = (ChooseAdventureViewModel)program.App.TopLevelView;
                var ids = lobby.AdventureCatalogs.Select(t => t.Data.StoreItemId).ToList();
                // The store items are checked in order; the previews are sorted first, so their
                // order is not relied on.
                Assert.Equal(new[] { "cthulhu_store_harbour", "cthulhu_store_archive" }, ids.Take(2));
                Assert.Equal(new[] { "innsmouth", "miskatonic" }, ids.Skip(2).OrderBy(id => id));
                // The featured adventure is the very same data object as the first catalogue
                // entry.
                Assert.Same(lobby.AdventureCatalogs[0].Data, lobby.FeaturedAdventure);

                var preview = lobby.AdventureCatalogs.First(t => t.Data.StoreItemId == "innsmouth");
                preview.ZoomIn();
                // Zooming a template records it as the initial zoomed template; ZoomOut then
                // clears the flag on every template.
                Assert.True(lobby.IsInZoomedInMode);
                Assert.Same(preview, lobby.InitialZoomedTemplate);
                lobby.ZoomOut();
                Assert.False(lobby.IsInZoomedInMode);
                Assert.All(lobby.AdventureCatalogs, t => Assert.False(t.isZoomedIn));

                // The preview opens a details screen that is ready to play, so its play command
                // leads to character selection.
                preview.Select();
                var details = Assert.IsType<AdventureDetailsViewModel>(lobby.CurrentViewModel);
                Assert.True(details.ReadyToPlay);
                Assert.Equal("Select Character", details.PlayCommand.Name);
                details.MoreInfoCommand.Execute();
                // More info opens over the details screen; its back command returns to that same
                // details instance, and the details back command clears the screen.
                var moreInfo = Assert.IsType<AdventureMoreInfoViewModel>(lobby.CurrentViewModel);
                Assert.Same(preview.Data, moreInfo.AdventureCatalog);
                Assert.Equal("Shadow over the Harbour", moreInfo.Header.Title);
                moreInfo.Header.BackCommand.Execute();
                Assert.Same(details, lobby.CurrentViewModel);
                details.Header.BackCommand.Execute();
                Assert.Null(lobby.CurrentViewModel);

                // The featured store item is not owned, so its details offer a purchase priced at
                // 150.
                lobby.OnFeaturedAdventureClicked();
                var featured = Assert.IsType<AdventureDetailsViewModel>(lobby.CurrentViewModel);
                Assert.Equal("The Shadow over the Harbour", featured.Header.Title);
                Assert.True(featured.ReadyToBuy);
                Assert.Equal("Purchase - 150", featured.PurchaseCommand.Name);

                // A details screen that was left is let go.
                var left = OpenAndLeaveDetails(lobby);
                // WaitForPendingFinalizers after the collect lets finalization finish before
                // IsAlive is read; a false result means nothing in the lobby still holds the
                // screen that was left.
                GC.Collect();
                GC.WaitForPendingFinalizers();
                Assert.False(left.IsAlive);
            }
        }

        /// <summary>Opens and leaves the second adventure's details; held only by the result.</summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static WeakReference OpenAndLeaveDetails(ChooseAdventureViewModel lobby)
        {
            // GoBack first leaves the featured details that the test had open.
            lobby.GoBack();
            lobby.AdventureCatalogs[1].Select();
            var details = (AdventureDetailsViewModel)lobby.CurrentViewModel;
            details.Header.BackCommand.Execute();
            return new WeakReference(details);
        }

        [Fact]
        public void Store_OpensForTooFewTickets_BundlesAndTrialsAnswerUnpaid_DialogsEachOverAnActiveOverlay()
        {
            // Run without previews, so only store items are listed and the player has no tickets
            // and no trials.
            using (var program = TestProgram.Run())
            {
                var lobby = (ChooseAdventureViewModel)program.App.TopLevelView;
                lobby.OnFeaturedAdventureClicked();
                var details = (AdventureDetailsViewModel)lobby.CurrentViewModel;

                // With no trials left, the free-play command shows nothing.
                Assert.False(details.ReadyToFreePlay);
                Assert.Equal("0 Trials Left", details.PlayForFreeCommand.Name);
                details.PlayForFreeCommand.Execute();
                Assert.Empty(Dialogs<object>(program));

                // Purchasing with zero tickets opens the store dialog.
                details.PurchaseCommand.Execute();
                var store = Dialogs<StoreDialogViewModel>(program).Single();
                // Every child of Dialogs that carries an Image, the overlay behind a dialog, has
                // to be active while the store is shown.
                Assert.All(GameObject.Find("Dialogs").transform.Cast<Transform>().Select(t => t.gameObject).Where(o => o.GetComponent<UnityEngine.UI.Image>() != null), o => Assert.True(o.activeSelf));
                Assert.False(store.RewardedAdAvailable);
                Assert.Equal("0", store.CurrentTickets);
                Assert.Equal(new[] { "100 Tickets", "3 Free Plays" }, store.AllAvailableBundles.Select(b => b.Bundle.Title));
                // Of the two bundles, only the tickets bundle counts as a gem bundle.
                Assert.Equal("100 Tickets", store.AvailableGemBundles.Single().Bundle.Title);

                foreach (var bundle in store.AllAvailableBundles)
                {
                    bundle.Buy();
                }
                // No purchase goes through here, so both currencies stay at zero and the adventure
                // remains unplayable.
                Assert.Equal(0, Provider.Get<IUserSystem>().CurrentUserProfile.CurrentCurrencyPrimary);
                Assert.Equal(0, Provider.Get<IUserSystem>().CurrentUserProfile.CurrentCurrencySecondary);
                Assert.False(details.ReadyToPlay);
                store.OkCommand.Execute();
                Assert.Empty(Dialogs<object>(program));
                // The closed store no longer answers the heartbeat.
                HeartbeatSignals.HeartbeatOnlineUpdated.Dispatch(false);
                Assert.Empty(Dialogs<object>(program));

                // Offline with no previews: the store lists nothing, the lobby still finishes loading.
                Provider.Register<IStoreManager>(new StoreManager());
                var empty = new ChooseAdventureViewModel();
                // The store-loaded signal alone ends the initial load, even with nothing to
                // feature.
                StoreSignals.StoreLoaded.Dispatch();
                Assert.False(empty.IsDoingInitialLoad);
                Assert.Null(empty.FeaturedAdventure);

                // A destroyed dialog manager shows no more dialogs.
                UnityEngine.Object.DestroyImmediate(program.Start.GetComponent<DialogManager>());
                ViewSignals.ShowDialog.Dispatch(new OkDialogViewModel("Gone", "Nothing shows this.", () => { }));
                Assert.Empty(Dialogs<object>(program));
            }
        }

        [Fact]
        public void Settings_RegisterLogoutResetPasswordLoginThroughTheLoginManager_SoundToggleReachesTheEngineAndIsSaved()
        {
            using (var program = TestProgram.Run())
            {
                var lobby = (ChooseAdventureViewModel)program.App.TopLevelView;
                // Settings replaces the top-level view rather than opening as the lobby's current
                // view model.
                lobby.ShowSetting();
                var settings = Assert.IsType<SettingsViewModel>(program.App.TopLevelView);
                Assert.Equal("Login to Account", settings.LoginButtonText);

                settings.Register();
                var register = Dialogs<UserRegisterOnlyViewModel>(program).Single();
                register.Username = "keeper";
                register.Password = "secret";
                // Without an email the register dialog stays open and shows the error.
                register.Register();
                Assert.Equal("Username, Email and Password are required.", register.Error);
                register.Email = "keeper@example.com";
                // With username, email and password set, registering closes the dialog and
                // settings shows the new account.
                register.Register();
                Assert.Empty(Dialogs<object>(program));
                Assert.True(settings.IsRegisteredUser);
                Assert.Equal("keeper", settings.Username);
                Assert.Equal("Logout", settings.LoginButtonText);

                // Logging out asks for confirmation first; the yes command logs the user out.
                settings.LoginToggle();
                Dialogs<YesNoDialogViewModel>(program).Single().YesCommand.Execute();
                Assert.False(settings.IsRegisteredUser);

                settings.LoginToggle();
                Dialogs<UserLoginOnlyViewModel>(program).Single().ForgotPassword();
                var reset = Dialogs<ResetPasswordDialogViewModel>(program).Single();
                reset.Email = "stranger@example.com";
                // An unknown email leaves the reset dialog as the only dialog, showing the error.
                reset.ResetPassword();
                Assert.Equal("No account is registered with this email address.", reset.Error);
                Assert.Same(reset, Dialogs<object>(program).Single());
                reset.Email = "keeper@example.com";
                // A known email sets the confirmation text and closes the dialog; the view model
                // can still be read after it is closed.
                reset.ResetPassword();
                Assert.Equal("An e-mail to reset your password was sent to keeper@example.com.", reset.Text);
                Assert.Empty(Dialogs<object>(program));

                settings.LoginToggle();
                var login = Dialogs<UserLoginOnlyViewModel>(program).Single();
                login.Email = "keeper@example.com";
                login.Password = "wrong";
                // A wrong password keeps the login dialog open; the right one closes it and logs
                // the user in.
                login.Login();
                Assert.Equal("Invalid email address or password.", login.Error);
                login.Password = "secret";
                login.Login();
                Assert.Empty(Dialogs<object>(program));
                Assert.True(settings.IsRegisteredUser);

                Assert.False(settings.IsMuted);
                // Muting is passed to the sound engine as volume 0.
                settings.SoundToggle();
                Assert.True(settings.IsMuted);
                Assert.Equal(0f, SoundEngine.Instance.Volume);
                settings.Header.BackCommand.Execute();
                Assert.Same(lobby, program.App.TopLevelView);
                // Leaving settings saves them; the pattern allows any spacing around the equals
                // sign, and \b rejects a letter or digit directly after the 0.
                Assert.Matches(@"Volume\s*=\s*0\b", Provider.Get<IDataLoader>().LoadFileAsString(Path.Combine(program.PersistentPath, SettingsViewModel.SettingsFileName)));

                // A newly opened settings screen reads the saved mute back.
                lobby.ShowSetting();
                Assert.True(((SettingsViewModel)program.App.TopLevelView).IsMuted);
            }
        }

        [Fact]
        public void TrophyRoom_GlobalPerAdventureAndPerCharacter_WithDetail()
        {
            using (var program = TestProgram.Run(previews: true))
            {
                var lobby = (ChooseAdventureViewModel)program.App.TopLevelView;
                var profile = Provider.Get<IUserSystem>().CurrentUserProfile;
                // The character the profile marks as current, used for the unlock below.
                var character = Provider.Get<ICharacterManager>().Characters.Single(c => c.Guid == profile.CurrentCharacterGuid);

                lobby.ShowTrophyRoom();
                var global = Assert.IsType<TrophyRoomViewModel>(lobby.CurrentViewModel);
                Assert.Equal("All Trophies", global.Header.Title);
                Assert.Equal(new[] { "Shadow over the Harbour", "The Restricted Stacks" }, global.AvailableGlobalAchievements.Select(a => a.AdventureName));
                // The second adventure's first achievement is locked, so its date reads "Not
                // Found".
                var locked = global.AvailableGlobalAchievements[1].AvailableAchievements[0];
                Assert.True(locked.AchievementLocked);
                Assert.Equal("Not Found", locked.AchievementDate);
                // Selecting it opens the detail screen inside the trophy room; each back command
                // closes one level.
                locked.Select();
                var detail = Assert.IsType<AchievementDetailViewModel>(global.CurrentViewModel);
                Assert.True(detail.AchievementLocked);
                Assert.Equal("The Restricted Stacks", detail.AdventureName);
                detail.Header.BackCommand.Execute();
                Assert.Null(global.CurrentViewModel);
                global.Header.BackCommand.Execute();
                Assert.Null(lobby.CurrentViewModel);

                // As an adventure's achievement event does.
                var achievements = Provider.Get<IAchievementSystem>();
                // Unlocks the achievement directly for the current character.
                achievements.UnlockAchievement(achievements.GetAllAchievementByAdventure("innsmouth").Single(a => a.Name == "Deep One Slayer"), character);

                lobby.AdventureCatalogs.First(t => t.Data.StoreItemId == "innsmouth").Select();
                ((AdventureDetailsViewModel)lobby.CurrentViewModel).TrophyRoomCommand.Execute();
                var perAdventure = Assert.IsType<TrophyRoomViewModel>(lobby.CurrentViewModel);
                var unlocked = perAdventure.AvailableGlobalAchievements.Single().AvailableAchievements.Single(a => !a.AchievementLocked);
                Assert.Equal("Deep One Slayer", unlocked.AchievementName);
                // The unlock date is shown as today's local short date.
                Assert.Equal(DateTime.Now.ToShortDateString(), unlocked.AchievementDate);

                lobby.ShowCharacterSelect();
                var list = (ExistingCharactersViewModel)program.App.TopLevelView;
                // Opened from a character's details, the trophy room is titled with the
                // character's name and credits unlocked achievements to that character.
                list.AvailableCharacters.First(c => c.Data == character).Select();
                ((OutOfAdventureCharacterDetailsViewModel)list.CurrentViewModel).ViewAchievements();
                var perCharacter = Assert.IsType<TrophyRoomViewModel>(list.CurrentViewModel);
                Assert.Equal(character.Name + " Clues", perCharacter.Header.Title);
                Assert.Equal(character.Name, perCharacter.AvailableGlobalAchievements[0].AvailableAchievements.Single(a => !a.AchievementLocked).Data.AchievedByName);
            }
        }

        [Fact]
        public void HamburgerMenu_EnabledByTheLoginHook_HiddenAndShownByTheScreens()
        {
            using (var program = TestProgram.Run(previews: true))
            {
                var menu = Provider.Get<HamburgerMenuViewModel>();
                // Frames are run until the login hook has enabled the menu; it is visible from the
                // start.
                Frames.RunUntil(() => menu.isEnabled);
                Assert.True(menu.isVisible);

                var lobby = (ChooseAdventureViewModel)program.App.TopLevelView;
                // The details screen and the trophy room hide the menu, while going back and
                // opening settings show it again.
                lobby.AdventureCatalogs[0].Select();
                Assert.False(menu.isVisible);
                ((AdventureDetailsViewModel)lobby.CurrentViewModel).Header.BackCommand.Execute();
                Assert.True(menu.isVisible);

                lobby.ShowTrophyRoom();
                Assert.False(menu.isVisible);
                lobby.ShowSetting();
                Assert.True(menu.isVisible);
            }
        }

        [Fact]
        public void CharacterList_DefaultsListed_SelectDetailsStatsPlayDelete_AndACooldownSavedAndShown()
        {
            // The first run only records the path and Eleanor's guid, and saves a 600-second
            // cooldown for her stamped with the current UTC time.
            string persistent;
            Guid eleanor;
            using (var program = TestProgram.Run())
            {
                persistent = program.PersistentPath;
                Assert.Equal(new[] { "Eleanor Pike", "Jack Marlow" }, Provider.Get<ICharacterManager>().Characters.Select(c => c.Name).OrderBy(n => n));
                eleanor = Provider.Get<ICharacterManager>().Characters.First(c => c.Name == "Eleanor Pike").Guid;
                var stored = new CooldownManagerStoredData { LastTimeSaved = DateTime.UtcNow.ToString() };
                stored.TimeSpanPerOwners.Add(new TimeSpanPerOwner(eleanor.ToString(), "600"));
                Provider.Get<IDataPersistanceSystem>().Save(stored);
            }

            // The second run on the same persistent path loads the characters and the saved
            // cooldown.
            using (var program = TestProgram.Run(persistent))
            {
                var lobby = (ChooseAdventureViewModel)program.App.TopLevelView;
                lobby.ShowCharacterSelect();
                var list = Assert.IsType<ExistingCharactersViewModel>(program.App.TopLevelView);
                Assert.Equal(2, list.AvailableCharacters.Count);
                var jack = list.AvailableCharacters.Single(c => c.Name == "Jack Marlow");
                // Jack's stats are exposed as strings.
                Assert.Equal(new[] { "60", "12", "2", "6" }, new[] { jack.Athl, jack.Health, jack.DamageValueMin, jack.DamageValueMax });
                var cooldown = list.AvailableCharacters.Single(c => c.Data.Guid == eleanor).CooldownData.remainingTime;
                // Less than 600 seconds remain because time has passed since the cooldown was
                // saved; 500 leaves room for a slow run.
                Assert.InRange(cooldown.TotalSeconds, 500, 600);

                // A new snapshot still lists Eleanor in the cooldown file.
                Provider.Get<ICooldownManager>().SaveSnapshotOfCurrentSession();
                Assert.Contains(eleanor.ToString(), Provider.Get<IDataLoader>().LoadFileAsString(Path.Combine(persistent, "Characters", "CooldownManagerStoredData.lua")));

                jack.Select();
                var details = Assert.IsType<OutOfAdventureCharacterDetailsViewModel>(list.CurrentViewModel);
                // The health icon opens a stat dialog showing the character's health value.
                details.OnHealthIconClicked();
                var stat = Dialogs<StatDescriptionDialogViewModel>(program).Single();
                Assert.Equal("Health", stat.Title);
                Assert.Equal("12", stat.AttributeValue);
                stat.OkCommand.Execute();
                details.Header.BackCommand.Execute();
                Assert.Null(list.CurrentViewModel);

                // Play is called on the details object from the first selection; it sets the
                // lobby's selected character and returns to the lobby.
                jack.Select();
                details.Play();
                Assert.Same(lobby, program.App.TopLevelView);
                Assert.Equal("Jack Marlow", lobby.SelectedCharacter.Name);

                lobby.ShowCharacterSelect();
                // A save still waiting in the queue does not bring the deleted character back.
                Provider.Get<ICharacterManager>().SaveCharacter(jack.Data, null);
                jack.Delete();
                // The deletion only happens once the confirmation dialog's yes command runs.
                Dialogs<YesNoDialogViewModel>(program).Single().YesCommand.Execute();
                Assert.DoesNotContain(jack, list.AvailableCharacters);
                // The pause gives the queued save time to run before the file is checked.
                System.Threading.Thread.Sleep(800);
                Assert.False(File.Exists(Path.Combine(persistent, "Characters", jack.Data.Guid + ".lua")));

                list.Header.BackCommand.Execute();
                Assert.Same(lobby, program.App.TopLevelView);
            }
        }

        /// <summary>The view models of the dialogs the scene shows.</summary>
        private static T[] Dialogs<T>(TestProgram program) where T : class
        {
            // A frame is run first so that dialogs shown or closed by the last call are reflected
            // in the scene.
            PlayerLoop.RunFrame();
            // Only the direct children of Dialogs are read, keeping those whose binding value is a
            // T; with T as object, every dialog counts.
            return GameObject.Find("Dialogs").transform.Cast<Transform>().Select(t => t.gameObject.GetComponent<BindingContext>()).Where(c => c != null).Select(c => c.Value).OfType<T>().ToArray();
        }
    }
}
