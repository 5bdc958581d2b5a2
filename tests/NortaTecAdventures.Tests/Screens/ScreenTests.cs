/*
 * Drives three lobby flows through their view models, each on a fresh TestProgram with preview
 * adventures. The flows are creating a character step by step, spending adventure points on an
 * attribute, and using the inventory: equip, sell, vault and merchant. AdventurePlayer supplies
 * the navigation, while CharacterDetails and Command shorten repeated lookups. Saved reads a
 * character back through the persistence system, so a test can poll with Frames.RunUntil until an
 * asynchronous save has reached disk before checking saved values.
 */
using System.Linq;
using Assets.ViewModels;
using Assets.ViewModels.AdventureRunner;
using Assets.ViewModels.CharacterCreation;
using Assets.ViewModels.ExistingCharacters;
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Data.DataPersistance.Interfaces;
using NortaTec.Adventures.Systems.CharacterCreator.Interfaces;
using NortaTec.Core.Services;
using NortaTecAdventures.Tests.Assets;
using NortaTecAdventures.Tests.Play;
using NortaTecAdventures.Tests.Program;
using Xunit;

namespace NortaTecAdventures.Tests.Screens
{
    /// <summary>
    /// The character creation, attribute spending and inventory screens, driven from the start as
    /// the view would drive them.
    /// </summary>
    public class ScreenTests
    {
        [Fact]
        public void J9_CreationStepsEndInASavedCharacterInTheList()
        {
            using (var program = TestProgram.Run(previews: true))
            {
                var play = new AdventurePlayer(program);
                // The list is reached through Play on innsmouth's details rather than opened on
                // its own; the last step of the test depends on that route.
                play.Details("innsmouth").PlayCommand.Execute();
                play.Lobby.ShowCharacterSelect();
                var list = Assert.IsType<ExistingCharactersViewModel>(play.Top);
                list.CreateCharacter();
                var creation = Assert.IsType<CharacterCreationViewModel>(play.Top);

                // Attributes must be rolled before the first Next, or the prime attribute page has
                // no values to select from.
                creation.RollAttributes();
                creation.Header.NextCommand.Execute();
                var first = creation.PrimeAttributes[0].Data.Value;
                creation.PrimeAttributes[0].Select();
                creation.PrimeAttributes[1].Select();
                // Selecting two prime attributes in turn must leave the second holding the value
                // the first had.
                Assert.Equal(first, creation.PrimeAttributes[1].Data.Value);
                creation.Header.NextCommand.Execute();
                // Single throws unless exactly one race has this name.
                creation.Races.Single(r => r.Data.Name == "Innsmouther").Select();
                var kindred = Assert.IsType<AboutKindredViewModel>(creation.CurrentViewModel);
                // Innsmouthers lower APP by 5: no multiplier, so not listed as one.
                Assert.Empty(kindred.Disadvantages);
                // Leaving the race page goes straight to the adds step; no choice on the
                // disadvantage list is involved.
                kindred.GoForward();
                Assert.Equal(CreationSteps.CalculateAdds, creation.CurrentStep);
                creation.Header.NextCommand.Execute();
                // The last portrait is chosen so its Data can be compared with the saved ImagePath
                // below.
                creation.Portraits.Last().Select();
                creation.Header.NextCommand.Execute();
                Assert.Equal(CreationSteps.Confirmation, creation.CurrentStep);
                creation.Name = "Asenath";
                // Next on the confirmation step with a name set ends creation and returns to the
                // same list instance.
                creation.Header.NextCommand.Execute();

                Assert.Same(list, play.Top);
                var created = list.AvailableCharacters.Single(c => c.Name == "Asenath").Data;
                Assert.Equal("Innsmouther", created.Race.Name);
                Assert.Equal(creation.Portraits.Last().Data, created.ImagePath);
                // The list updates at once, but the file is written later, so polling continues
                // until a character with the same Guid loads.
                Frames.RunUntil(() => Saved(created) != null);

                // The list opened from the adventure's details before she was made starts it with her.
                list.Header.BackCommand.Execute();
                play.PlayAs("Asenath");
                // PlayAs sets the adventure the character is in; it must be the one whose details
                // opened the list.
                Assert.Equal("innsmouth", created.InProgressAdventureStoreId);
            }
        }

        [Fact]
        public void J10_SpentPointsRaiseTheAttributeAndAreSaved()
        {
            using (var program = TestProgram.Run(previews: true))
            {
                var play = new AdventurePlayer(program);
                var jack = AdventurePlayer.Character("Jack Marlow");
                // With 700 AP, the two raises below together cost 600, leaving the 100 checked
                // after each raise.
                jack.SetAttribute("AP", 700f);
                CharacterDetails(play, "Jack Marlow").ShowUpgradeAttributes();
                var spend = Assert.IsType<SpendCharacterAdventurePointsViewModel>(play.Top);
                var athletics = spend.Attributes.Single(a => a.Key == "ATHL");

                athletics.IncreaseCommand.Execute();
                athletics.IncreaseCommand.Execute();
                Assert.Equal(61, athletics.Value);
                Assert.Equal(100, spend.CurrentAP);
                // Points are committed before leaving; the in-memory AP of 100 is checked after
                // Back returns to the details.
                spend.CommitAttributes();
                spend.Header.BackCommand.Execute();

                Assert.IsType<OutOfAdventureCharacterDetailsViewModel>(play.Top);
                Assert.Equal(100, jack.GetAttributeValueOrZero("AP"));
                // Polls until the saved ATHL reaches 61, since an older save can sit on disk
                // meanwhile; AP is then read from that same saved form.
                Frames.RunUntil(() => Saved(jack)?.GetAttributeValueOrZero("ATHL") == 61);
                Assert.Equal(100, Saved(jack).GetAttributeValueOrZero("AP"));
            }
        }

        [Fact]
        public void J11_InventoryEquipsSellsUsesTheVaultAndOpensTheMerchant()
        {
            using (var program = TestProgram.Run(previews: true))
            {
                var play = new AdventurePlayer(program);
                var jack = AdventurePlayer.Character("Jack Marlow");
                CharacterDetails(play, "Jack Marlow").ShowInventory();
                var inventory = Assert.IsType<OutOfAdventureCharacterInventoryViewModel>(play.Top);

                // A Unequip command on the Revolver row means it starts equipped; each click flips
                // the EQUIPD flag on the character's own item.
                Command(inventory, "Revolver", "Unequip").Execute();
                Assert.False(jack.Items.Single(i => i.Name == "Revolver").IsAttributeFlagTrue("EQUIPD"));
                Command(inventory, "Revolver", "Equip").Execute();
                Assert.True(jack.Items.Single(i => i.Name == "Revolver").IsAttributeFlagTrue("EQUIPD"));
                // Selling asks for confirmation; the answer removes Matches and leaves Gold among
                // the items.
                Command(inventory, "Matches", "Sell").Execute();
                play.Yes();
                Assert.DoesNotContain(jack.Items, i => i.Name == "Matches");
                Assert.Contains(jack.Items, i => i.Name == "Gold");

                // Dollars are taken from the treasures list, not the inventory. They leave the
                // items at once but reach the saved vault only after the save, hence the poll.
                inventory.MoveToVault(inventory.Treasures.Single(i => i.Item.Name == "Dollars"));
                Assert.DoesNotContain(jack.Items, i => i.Name == "Dollars");
                Frames.RunUntil(() => Saved(jack)?.Vault.Items.Any(i => i.Name == "Dollars") == true);
                // Single requires the vault to hold only the Dollars row and that row to have
                // exactly one To Inventory command.
                inventory.Vault.Single().CommandList.Single(c => c.Name == "To Inventory").Execute();
                Assert.Empty(inventory.Vault);
                Assert.Contains(inventory.Treasures, i => i.Item.Name == "Dollars");

                inventory.ShowMerchant();
                var merchant = Assert.IsType<MerchantViewModel>(play.Top);
                // The Lantern row must carry exactly one command; running it must put a Lantern
                // into the inventory.
                merchant.MerchantsItems.Single(i => i.Item.Name == "Lantern").CommandList.Single().Execute();
                merchant.GoBack();
                // GoBack must return to the very inventory instance, whose list now shows the
                // Lantern.
                Assert.Same(inventory, play.Top);
                Assert.Contains(inventory.Inventory, i => i.Item.Name == "Lantern");
            }
        }

        /// <summary>Lobby: an adventure's details, play, the character's row.</summary>
        private static OutOfAdventureCharacterDetailsViewModel CharacterDetails(AdventurePlayer play, string name)
        {
            play.Details("innsmouth").PlayCommand.Execute();
            // The lobby's current page must be the character list; selecting the named row opens
            // that character's details.
            Assert.IsType<ExistingCharactersViewModel>(play.Lobby.CurrentViewModel).AvailableCharacters.Single(c => c.Data.Name == name).Select();
            return Assert.IsType<OutOfAdventureCharacterDetailsViewModel>(play.Lobby.CurrentViewModel);
        }

        private static SimpleBind.EventBinding.Command Command(OutOfAdventureCharacterInventoryViewModel inventory, string item, string name)
        {
            // Single throws if the item or the command label does not match exactly one entry.
            return inventory.Inventory.Single(i => i.Item.Name == item).CommandList.Single(c => c.Name == name);
        }

        /// <summary>The character as saved on disk; null while a save (on a timer thread) is writing its file.</summary>
        private static Character Saved(Character character)
        {
            // Matches on Guid rather than name, and yields null when no saved character has that
            // Guid.
            return Provider.Get<IDataPersistanceSystem>().LoadAllCharacters().FirstOrDefault(c => c.Guid == character.Guid);
        }
    }
}
