/*
 * Drives a merchant screen where a character buys from a merchant's stock and sells unequipped,
 * non-coin items. The constructor builds one item view model per merchant item and per sellable
 * character item, and each holds a command that calls back into BuyItem or SellItem with a price
 * worked out when the row was made. Those callbacks change the character's items and keep
 * CharactersItems, CurrentGold and the inventory-size properties in step. They also save the
 * character through ICharacterManager. CurrentGold is recomputed from coin items after each trade
 * rather than adjusted in place.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Assets.Signals;
using Assets.ViewModels.AdventureRunner;
using Assets.ViewModels.Dialogs;
using NortaTec.Adventures.Data.AdventureEvents;
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Data.DataPersistance;
using NortaTec.Adventures.Signals;
using NortaTec.Core.Extentions;
using NortaTec.Core.Services;
using SimpleBind.EventBinding;
using UnityEngine;

namespace Assets.ViewModels.ExistingCharacters
{
    /// <summary>
    /// This view model is a little different then the other ones in that each of the number of items controls have
    /// updates to each other. It would hateful to make a whole new architecture to get five view models to update
    /// eachother. Instead, add data bindings to the controls and then update each control when the character gets
    /// an updated to their items.
    /// </summary>
    public class MerchantViewModel
    {
        private Action m_goBackAction;

        /// <summary>
        /// Character and merchant must be non-null, because the builders and UpdateCurrentGold read
        /// their items straight away.
        /// </summary>
        public MerchantViewModel(Character character, Merchant merchant, Action goBackAction)
        {
            m_goBackAction = goBackAction;
            Character = character;
            Merchant = merchant;

            BuildMerchantsItems();

            BuildCharacterItems();

            UpdateCurrentGold();

            UpdateInventorySizeValues();
        }

        #region General Info

        public string CharacterImagePath { get { return Character.ImagePath; } }
        public string MerchantImagePath { get { return Merchant.ImagePath; } }

        public int CurrentGold { get; private set; }

        public int CurrentInventorySize { get; private set; }

        public int MaxInventorySize { get; private set; }
        #endregion

        #region View models
        public Character Character { get; private set; }
        public Merchant Merchant { get; private set; }
        #endregion

        #region Item Lists
        public ObservableCollection<MerchantItemViewModel> MerchantsItems { get; private set; }
        public ObservableCollection<CharacterSellItemViewModel> CharactersItems { get; private set; }
        #endregion

        /// <summary>
        /// Each coin stack counts floor(QTY × GPV) gold and is rounded down on its own: 25 coins at
        /// GPV 0.1 add 2, not 2.5.
        /// </summary>
        private void UpdateCurrentGold()
        {
            this.CurrentGold = 0;
            foreach (var item in Character.Items)
            {
                if (item.HasAttribute("COIN"))
                {
                    CurrentGold += (int)Math.Floor(item.GetAttributeValueOrZero("QTY") * item.GetAttributeValueOrZero("GPV"));
                }
            }
        }

        public void GoBack()
        {
            m_goBackAction.TryExecute();
        }

        private void BuildMerchantsItems()
        {
            MerchantsItems = new ObservableCollection<MerchantItemViewModel>();
            foreach (var item in Merchant.ItemsToSell)
            {
                MerchantsItems.Add(new MerchantItemViewModel(item, Merchant, BuyItem));
            }
        }

        private void BuildCharacterItems()
        {
            CharactersItems = new ObservableCollection<CharacterSellItemViewModel>();
            foreach (var item in Character.Items)
            {
                // Equipped items and coins are left out, so neither can be offered for sale here.
                if (!item.IsAttributeFlagTrue("EQUIPD") && !item.HasAttribute("COIN"))
                {
                    CharactersItems.Add(new CharacterSellItemViewModel(item, Merchant, SellItem));
                }
            }
        }

        private void UpdateInventorySizeValues()
        {
            this.CurrentInventorySize = (int) this.Character.GetAttributeValueOrZero("INVCURRSIZE");
            this.MaxInventorySize = (int) this.Character.GetAttributeValueOrZero("INVMAXSIZE");
        }


        #region Item Buying and Selling
        /// <summary>
        /// Item and cost come from a MerchantItemViewModel command. The clone is acquired first and
        /// gold is spent only after the clone was fully accepted, so a full inventory shows a
        /// dialog and costs nothing.
        /// </summary>
        private void BuyItem(AdventureObject item, int cost)
        {
            if (CurrentGold >= cost)
            {
                // One unit is bought: the clone's QTY is set to 1 whatever the merchant's entry
                // holds.
                var copy = item.Clone();
                copy.SetAttribute("QTY", 1);
                AcquireItemsResult resultSet = Character.AquireItems(new[] {copy});
                if (resultSet.NotAcquiredItems.Any() || !resultSet.AcquiredItems.Any())
                {
                    var dialogModel = new OkDialogViewModel("Hoarder!", "You Aint Got the Space!", null);
                    ViewSignals.ShowDialog.Dispatch(dialogModel);
                }
                else
                {
                    bool result = SpendGold(cost);
                    if (!result)
                    {
                        Debug.LogError("Merchant Buy Error: SpendGold did not cover full cost of item");
                    }
                    // Gold is recomputed from the remaining coins instead of subtracting cost,
                    // since SpendGold can take more than cost in whole coins.
                    UpdateCurrentGold();

                    // The bought copy can be sold at once, and its sell price is worked out by the
                    // new row from this merchant's percents.
                    CharactersItems.Add(new CharacterSellItemViewModel(copy, Merchant, SellItem));
                    UpdateInventorySizeValues();
                    SaveCharacter();
                }
            }
            else
            {
                var dialogModel = new OkDialogViewModel("Too Poor!", "You Aint Got the Gold!", null);
                ViewSignals.ShowDialog.Dispatch(dialogModel);
            }

        }

        /// <summary>
        /// The item is removed first, and only if that succeeds are its row dropped, gold added and
        /// the character saved. CurrentGold is refreshed on both paths.
        /// </summary>
        private void SellItem(AdventureObject item, int cost)
        {

            bool result = Character.RemoveItem(item);
            if (result)
            {
                var sellItem = CharactersItems.FirstOrDefault(t => t.Item == item);
                CharactersItems.Remove(sellItem);
                // It will be easier, cleaner and faster to manually update the gold then to use GetAttributeQuantity
                AquireGold(cost);
                UpdateInventorySizeValues();
                SaveCharacter();
            }
            else
            {
                var dialogModel = new OkDialogViewModel("Error", "There was a problem letting go of your item!", null);
                ViewSignals.ShowDialog.Dispatch(dialogModel);
            }

            UpdateCurrentGold();
        }

        /// <summary>
        /// Sale proceeds go to the item named Gold. If none exists, one is made with GPV 1 and QTY
        /// equal to the price, so each unit is worth one gold.
        /// </summary>
        private void AquireGold(int cost)
        {
            var gold = Character.Items.FirstOrDefault(t => t.Name == "Gold");
            if (gold == null)
            {
                gold = new AdventureObject
                {
                    Name = "Gold"
                };
                gold.SetAttribute("GPV", 1);
                gold.SetAttribute("COIN", true);
                gold.SetAttribute("QTY", cost);
                Character.AquireItems(new[] { gold });
            }
            else
            {
                // The existing stack's QTY is changed by the price through ModifyAttribute, and
                // its GPV is left as it is.
                gold.ModifyAttribute("QTY", cost);
            }
        }

        /// <summary>
        /// Pays cost by taking coins one stack at a time. It returns true once the value paid
        /// reaches cost, and false if all stacks together fall short. Example: cost 25 against a
        /// stack with GPV 10 asks for ceil(2.5) = 3 coins; if 3 are removed, currentCost becomes -5
        /// and the method returns true.
        /// </summary>
        private bool SpendGold(int cost)
        {
            // This will get us the list of coins going from cheapest to most expensive
            int currentCost = cost;
            var coins = Character.Items.Where(t => t.HasAttribute("COIN")).OrderBy(t => t.GetAttributeValueOrZero("GPV"));
            foreach (var coin in coins)
            {
                // Only the count actually removed is credited below, so a short stack leaves the
                // rest of the cost for the next, dearer coin.
                int numberToSubtract = (int) Math.Ceiling(currentCost / coin.GetAttributeValueOrZero("GPV"));
                int subtracted = Character.RemoveItemQuantity(coin.Name, numberToSubtract);
                currentCost -= (int) Math.Floor(subtracted* coin.GetAttributeValueOrZero("GPV"));
                if (currentCost <= 0)
                {
                    return true;
                }
            }
            return false;
        }

        private void SaveCharacter()
        {
            Provider.Get<ICharacterManager>().SaveCharacter(Character);
        }

        #endregion
    }

    public class MerchantItemViewModel : BaseItemViewModel
    {
        private int m_cost;

        public MerchantItemViewModel(AdventureObject item, Merchant merchant, Action<AdventureObject, int> buyItemAction)
        {
            InitializeItem(item);            
            // The price is GPV rounded up to whole gold, so GPV 2.3 costs 3.
            m_cost = (int)Math.Ceiling(item.GetAttributeValueOrZero("GPV"));
            var commandText = string.Format("Buy for {0}", m_cost);
            // The command passes the item and this fixed price to the buy callback. The price is
            // not recomputed if GPV changes later.
            CommandList.Add(new Command(commandText, () => { buyItemAction.Invoke(Item, m_cost); }));
        }
    }

    public class CharacterSellItemViewModel : BaseItemViewModel
    {
        private int m_cost;

        public CharacterSellItemViewModel(AdventureObject item, Merchant merchant, Action<AdventureObject,int> sellItemAction)
        {
            InitializeItem(item);
            // Items with the EQUIP attribute sell at the merchant's equipment percent, and all
            // others at the treasure percent.
            float buyPercent = item.HasAttribute("EQUIP") ? merchant.BuyEquipmentForPercent : merchant.BuyTreasureForPercent;
            // The whole stack is priced and rounded down: GPV 10, QTY 3 at 0.5 gives 15.
            m_cost = (int) Math.Floor(item.GetAttributeValueOrZero("GPV") * item.GetAttributeValueOrZero("QTY") * buyPercent);
            var commandText = string.Format("Sell for {0}", m_cost);
            CommandList.Add(new Command(commandText, () => { sellItemAction.Invoke(Item, m_cost); }));
        }
    }
}
