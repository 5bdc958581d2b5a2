using System;
using System.Collections.ObjectModel;
using System.Linq;
using Assets.Signals;
using Assets.ViewModels.Common;
using Assets.ViewModels.Dialogs;
using Assets.ViewModels.ExistingCharacters;
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Data.DataPersistance;
using NortaTec.Adventures.Data.DataPersistance.Interfaces;
using NortaTec.Adventures.Signals;
using NortaTec.Core.Services;

namespace Assets.ViewModels.AdventureRunner
{
    /// <summary>
    /// A character's inventory and vault shown outside an adventure. Inventory rows can equip,
    /// unequip and sell to the merchant, vault rows go back to the inventory or are discarded, and
    /// the merchant screen opens from here. Vault changes are saved with the character.
    /// </summary>
    public class OutOfAdventureCharacterInventoryViewModel : CharacterInventoryViewModel
    {
        private Merchant m_merchant;

        public OutOfAdventureCharacterInventoryViewModel()
        {
            Vault = new ObservableCollection<BaseItemViewModel>();
        }

        public ObservableCollection<BaseItemViewModel> Vault { get; private set; }
        public int CurrentVaultSize { get; private set; }
        public int MaxVaultSize { get; private set; }

        public OutOfAdventureCharacterInventoryViewModel Initialize(Character character, Action backAction)
        {
            // The merchant is loaded before the rows are built, since every inventory row holds it.
            m_merchant = Provider.Get<IDataPersistanceSystem>().LoadMerchant();
            InitializeCharacter(character);

            Header = new CommonHeaderViewModel
            {
                Title = character.Name + " Inventory",
                BackCommand = new SimpleBind.EventBinding.Command("Return to Character Details", backAction)
            };

            Character.Vault.ItemAdded.AddWeakListener(OnVaultChanged);
            Character.Vault.ItemRemoved.AddWeakListener(OnVaultChanged);
            BuildVault();

            return this;
        }

        protected override BaseItemViewModel BuildTreasureInventoryItem(AdventureObject item)
        {
            return new OutOfAdventureInventoryItemViewModel(Character, m_merchant, item);
        }

        protected override BaseItemViewModel BuildEquipmentInventoryItem(AdventureObject item)
        {
            return new OutOfAdventureInventoryItemViewModel(Character, m_merchant, item);
        }

        /// <summary>
        /// Moves an inventory item into the vault; what does not fit stays with the character.
        /// </summary>
        public void MoveToVault(BaseItemViewModel inventoryItem)
        {
            var result = Character.Vault.TransferItemFromCharacter(inventoryItem.Item);

            if (result.NotAcquiredItems.Any())
            {
                ViewSignals.ShowDialog.Dispatch(new OkDialogViewModel("Vault Full",
                                                                      "Your Vault is Full.  Please go and sell or discard some stuff.",
                                                                      null));
            }
        }

        public void ShowMerchant()
        {
            var merchant = new MerchantViewModel(Character, m_merchant, () =>
            {
                NavigationSignals.SetTopLevelViewModel.Dispatch(this);
            });
            NavigationSignals.SetTopLevelViewModel.Dispatch(merchant);
        }

        private void OnVaultChanged(AdventureObject item)
        {
            BuildVault();
            Provider.Get<ICharacterManager>().SaveCharacter(Character);
        }

        private void BuildVault()
        {
            Vault.Clear();
            foreach (var item in Character.Vault.Items)
            {
                Vault.Add(new OutOfAdventureVaultItemViewModel(Character, item));
            }
            CurrentVaultSize = Character.Vault.UsedCapacity;
            MaxVaultSize = Character.Vault.TotalCapacity;
        }
    }
}
