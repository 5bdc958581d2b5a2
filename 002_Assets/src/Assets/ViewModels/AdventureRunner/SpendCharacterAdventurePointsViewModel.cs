/*
 * Keeps a pending AP budget beside the committed one. Each attribute row gets two callbacks over
 * CurrentAP: one deducts a cost and one only checks it. ResetView and CommitAttributes each end a
 * round of spending, by setting CurrentAP back to MaxAP or MaxAP to CurrentAP, so the two are
 * equal again after either call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.ViewModels.Common;
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Data.AdventureSignals;
using NortaTec.Adventures.Data.DataPersistance;
using NortaTec.Adventures.Signals;
using NortaTec.Core.Services;

namespace Assets.ViewModels.AdventureRunner
{
    /// <summary>
    /// Spends a character's AP on prime attributes outside an adventure, as ModifyAttributesViewModel
    /// does inside one. CurrentAP counts down the pending spend, MaxAP holds the committed amount.
    /// Committing writes the values back and saves the character; going back drops what was not
    /// committed.
    /// </summary>
    public class SpendCharacterAdventurePointsViewModel
    {
        private readonly Action m_backAction;

        public SpendCharacterAdventurePointsViewModel(Character character, Action backAction)
        {
            m_backAction = backAction;
            Character = character;
            // A character with no AP attribute starts at 0, so only a cost of 0 or less can be
            // accepted.
            CurrentAP = Character.GetAttributeValueOrZero("AP");
            MaxAP = CurrentAP;
            ImagePath = Character.ImagePath;
            Header = new CommonHeaderViewModel
            {
                Title = character.Name + " Attribute Modification",
                BackCommand = new SimpleBind.EventBinding.Command("Back", GoBack)
            };

            // Assumes every prime attribute key is present in Character.Attributes.
            Attributes = AdventureObject.PrimeAttributeKeys
                .Select(key => new AttributeModificationItemViewModel(Character, Character.Attributes[key], CanUpgradeAttribute, CanUpgradeAttributePeek))
                .ToList();
        }

        public CommonHeaderViewModel Header { get; private set; }
        public string ImagePath { get; private set; }
        public Character Character { get; private set; }
        public float CurrentAP { get; private set; }
        public float MaxAP { get; private set; }
        public IList<AttributeModificationItemViewModel> Attributes { get; private set; }

        /// <summary>
        /// Deducts only when the whole cost is covered: with 4 AP left, a cost of 5 returns false
        /// and leaves 4, while a cost of 3 returns true and leaves 1.
        /// </summary>
        private bool CanUpgradeAttribute(float cost)
        {
            if (CurrentAP >= cost)
            {
                CurrentAP -= cost;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Same test as CanUpgradeAttribute, but CurrentAP is left unchanged.
        /// </summary>
        private bool CanUpgradeAttributePeek(float cost)
        {
            return CurrentAP >= cost;
        }

        public void ResetView()
        {
            foreach (var attribute in Attributes)
            {
                attribute.Reset();
            }
            CurrentAP = MaxAP;
        }

        public void CommitAttributes()
        {
            // Example: AP 10 with 3 and 2 spent leaves CurrentAP at 5, so spent is 5, AP is saved
            // as 5 and MaxAP becomes 5.
            var spent = MaxAP - CurrentAP;
            Character.SetAttribute("AP", CurrentAP);
            foreach (var attribute in Attributes)
            {
                Character.SetAttribute(attribute.Key, attribute.Value);
                attribute.Commit();
            }
            MaxAP = CurrentAP;

            Provider.Get<ICharacterManager>().SaveCharacter(Character);
            // The store signal fires only when points were spent, and gets the amount cut to a
            // whole number; AdventurePointsSpent fires on every commit.
            if (spent > 0)
            {
                StoreSignals.SpentLevelPointsOnAttribute.Dispatch((int)spent);
            }
            CharacterSignals.AdventurePointsSpent.Dispatch(Character);
        }

        private void GoBack()
        {
            // Resetting before the back action means the screen holds only committed values if it
            // is shown again.
            ResetView();
            m_backAction();
        }
    }
}
