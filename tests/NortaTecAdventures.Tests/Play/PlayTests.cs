/*
 * Plays the two sample adventures through their view models the way a player taps through them,
 * using AdventurePlayer for the lobby, rooms, timers and dialogs. Each test starts its own
 * TestProgram, builds the player after the program runs, and then checks the view models, the
 * investigator, the adventure log system and, in one test, the analytics calls. The services are
 * reached through Provider, so they come from whichever program is running, and one test swaps in
 * a different combat system partway through. The pause test runs a second program on the first
 * one's persistent path to resume the saved run.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.ViewModels;
using Assets.ViewModels.AdventureRunner;
using Assets.ViewModels.BardsRetelling;
using Assets.ViewModels.Dialogs;
using Assets.ViewModels.Settings;
using GameAnalyticsSDK;
using NortaTec.Adventures.Data.AdventureEnums;
using NortaTec.Adventures.Data.AdventureEvents;
using NortaTec.Adventures.Data.AdventureLogs.Interfaces;
using NortaTec.Adventures.Data.AdventureLogs.LogEntries;
using NortaTec.Adventures.Data.AdventureModels.Interfaces;
using NortaTec.Adventures.Data.DataPersistance.Interfaces;
using NortaTec.Adventures.Systems.AdventureRunner.Interfaces;
using NortaTec.Adventures.Systems.Combat;
using NortaTec.Adventures.Systems.Combat.Interfaces;
using NortaTec.Core.Services;
using NortaTecAdventures.Tests.Assets;
using NortaTecAdventures.Tests.Program;
using Xunit;

namespace NortaTecAdventures.Tests.Play
{
    /// <summary>
    /// The sample adventures played from the start as a player does, through the adventure view
    /// models; results are read from the view models, the character and the saved log.
    /// </summary>
    public class PlayTests
    {
        /// <summary>
        /// Looked up on each read, so it reaches the log system of the program that is running at
        /// the time. The tests pass true to GetAdventureLog and AdventureLogExists while a run is
        /// under way, and false once it has ended.
        /// </summary>
        private static IAdventureLogSystem Logs => Provider.Get<IAdventureLogSystem>();

        [Fact]
        public void J13_PlayWithACharacterEntersTheStartRoomAndItsChoices()
        {
            using (var program = TestProgram.Run(previews: true))
            {
                // The player subscribes to ShowDialog in its constructor, so it only records
                // dialogs shown after this line.
                var play = new AdventurePlayer(program);
                // Start goes through the lobby tile, the play button, the character's row and its
                // play button, and returns the first room's view model.
                var room = play.Start("innsmouth", "Jack Marlow");

                Assert.Equal("Fog rolls over the rotting piers of Innsmouth.", room.Description);
                // The choices are compared in the order the room lists them.
                Assert.Equal(new[] { "Search the docks", "Enter the warehouse" }, play.Choices);

                play.Choose("Search the docks");
                // A choice that has been taken is no longer offered, so only the warehouse is
                // left.
                Assert.Equal(new[] { "Enter the warehouse" }, play.Choices);
                // Character waits frames until the character manager lists the sample
                // investigator.
                var jack = AdventurePlayer.Character("Jack Marlow");
                // Starting the run stores the adventure's store id on the character.
                Assert.Equal("innsmouth", jack.InProgressAdventureStoreId);
                // Three matches of the investigator's own plus two from the docks make 5.
                Assert.Equal(5, room.CharacterStats.Character.Items.Single(i => i.Name == "Matches").GetAttributeValueOrZero("QTY"));
                // The in-progress log already holds entries after the first choice.
                Assert.NotEmpty(Logs.GetAdventureLog("innsmouth", jack.Guid.ToString(), true).Entries);
            }
        }

        /// <summary>
        /// Both sample adventures played to their end: between them every event type the loaders
        /// register gives its result in the run's log, and the tag, item and attribute events
        /// change the investigator and the rooms.
        /// </summary>
        [Fact]
        public void J14_EveryEventTypeGivesItsResult()
        {
            using (var program = TestProgram.Run(previews: true))
            {
                var play = new AdventurePlayer(program);
                var runner = Provider.Get<IAdventureRunnerSystem>();
                // ATHL 1000 is the value the combat test uses to win, and it leaves the warehouse
                // roll at its lowest target.
                AdventurePlayer.Character("Jack Marlow").SetAttribute("ATHL", 1000);
                play.Start("innsmouth", "Jack Marlow");
                // The run is captured here because the second Start replaces CurrentAdventure. The
                // captured runs keep their logs and status for the asserts at the end.
                var innsmouth = runner.CurrentAdventure;
                play.Choose("Search the docks");
                play.ThroughTheWarehouse();
                play.Choose("Climb the hill to the chapel");
                play.Choose("Read the inscription");
                play.Choose("Hire a boat and leave town");
                // Closing the score screen brings back the lobby, which the next Start requires as
                // the top view.
                Assert.IsType<AdventureScoreViewModel>(play.Top).CloseScoreScreen.Execute();

                play.Start("miskatonic", "Jack Marlow");
                var miskatonic = runner.CurrentAdventure;
                play.Choose("Take the old tome");
                // The loop stops as soon as the log holds an ExecuteEventGroupResult, with a cap
                // of 100 tries so that it cannot spin forever.
                for (int i = 0; i < 100 && !miskatonic.Log.Entries.OfType<ExecuteEventGroupResult>().Any(); i++)
                {
                    play.Choose("Listen to the whispers");
                }
                play.Choose("Descend to the vault");
                play.Choose("Search the vault");
                // Fight plays rounds until the attack command reads CONTINUE..., and fails after
                // 100 rounds.
                play.Fight();

                Assert.Equal(CompleteAdventureStatus.Completed, innsmouth.Status);
                Assert.Equal(CompleteAdventureStatus.Completed, miskatonic.Status);
                // The result types from both runs are pooled, so a type logged in either run
                // counts.
                var results = innsmouth.Log.Entries.Concat(miskatonic.Log.Entries).OfType<IAdventureEventResult>().Select(r => r.GetType()).ToList();
                // Each event result type is expected at least once across the two runs.
                foreach (var resultType in new[]
                {
                    typeof(DisplayGroupEventResult), typeof(ChoiceEventResult), typeof(GotoRoomEventResult), typeof(AquireItemEventResult),
                    typeof(SetTagEventResult), typeof(ModifyAttributeResult), typeof(SavingRollResult), typeof(DiceRollResult),
                    typeof(SetTagFromLookupEventResult), typeof(CompleteEventGroupEventResult), typeof(GenerateItemsEventResult),
                    typeof(DeadCheckEventResult), typeof(QueryEventResult), typeof(QueryCoinValueEventResult), typeof(DivideGoldEventResult),
                    typeof(CompleteAdventureResult), typeof(QueryItemEventResult), typeof(ExecuteEventGroupResult),
                    typeof(WanderingMonsterEventResult), typeof(QueryAchievementEventResult), typeof(UnAcquireItemsResult),
                    typeof(CashOutItemsEventResult), typeof(AchievementEventResult),
                })
                {
                    Assert.Contains(resultType, results);
                }
                // The tag comes from taking the tome.
                Assert.Equal("yes", miskatonic.Character.Tags["HasTome"]);
                // The tag is set on the library room, not on the character.
                Assert.True(miskatonic.Adventure.Rooms["library"].Tags.ContainsKey("Whisper"));
                // Three of his own and two from the docks, one struck in the vault.
                Assert.Equal(4, miskatonic.Character.GetItemOrNull("Matches").GetAttributeValueOrZero("QTY"));
                // The tome is no longer carried when the run ends.
                Assert.Null(miskatonic.Character.GetItemOrNull("Old Tome"));
            }
        }

        /// <summary>
        /// The vault's wandering horror fought to a win and to a loss, with the IP's own (Cthulhu)
        /// round processors and with the standard ones: a win completes the adventure with its
        /// achievement, a loss wipes the party; both end on the score screen, then the lobby.
        /// </summary>
        [Fact]
        public void J15_CombatToAWinAndALossInCthulhuAndStandardRounds()
        {
            using (var program = TestProgram.Run(previews: true))
            {
                var play = new AdventurePlayer(program);
                var cthulhu = Provider.Get<ICombatSystem>();
                // Processor names keyed 1 to 4, running from the attack to the completion check.
                var standard = new Dictionary<int, string> { { 1, "StandardRoundAttackProcessor" }, { 2, "CombatDamageRoundProcessor" }, { 3, "ApplyDamageRoundProcessor" }, { 4, "CombatCompleteCheckRoundProcessor" } };
                // The first pass uses the IP's own processors and the second uses the standard
                // ones.
                foreach (bool standardRounds in new[] { false, true })
                {
                    if (standardRounds)
                    {
                        // The map is placed in the current IP configuration before a new combat
                        // system initializes its processors. That system is then registered in
                        // place of the earlier one.
                        Provider.Get<IDataPersistanceSystem>().CurrentIpConfiguration.CombatProcessors = standard;
                        Provider.Register<ICombatSystem>(new CombatSystem().InitializeProcessors());
                    }
                    foreach (bool win in new[] { true, false })
                    {
                        // 1000 wins the vault fight and -1000 loses it.
                        AdventurePlayer.Character("Jack Marlow").SetAttribute("ATHL", win ? 1000 : -1000);
                        play.Start("miskatonic", "Jack Marlow");
                        // The four starts are (Cthulhu, win), (Cthulhu, loss), (standard, win) and
                        // (standard, loss). This condition is false only for the first, which
                        // comes before any clue has been found.
                        if (standardRounds || !win)
                        {
                            // The clue found in the first run is recalled at each later start.
                            Assert.Equal("Previously Found Clues", Assert.IsType<ClueRecapDialogViewModel>(play.Dialogs.Last()).Title);
                            // Clearing the list keeps the later Dialogs.Last() lookups on dialogs
                            // from this point on.
                            play.Dialogs.Clear();
                        }
                        play.Choose("Descend to the vault");
                        play.Choose("Search the vault");

                        var combat = play.Fight();
                        Assert.Equal(win ? "SUCCESS!" : "FAILED", combat.OverallResult);
                        Assert.Equal(win ? "WON" : "LOST", combat.CombatResultColorStatusFlag);
                        // Enemy health and the player's bar are checked only with the IP's
                        // processors: "0" left on a win and "14" on a loss.
                        if (!standardRounds)
                        {
                            Assert.Equal(win ? "0" : "14", combat.EnemyHealth);
                            // The player's health bar stays above 0 exactly when the fight is won.
                            Assert.Equal(win, combat.PlayerHealthBar > 0);
                        }

                        var score = Assert.IsType<AdventureScoreViewModel>(play.Top);
                        Assert.Equal(win, score.Completed);
                        // A loss skips the achievement check. The message "unlocked" appears only
                        // when a win lacks the achievement.
                        Assert.True(!win || score.Achievements.Any(a => a.Key == "MISKATONIC_WHISPERS"), "unlocked");
                        Assert.Equal(!win, score.Failed);
                        score.CloseScoreScreen.Execute();
                        Assert.IsType<ChooseAdventureViewModel>(play.Top);
                        var jack = AdventurePlayer.Character("Jack Marlow");
                        // A completed run and a lost one both clear the in-progress store id.
                        Assert.Equal(string.Empty, jack.InProgressAdventureStoreId);
                        // Single also checks that the ended run's log holds just one
                        // wandering-monster result.
                        var logged = Logs.GetAdventureLog("miskatonic", jack.Guid.ToString(), false).Entries.OfType<WanderingMonsterEventResult>().Single();
                        Assert.Equal(win, logged.Success);
                    }
                }
            }
        }

        /// <summary>
        /// The warehouse's saving roll (a failed one leads to the Deep One, won here), the crate's
        /// item generation, then the chapel's inscription drives the investigator mad: the score
        /// screen tells of it, and from the hero's row the bard retells the run from its log.
        /// </summary>
        [Fact]
        public void J16_J17_J20_J21_SavingRollItemGenerationDeathAndTheBardsRetelling()
        {
            using (var program = TestProgram.Run(previews: true))
            {
                var play = new AdventurePlayer(program);
                var jack = AdventurePlayer.Character("Jack Marlow");
                // ATHL 1000 sets the roll's target to 5 and wins the fight if the roll fails. INT
                // and SANITY are set for the chapel's outcome.
                jack.SetAttribute("ATHL", 1000);
                jack.SetAttribute("INT", 0);
                jack.SetAttribute("SANITY", 5);
                play.Start("innsmouth", "Jack Marlow");
                play.Choose("Enter the warehouse");
                // The warehouse offers only the sneak.
                Assert.Equal(new[] { "Sneak past the guard" }, play.Choices);
                play.Choose("Sneak past the guard");

                // SavingRoll presses SPIN, fires the dial timer, reports the wheel stopped, and
                // presses Continue.
                var roll = play.SavingRoll();
                // The roll is kept on the room; ATHL 1000 leaves the least value needed, 5.
                float rolled = Provider.Get<IAdventureRunnerSystem>().CurrentAdventure.CurrentRoom.GetAttributeValueOrZero("SNEAKROLL");
                // A stored roll of 5 or more reads "Success!": 7 gives "Success!" and 4 gives
                // "Failed".
                Assert.Equal(rolled >= 5 ? "Success!" : "Failed", roll.Result);
                // The result text's scale animation, held by the scene the start builds, plays.
                Assert.True(UnityEngine.GameObject.Find("ResultText").GetComponent<ScaleAnim>().enabled);
                // A failed roll sends the investigator to the Deep One, and ATHL 1000 wins that
                // fight.
                if (roll.Result == "Failed")
                {
                    play.Choose("Fight the Deep One");
                    Assert.Equal("SUCCESS!", play.Fight().OverallResult);
                }

                // The crate appears as an overlay on the room once the roll or the fight is over.
                var crate = Assert.IsType<ItemGenerationViewModel>(play.Room.ContentOverlay);
                Assert.Equal("Search the crate", crate.ChoiceCommand.Name);
                crate.ChoiceCommand.Execute();
                // The first press searches the crate and renames the command to "Take it".
                Assert.Equal("Take it", crate.ChoiceCommand.Name);
                Assert.Equal("Inside the crate you find...", crate.SubTitle);
                Assert.NotEmpty(crate.GeneratedItemsText.Trim());
                // The loot is counted before the item is taken so the increase can be checked.
                float loot = Loot(play);
                crate.ChoiceCommand.Execute();
                // Taking the item removes the overlay from the room.
                Assert.Null(play.Room.ContentOverlay);
                Assert.True(Loot(play) > loot);

                play.Choose("Climb the hill to the chapel");
                play.Choose("Read the inscription");
                // Reading the inscription with these stats ends the run, and the score screen
                // becomes the top view.
                var score = Assert.IsType<AdventureScoreViewModel>(play.Top);
                Assert.True(score.Insaned);
                // SANITY started at 5, and the score screen reports "-5".
                Assert.Equal("-5", score.SanityValue);
                Assert.Equal(string.Empty, jack.InProgressAdventureStoreId);
                // The finished run's log is kept after the run ends.
                Assert.True(Logs.AdventureLogExists("innsmouth", jack.Guid.ToString(), false));

                score.CloseScoreScreen.Execute();
                // Details resets the lobby to its catalogue first, and its play button opens the
                // character list, where the row offers the retelling.
                play.Details("innsmouth").PlayCommand.Execute();
                Assert.IsType<ExistingCharactersViewModel>(play.Lobby.CurrentViewModel).AvailableCharacters.Single(c => c.Data == jack).ShowRetelling();
                var retelling = Assert.IsType<BardsRetellingViewModel>(play.Top);
                // The retelling is built from the run's log and names the investigator.
                Assert.Contains("Jack Marlow", retelling.Retelling);
            }
        }

        /// <summary>What a crate can hold, counted on the investigator.</summary>
        private static float Loot(AdventurePlayer play)
        {
            // Sums QTY over the three crate item names. An item with no QTY adds 0, and items
            // carried twice under a name are each counted.
            return play.Room.CharacterStats.Character.Items.Where(i => new[] { "Bandages", "Dollars", "Brass Idol" }.Contains(i.Name)).Sum(i => i.GetAttributeValueOrZero("QTY"));
        }

        /// <summary>
        /// From the room menu: the party sheet and its inventory (drop, unequip, equip); the upgrade
        /// screen opened after the warehouse and the chapel shows the AP earned there and commits a
        /// raise it covers. Then the library's loose pages are more than the investigator has room
        /// for: on the full-inventory screen she drops her matches and keeps every page.
        /// </summary>
        [Fact]
        public void J18_PartySheetInventoryUpgradeAndFullInventory()
        {
            using (var program = TestProgram.Run(previews: true))
            {
                var play = new AdventurePlayer(program);
                var jack = AdventurePlayer.Character("Jack Marlow");
                jack.SetAttribute("ATHL", 1000);
                jack.SetAttribute("INT", 70);
                // APP starts at 5 so that one raise reads 6.
                jack.SetAttribute("APP", 5);
                var room = play.Start("innsmouth", "Jack Marlow");

                // The party sheet replaces the room as the adventure's current view model.
                room.Options.PartyCommand.Execute();
                var party = Assert.IsType<InAdventureCharacterDetailsViewModel>(play.Adventure.CurrentRoomViewModel);
                Assert.Equal("Jack Marlow Information", party.Header.Title);
                party.ShowInventory();
                var inventory = Assert.IsType<InAdventureCharacterInventoryViewModel>(play.Adventure.CurrentRoomViewModel);
                inventory.Inventory.Single(i => i.Item.Name == "Matches").CommandList.Single(c => c.Name == "Drop").Execute();
                // Dropping asks for confirmation, and Yes answers the latest dialog.
                play.Yes();
                inventory.Inventory.Single(i => i.Item.Name == "Revolver").CommandList.Single(c => c.Name == "Unequip").Execute();
                // After unequipping, the revolver's commands become Equip and Drop, in that order.
                Assert.Equal(new[] { "Equip", "Drop" }, inventory.Inventory.Single(i => i.Item.Name == "Revolver").CommandList.Select(c => c.Name));
                inventory.Inventory.Single(i => i.Item.Name == "Revolver").CommandList.Single(c => c.Name == "Equip").Execute();
                inventory.GotoAdventure();
                // Going back restores the same room view model instance, not a rebuilt one.
                Assert.Same(room, play.Room);
                Assert.DoesNotContain(room.CharacterStats.Character.Items, i => i.Name == "Matches");
                Assert.True(room.CharacterStats.Character.Items.Single(i => i.Name == "Revolver").IsAttributeFlagTrue("EQUIPD"));

                play.ThroughTheWarehouse();
                play.Choose("Climb the hill to the chapel");
                play.Choose("Read the inscription");
                var investigator = play.Room.CharacterStats.Character;
                float earned = investigator.GetAttributeValueOrZero("AP");
                // The message names the sources of the AP expected.
                Assert.True(earned > 50, "the roll's AP and the chapel's 50");
                play.Room.Options.UpgradeCommand.Execute();
                var upgrade = Assert.IsType<ModifyAttributesViewModel>(play.Adventure.CurrentRoomViewModel);
                // The upgrade screen starts from the AP the investigator holds.
                Assert.Equal(earned, upgrade.CurrentAP);
                upgrade.Attributes.Single(a => a.Key == "APP").IncreaseCommand.Execute();
                // Committing spends 50 AP for the APP raise: for example, 60 earned leaves 10, and
                // APP goes from 5 to 6.
                upgrade.CommitAttributes();
                upgrade.Header.BackCommand.Execute();
                // Back returns to the chapel, where the inscription is still offered beside
                // leaving.
                Assert.Equal(new[] { "Read the inscription", "Hire a boat and leave town" }, play.Choices);
                Assert.Equal(earned - 50, investigator.GetAttributeValueOrZero("AP"));
                Assert.Equal(6, investigator.GetAttributeValueOrZero("APP"));
                play.Room.Options.PauseCommand.Execute();

                // Playing another adventure abandons Jack's paused one first.
                play.Details("miskatonic").PlayCommand.Execute();
                // Yes confirms abandoning the paused run before the character list opens.
                play.Yes();
                // The full-inventory case is played with the second sample investigator.
                play.PlayAs("Eleanor Pike");
                play.Choose("Gather the loose pages");
                // The pages do not fit, so the full-inventory screen takes the room's place.
                var full = Assert.IsType<CharacterManageFullInventoryViewModel>(play.Adventure.CurrentRoomViewModel);
                Assert.Equal("Loose Page", full.ExtraItemsToAcquire.Single().Item.Name);
                full.Header.BackCommand.Execute();
                // Back with items still pending shows an OK dialog and leaves the screen in place.
                Assert.Equal("Inventory full", Assert.IsType<OkDialogViewModel>(play.Dialogs.Last()).Title);
                Assert.Same(full, play.Adventure.CurrentRoomViewModel);
                full.Inventory.Single(i => i.Item.Name == "Matches").CommandList.Single(c => c.Name == "Drop").Execute();
                play.Yes();
                // Once the matches are dropped, Back leaves the screen and the room's choices
                // return.
                full.Header.BackCommand.Execute();
                Assert.Equal(new[] { "Take the old tome", "Gather the loose pages", "Listen to the whispers", "Descend to the vault" }, play.Choices);
                var carried = play.Room.CharacterStats.Character.Items;
                // All 30 pages are carried after the matches make room.
                Assert.Equal(30, carried.Count(i => i.Name == "Loose Page"));
                Assert.DoesNotContain(carried, i => i.Name == "Matches");
            }
        }

        /// <summary>
        /// Pause from the room menu once the tome is taken (a tag on the investigator); after a
        /// restart of the program, continue from the lobby's details and from the character list,
        /// both back in the library with the tag; then a new adventure abandons the paused one. The
        /// analytics hook reports the pause and the abandon.
        /// </summary>
        [Fact]
        public void J19_J28_PauseRestartContinueFromTheLobbyOrTheCharacterAndAbandon()
        {
            // Carries the first program's persistent path into the second so it loads the same
            // saved data.
            string persistentPath;
            using (var program = TestProgram.Run(previews: true))
            {
                var play = new AdventurePlayer(program);
                play.Start("miskatonic", "Jack Marlow");
                play.Choose("Take the old tome");
                Assert.Equal("yes", play.Room.CharacterStats.Character.Tags["HasTome"]);
                play.Room.Options.PauseCommand.Execute();
                persistentPath = program.PersistentPath;
                // The character is saved on a timer thread.
                Frames.RunUntil(() => Provider.Get<IDataPersistanceSystem>().LoadAllCharacters().FirstOrDefault(c => c.Name == "Jack Marlow")?.InProgressAdventureStoreId == "miskatonic");
            }

            // The second program runs on the saved data without previews.
            using (var program = TestProgram.Run(persistentPath))
            {
                var play = new AdventurePlayer(program);
                var jack = AdventurePlayer.Character("Jack Marlow");
                Assert.Equal("miskatonic", jack.InProgressAdventureStoreId);
                // The in-progress log survives the restart, and its first tag entry is the tome's.
                Assert.Equal("HasTome", Logs.GetAdventureLog("miskatonic", jack.Guid.ToString(), true).Entries.OfType<CharacterTagUpdatedLogEntry>().First().Key);
                var details = play.Details("miskatonic");
                // A paused run changes the details button to "Resume Game".
                Assert.Equal("Resume Game", details.PlayCommand.Name);
                details.PlayCommand.Execute();
                Assert.Equal("yes", play.Room.CharacterStats.Character.Tags["HasTome"]);
                // The resumed room is the library, whose last choice is the vault.
                Assert.Equal("Descend to the vault", play.Choices.Last());

                play.Room.Options.PauseCommand.Execute();
                // The character list opens as the top view. Continuing completes only after some
                // frames, so the test waits for the adventure view.
                play.Lobby.ShowCharacterSelect();
                Assert.IsType<ExistingCharactersViewModel>(play.Top).AvailableCharacters.Single(c => c.Data == jack).ContinueLastAdventure();
                Frames.RunUntil(() => play.Top is AdventureViewModel);
                Assert.Equal("yes", play.Room.CharacterStats.Character.Tags["HasTome"]);
                Assert.Equal("Descend to the vault", play.Choices.Last());

                // Clearing the recorded calls leaves only those made by the pause and the abandon
                // that follow.
                GameAnalytics.ClearCalls();
                play.Room.Options.PauseCommand.Execute();
                play.Details("innsmouth").PlayCommand.Execute();
                play.Yes();
                // Abandoning clears the store id and removes the in-progress log.
                Assert.Equal(string.Empty, jack.InProgressAdventureStoreId);
                Assert.False(Logs.AdventureLogExists("miskatonic", jack.Guid.ToString(), true));
                Assert.IsType<ExistingCharactersViewModel>(play.Lobby.CurrentViewModel);
                // The four calls are expected exactly, and in this order.
                Assert.Equal(new[] { "NewDesignEvent(pause:miskatonic_clone, 1)", "NewDesignEvent(inAdvLobby:innsmouth)", "NewProgressionEvent(Fail, miskatonic, 0)", "NewDesignEvent(abandon:miskatonic)" }, GameAnalytics.Calls);
            }
        }

        /// <summary>
        /// With the editor setting turned on in the settings, a started adventure shows the editor
        /// beside the room; an overlay hides it.
        /// </summary>
        [Fact]
        public void J22_EditorViewWithTheSettingOn()
        {
            using (var program = TestProgram.Run(previews: true))
            {
                var play = new AdventurePlayer(program);
                play.Lobby.ShowSetting();
                var settings = Assert.IsType<SettingsViewModel>(play.Top);
                // The setting is turned on and the settings screen is left before starting, so the
                // adventure is built with the editor.
                settings.Settings.Editor.IsOn = true;
                settings.Header.BackCommand.Execute();
                play.Start("innsmouth", "Jack Marlow");

                var editor = Assert.IsType<AdventureEditorViewModel>(play.Adventure.EditorViewModel);
                // The editor's context starts in the harbour room.
                Assert.Equal("harbour", editor.AdventureContext.CurrentRoom.Id);
                play.Choose("Enter the warehouse");
                play.Choose("Sneak past the guard");
                Assert.IsType<SavingRollViewModel>(play.Room.ContentOverlay);
                // Once the saving roll's overlay is shown, the adventure no longer has an editor
                // view model.
                Assert.Null(play.Adventure.EditorViewModel);
            }
        }
    }
}
