/*
 * Lets the player spend the character's adventure points (AP) on its prime attributes, holding
 * changes in a working state until they are committed. Initialize must run first: it takes the
 * character, records the starting AP as both the current and the maximum value, and builds one
 * item view model per prime attribute. The items call back into the AP checks. One check deducts
 * cost as a purchase and the other only tests it. Reset restores AP and every item, commit writes
 * AP and each attribute value back to the character, and going back hides the screen and discards
 * anything not committed.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.ViewModels.Common;
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Signals;
using NortaTec.Adventures.Systems.AdventureRunner.Interfaces;

namespace Assets.ViewModels.AdventureRunner
{
    public class ModifyAttributesViewModel
    {
        private IAdventureContext m_context;

        public ModifyAttributesViewModel()
        {
        }

        public CommonHeaderViewModel Header { get; private set; }
        public string ImagePath { get; private set; }
        public Character Character { get; private set; }
        /// <summary>
        /// The working AP balance, which drops as upgrades are bought and returns to MaxAP on
        /// reset.
        /// </summary>
        public float CurrentAP { get; private set; }
        /// <summary>
        /// The AP available at the last Initialize or commit. ResetView returns CurrentAP to this
        /// value.
        /// </summary>
        public float MaxAP { get; private set; }
        public IList<AttributeModificationItemViewModel> Attributes { get; private set; }

        public void Initialize(IAdventureContext context)
        {
            m_context = context;
            Character = m_context.Character;
            CurrentAP = Character.GetAttributeValueOrZero("AP");
            MaxAP = CurrentAP;
            ImagePath = Character.ImagePath;
            Header = new CommonHeaderViewModel
            {
                Title = context.Character.Name + " Attribute Modification",
                BackCommand = new SimpleBind.EventBinding.Command("Return to Adventure", GoBack)
            };
            BuildAttributes();
        }

        /// <summary>
        /// Disposes any existing item view models before building new ones. It then creates items
        /// in the order of AdventureObject.PrimeAttributeKeys, reading each value from the
        /// character's attribute dictionary by that key.
        /// </summary>
        private void BuildAttributes()
        {
            if (Attributes != null)
            {
                foreach (var attributeModificationItemViewModel in Attributes)
                {
                    attributeModificationItemViewModel.Dispose();
                }
                Attributes = null;
            }

            // A character with a null or empty attribute set ends with Attributes null, which
            // ResetView and CommitAttributes treat as an empty list.
            if (Character.Attributes != null && Character.Attributes.Any())
            {
                Attributes = new List<AttributeModificationItemViewModel>();

                foreach (var key in AdventureObject.PrimeAttributeKeys)
                {
                    Attributes.Add(new AttributeModificationItemViewModel(Character, Character.Attributes[key], CanUpgradeAttribute, CanUpgradeAttributePeek));
                }
            }
            else
            {
                Attributes = null;
            }
        }

        /// <summary>
        /// Deducts the cost when the balance covers it. With 5 AP, a cost of 3 succeeds and leaves
        /// 2, and a second cost of 3 then fails without changing anything.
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
        /// Answers the same question as CanUpgradeAttribute but leaves CurrentAP untouched, so
        /// items can check affordability without spending.
        /// </summary>
        private bool CanUpgradeAttributePeek(float cost)
        {
            return CurrentAP >= cost;
        }

        /// <summary>
        /// Attributes is null when the character has no attributes; then only AP is reset.
        /// </summary>
        public void ResetView()
        {
            foreach (var attributeModificationItemViewModel in Attributes ?? new List<AttributeModificationItemViewModel>())
            {
                attributeModificationItemViewModel.Reset();
            }
            CurrentAP = MaxAP;
        }

        /// <summary>
        /// Committing makes the remaining AP the new MaxAP, so a later reset goes back to this
        /// point and not to the original balance.
        /// </summary>
        public void CommitAttributes()
        {
            Character.SetAttribute("AP", CurrentAP);
            MaxAP = CurrentAP;
            foreach (var attributeModificationItemViewModel in Attributes ?? new List<AttributeModificationItemViewModel>())
            {
                Character.SetAttribute(attributeModificationItemViewModel.Key, attributeModificationItemViewModel.Value);
                attributeModificationItemViewModel.Commit();
            }
        }

        /// <summary>
        /// Hides the screen first, then resets, so uncommitted spending is dropped and AP is
        /// restored before the view is shown again.
        /// </summary>
        private void GoBack()
        {
            AdventureSignals.HideUpgradeAttributes.Dispatch(m_context);
            ResetView();
        }
    }
}
