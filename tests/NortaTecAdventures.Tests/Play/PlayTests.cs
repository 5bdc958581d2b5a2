using System.Collections.Generic;
using System.Linq;
using Assets.ViewModels;
using Assets.ViewModels.AdventureRunner;
using Assets.ViewModels.BardsRetelling;
using Assets.ViewModels.Dialogs;
using Assets.ViewModels.Settings;
using NortaTec.Adventures.Data.AdventureEvents;
using NortaTec.Adventures.Data.AdventureLogs.Interfaces;
using NortaTec.Adventures.Data.DataPersistance.Interfaces;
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
        private static IAdventureLogSystem Logs => Provider.Get<IAdventureLogSystem>();

        [Fact]
        public void J13_PlayWithACharacterEntersTheStartRoomAndItsChoices()
        {
            using (var program = TestProgram.Run(previews: true))
            {
                var play = new AdventurePlayer(program);
                var room = play.Start("innsmouth", "Jack Marlow");

                Assert.Equal("Fog rolls over the rotting piers of Innsmouth.", room.Description);
                Assert.Equal(new[] { "Search the docks", "Enter the warehouse" }, play.Choices);

                play.Choose("Search the docks");
                Assert.Equal(new[] { "Enter the warehouse" }, play.Choices);
                var jack = AdventurePlayer.Character("Jack Marlow");
                Assert.Equal("innsmouth", jack.InProgressAdventureStoreId);
                Assert.Equal(5, room.CharacterStats.Character.Items.Single(i => i.Name == "Matches").GetAttributeValueOrZero("QTY"));
                Assert.NotEmpty(Logs.GetAdventureLog("innsmouth", jack.Guid.ToString(), true).Entries);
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
                var standard = new Dictionary<int, string> { { 1, "StandardRoundAttackProcessor" }, { 2, "CombatDamageRoundProcessor" }, { 3, "ApplyDamageRoundProcessor" }, { 4, "CombatCompleteCheckRoundProcessor" } };
                foreach (bool standardRounds in new[] { false, true })
                {
                    if (standardRounds)
                    {
                        Provider.Get<IDataPersistanceSystem>().CurrentIpConfiguration.CombatProcessors = standard;
                        Provider.Register<ICombatSystem>(new CombatSystem().InitializeProcessors());
                    }
                    foreach (bool win in new[] { true, false })
                    {
                        AdventurePlayer.Character("Jack Marlow").SetAttribute("ATHL", win ? 1000 : -1000);
                        play.Start("miskatonic", "Jack Marlow");
                        if (standardRounds || !win)
                        {
                            // The clue found in the first run is recalled at each later start.
                            Assert.Equal("Previously Found Clues", Assert.IsType<ClueRecapDialogViewModel>(play.Dialogs.Last()).Title);
                            play.Dialogs.Clear();
                        }
                        play.Choose("Descend to the vault");
                        play.Choose("Search the vault");

                        var combat = play.Fight();
                        Assert.Equal(win ? "SUCCESS!" : "FAILED", combat.OverallResult);
                        Assert.Equal(win ? "WON" : "LOST", combat.CombatResultColorStatusFlag);
                        if (!standardRounds)
                        {
                            Assert.Equal(win ? "0" : "14", combat.EnemyHealth);
                            Assert.Equal(win, combat.PlayerHealthBar > 0);
                        }

                        var score = Assert.IsType<AdventureScoreViewModel>(play.Top);
                        Assert.Equal(win, score.Completed);
                        Assert.True(!win || score.Achievements.Any(a => a.Key == "MISKATONIC_WHISPERS"), "unlocked");
                        Assert.Equal(!win, score.Failed);
                        score.CloseScoreScreen.Execute();
                        Assert.IsType<ChooseAdventureViewModel>(play.Top);
                        var jack = AdventurePlayer.Character("Jack Marlow");
                        Assert.Equal(string.Empty, jack.InProgressAdventureStoreId);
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
                jack.SetAttribute("ATHL", 1000);
                jack.SetAttribute("INT", 0);
                jack.SetAttribute("SANITY", 5);
                play.Start("innsmouth", "Jack Marlow");
                play.Choose("Enter the warehouse");
                Assert.Equal(new[] { "Sneak past the guard" }, play.Choices);
                play.Choose("Sneak past the guard");

                var roll = play.SavingRoll();
                Assert.Contains(roll.Result, new[] { "Success!", "Failed" });
                if (roll.Result == "Failed")
                {
                    play.Choose("Fight the Deep One");
                    Assert.Equal("SUCCESS!", play.Fight().OverallResult);
                }

                var crate = Assert.IsType<ItemGenerationViewModel>(play.Room.ContentOverlay);
                Assert.Equal("Search the crate", crate.ChoiceCommand.Name);
                crate.ChoiceCommand.Execute();
                Assert.Equal("Take it", crate.ChoiceCommand.Name);
                Assert.Equal("Inside the crate you find...", crate.SubTitle);
                Assert.NotEmpty(crate.GeneratedItemsText.Trim());
                float loot = Loot(play);
                crate.ChoiceCommand.Execute();
                Assert.Null(play.Room.ContentOverlay);
                Assert.True(Loot(play) > loot);

                play.Choose("Climb the hill to the chapel");
                play.Choose("Read the inscription");
                var score = Assert.IsType<AdventureScoreViewModel>(play.Top);
                Assert.True(score.Insaned);
                Assert.Equal("-5", score.SanityValue);
                Assert.Equal(string.Empty, jack.InProgressAdventureStoreId);
                Assert.True(Logs.AdventureLogExists("innsmouth", jack.Guid.ToString(), false));

                score.CloseScoreScreen.Execute();
                play.Details("innsmouth").PlayCommand.Execute();
                Assert.IsType<ExistingCharactersViewModel>(play.Lobby.CurrentViewModel).AvailableCharacters.Single(c => c.Data == jack).ShowRetelling();
                var retelling = Assert.IsType<BardsRetellingViewModel>(play.Top);
                Assert.Contains("Jack Marlow", retelling.Retelling);
            }
        }

        /// <summary>What a crate can hold, counted on the investigator.</summary>
        private static float Loot(AdventurePlayer play)
        {
            return play.Room.CharacterStats.Character.Items.Where(i => new[] { "Bandages", "Dollars", "Brass Idol" }.Contains(i.Name)).Sum(i => i.GetAttributeValueOrZero("QTY"));
        }

        /// <summary>
        /// From the room menu: the party sheet, its inventory (drop, unequip, equip) and the upgrade
        /// screen, whose AP stays spent after a commit and a back. Then an investigator who carries
        /// nothing finds no room for the docks' matches and discards them on the full-inventory screen.
        /// </summary>
        [Fact]
        public void J18_PartySheetInventoryUpgradeAndFullInventory()
        {
            using (var program = TestProgram.Run(previews: true))
            {
                var play = new AdventurePlayer(program);
                var jack = AdventurePlayer.Character("Jack Marlow");
                jack.SetAttribute("AP", 2000);
                var room = play.Start("innsmouth", "Jack Marlow");

                room.Options.PartyCommand.Execute();
                var party = Assert.IsType<InAdventureCharacterDetailsViewModel>(play.Adventure.CurrentRoomViewModel);
                Assert.Equal("Jack Marlow Information", party.Header.Title);
                party.ShowInventory();
                var inventory = Assert.IsType<InAdventureCharacterInventoryViewModel>(play.Adventure.CurrentRoomViewModel);
                inventory.Inventory.Single(i => i.Item.Name == "Matches").CommandList.Single(c => c.Name == "Drop").Execute();
                play.Yes();
                inventory.Inventory.Single(i => i.Item.Name == "Revolver").CommandList.Single(c => c.Name == "Unequip").Execute();
                Assert.Equal(new[] { "Equip", "Drop" }, inventory.Inventory.Single(i => i.Item.Name == "Revolver").CommandList.Select(c => c.Name));
                inventory.Inventory.Single(i => i.Item.Name == "Revolver").CommandList.Single(c => c.Name == "Equip").Execute();
                inventory.GotoAdventure();
                Assert.Same(room, play.Room);
                Assert.DoesNotContain(room.CharacterStats.Character.Items, i => i.Name == "Matches");
                Assert.True(room.CharacterStats.Character.Items.Single(i => i.Name == "Revolver").IsAttributeFlagTrue("EQUIPD"));

                for (int visit = 0; visit < 2; visit++)
                {
                    room.Options.UpgradeCommand.Execute();
                    var upgrade = Assert.IsType<ModifyAttributesViewModel>(play.Adventure.CurrentRoomViewModel);
                    upgrade.Attributes.Single(a => a.Key == "ATHL").IncreaseCommand.Execute();
                    upgrade.CommitAttributes();
                    upgrade.Header.BackCommand.Execute();
                }
                Assert.Same(room, play.Room);
                Assert.Equal(2000 - 600 - 610, room.CharacterStats.Character.GetAttributeValueOrZero("AP"));
                Assert.Equal(62, room.CharacterStats.Character.GetAttributeValueOrZero("ATHL"));
            }

            using (var program = TestProgram.Run(previews: true))
            {
                var play = new AdventurePlayer(program);
                var eleanor = AdventurePlayer.Character("Eleanor Pike");
                eleanor.Items.Clear();
                eleanor.SetAttribute("INVBASESIZE", 0);
                play.Start("innsmouth", "Eleanor Pike");
                play.Choose("Search the docks");

                var full = Assert.IsType<CharacterManageFullInventoryViewModel>(play.Adventure.CurrentRoomViewModel);
                Assert.Empty(full.Inventory);
                full.ExtraItemsToAcquire.Single(i => i.Item.Name == "Matches").CommandList.Single(c => c.Name == "Drop").Execute();
                play.Yes();
                Assert.Equal(new[] { "Enter the warehouse" }, play.Choices);
                Assert.Equal(new[] { "Dollars" }, play.Room.CharacterStats.Character.Items.Select(i => i.Name));
            }
        }

        /// <summary>
        /// Pause from the room menu, continue from the lobby's details and from the character list,
        /// both back in the room where the run was paused; then a new adventure abandons the paused one.
        /// </summary>
        [Fact]
        public void J19_PauseContinueFromTheLobbyOrTheCharacterAndAbandon()
        {
            using (var program = TestProgram.Run(previews: true))
            {
                var play = new AdventurePlayer(program);
                var jack = AdventurePlayer.Character("Jack Marlow");
                play.Start("innsmouth", "Jack Marlow");
                play.Choose("Search the docks");

                play.Room.Options.PauseCommand.Execute();
                Assert.Equal("innsmouth", jack.InProgressAdventureStoreId);
                Assert.True(Logs.AdventureLogExists("innsmouth", jack.Guid.ToString(), true));
                var details = play.Details("innsmouth");
                Assert.Equal("Resume Game", details.PlayCommand.Name);
                details.PlayCommand.Execute();
                Assert.Equal(new[] { "Enter the warehouse" }, play.Choices);

                play.Room.Options.PauseCommand.Execute();
                play.Lobby.ShowCharacterSelect();
                Assert.IsType<ExistingCharactersViewModel>(play.Top).AvailableCharacters.Single(c => c.Data == jack).ContinueLastAdventure();
                Frames.RunUntil(() => play.Top is AdventureViewModel);
                Assert.Equal(new[] { "Enter the warehouse" }, play.Choices);
                Assert.Equal(5, play.Room.CharacterStats.Character.Items.Single(i => i.Name == "Matches").GetAttributeValueOrZero("QTY"));

                play.Room.Options.PauseCommand.Execute();
                play.Details("miskatonic").PlayCommand.Execute();
                play.Yes();
                Assert.Equal(string.Empty, jack.InProgressAdventureStoreId);
                Assert.False(Logs.AdventureLogExists("innsmouth", jack.Guid.ToString(), true));
                Assert.IsType<ExistingCharactersViewModel>(play.Lobby.CurrentViewModel);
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
                settings.Settings.Editor.IsOn = true;
                settings.Header.BackCommand.Execute();
                play.Start("innsmouth", "Jack Marlow");

                var editor = Assert.IsType<AdventureEditorViewModel>(play.Adventure.EditorViewModel);
                Assert.Equal("harbour", editor.AdventureContext.CurrentRoom.Id);
                play.Choose("Enter the warehouse");
                play.Choose("Sneak past the guard");
                Assert.IsType<SavingRollViewModel>(play.Room.ContentOverlay);
                Assert.Null(play.Adventure.EditorViewModel);
            }
        }
    }
}