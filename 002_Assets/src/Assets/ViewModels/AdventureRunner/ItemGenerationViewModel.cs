/*
 * Shows the outcome of an item-generation adventure event and steps the player through any input
 * the generator asks for along the way. The constructor finds the named generator definition in
 * the adventure context, subscribes to the shared item generator's events and starts it. While
 * generation runs, each current-event change that needs input becomes a subtitle and a
 * ChoiceCommand that advances the context. When generation completes, the handlers unsubscribe,
 * the items are stored on the event and listed, and a final continue command marks the event
 * complete and hands control back to the context.
 */
using NortaTec.Adventures.Data.AdventureEnums;
using NortaTec.Adventures.Data.AdventureEvents;
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Systems.AdventureRunner.Interfaces;
using NortaTec.Adventures.Systems.ItemGeneration;
using NortaTec.Core.Services;
using SimpleBind.EventBinding;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;

namespace Assets.ViewModels.AdventureRunner
{
    public class ItemGenerationViewModel
    {
        /// <summary>
        /// The event being shown; it receives the generated items and its State is set to Complete
        /// when the player continues.
        /// </summary>
        private readonly GenerateItemsEvent m_generateItemsEvent;
        private readonly IAdventureContext m_adventureContext;
        private readonly IItemGenerator m_itemsGenerator;
        private readonly ItemGeneratorDefinition m_itemGeneratorDefinition;

        /// <summary>
        /// If the generator name is not found, only an error is logged: no handlers are attached,
        /// so no items or continue command will ever appear, though Title is still set.
        /// </summary>
        public ItemGenerationViewModel(GenerateItemsEvent generateItemsEvent, IAdventureContext context)
        {
            m_generateItemsEvent = generateItemsEvent;
            m_adventureContext = context;
            m_itemsGenerator = Provider.Get<IItemGenerator>();

            if (!m_adventureContext.ItemGeneratorDefinitions.TryGetValue(generateItemsEvent.Generator, out m_itemGeneratorDefinition))
            {
                Debug.LogError("Invalid Item Generator Name: " + generateItemsEvent.Generator);
            }
            else
            {
                m_itemsGenerator.CurrentEventChanged += ItemsGenerator_CurrentEventChanged;
                m_itemsGenerator.GenerationComplete += ItemsGenerator_GenerationComplete;

                m_itemsGenerator.Initialize(m_itemGeneratorDefinition, generateItemsEvent.GeneratorEventGroup, context);
            }

            Title = m_generateItemsEvent.Description;

            // When the group is already complete, the current event is left alone and nothing is
            // shown until the generator raises an event.
            if (!m_generateItemsEvent.EventGroup.IsComplete)
            {
                UpdateEvent(m_adventureContext.CurrentEvent);
            }
        }

        /// <summary>
        /// Detaches both handlers first so that later generator activity no longer drives this view
        /// model.
        /// </summary>
        private void ItemsGenerator_GenerationComplete(object sender, ItemGenerationCompleteEventArgs e)
        {
            m_itemsGenerator.CurrentEventChanged -= ItemsGenerator_CurrentEventChanged;
            m_itemsGenerator.GenerationComplete -= ItemsGenerator_GenerationComplete;

            m_generateItemsEvent.GeneratedItems = e.Items;

            // An empty result shows the definition's NothingText and leaves GeneratedItemsText
            // unset.
            if (e.Items.Any())
            {
                BuildItemsList(e.Items);
            }
            else
            {
                SubTitle = m_itemGeneratorDefinition.NothingText;
            }

            ChoiceCommand = new Command(m_itemGeneratorDefinition.ContinueText, Complete);
        }

        /// <summary>
        /// Builds one line per item and picks the header from the total unit count, not from the
        /// number of entries. Items with QTY above 0 count as QTY units and all others count as
        /// one, so 50 Gold plus a sword with no QTY gives 51 and uses MultipleItemListHeader.
        /// SingleItemListHeader is used only when the total is exactly 1.
        /// </summary>
        private void BuildItemsList(List<AdventureObject> items)
        {
            var genItemsSb = new StringBuilder();

            var genItemCount = 0;

            foreach (var item in items)
            {
                var qty = item.GetAttributeValueOrZero("QTY");
                var gpv = item.GetAttributeValueOrZero("GPV");

                genItemCount += qty > 0 ? (int)qty : 1;

                // Non-coin items with a gold value show their worth. For example, QTY 3 and GPV 10
                // gives "3 Gem (worth 30 gold)". A QTY of 0 or 1 shows the name and the
                // single-unit GPV.
                if (item.GetAttributeValueOrZero("GPV") != 0 &&
                    item.GetAttributeValueOrZero("COIN").Equals(0f))
                {
                    if (qty.Equals(0f) || qty.Equals(1f))
                    {
                        genItemsSb.AppendFormat("\n{0}", item.Name);
                        if (item.GetAttributeValueOrZero("GPV") != 0)
                        {
                            genItemsSb.AppendFormat(" (worth {1} gold)", item.Name, gpv);
                        }
                    }
                    else
                    {
                        genItemsSb.AppendFormat("\n{0} {1}", item.GetAttributeValueOrZero("QTY"), item.Name);
                        if (item.GetAttributeValueOrZero("GPV") != 0)
                        {
                            genItemsSb.AppendFormat(" (worth {1} gold)", item.Name, gpv * qty);
                        }
                    }
                }
                else
                {
                    // Coins and items with no value show only the name, or for multiples the
                    // quantity with PluralName, such as "50 Gold pieces".
                    if (qty.Equals(0f) || qty.Equals(1f))
                    {
                        genItemsSb.AppendFormat("\n{0}", item.Name);
                    }
                    else
                    {
                        genItemsSb.AppendFormat("\n{0} {1}", item.GetAttributeValueOrZero("QTY"), item.PluralName);
                    }
                }
            }

            GeneratedItemsText = genItemsSb.ToString();
            SubTitle = genItemCount == 1
                           ? m_itemGeneratorDefinition.SingleItemListHeader
                           : m_itemGeneratorDefinition.MultipleItemListHeader;
        }

        /// <summary>
        /// Marking the event complete before ProcessCurrentEvent lets the context move past it
        /// instead of staying on it.
        /// </summary>
        private void Complete()
        {
            m_generateItemsEvent.State = AdventureEventState.Complete;
            m_adventureContext.ProcessCurrentEvent();
        }

        private void ItemsGenerator_CurrentEventChanged(object sender, System.EventArgs e)
        {
            UpdateEvent(m_adventureContext.CurrentEvent);
        }

        /// <summary>
        /// Only InputRequiredAdventureEvent changes the display. Any other event leaves SubTitle
        /// and ChoiceCommand as they were.
        /// </summary>
        private void UpdateEvent(AdventureEvent currentEvent)
        {
            var choice = currentEvent as InputRequiredAdventureEvent;
            if (choice != null)
            {
                var treasureType = GetTreasureType();
                if (string.IsNullOrEmpty(treasureType))
                {
                    SubTitle = choice.Description;
                }
                else
                {
                    // When the generator target has a TreasureType tag, it is put before the
                    // prompt, for example "Gems it is...\n" followed by the description.
                    SubTitle = string.Format("{0} it is...\n{1}", treasureType, choice.Description);
                }
                ChoiceCommand = new Command(choice.Name, () => ExecuteAction(choice));
            }
        }

        private string GetTreasureType()
        {
            // Returns an empty string when there is no "generator" target or the target has no
            // TreasureType tag, and the caller then shows the bare description.
            AdventureObject treasure = m_adventureContext.DetermineTarget("generator");
            if (treasure != null && (treasure.Tags.ContainsKey("TreasureType")))
            {
                return treasure.Tags["TreasureType"];
            }

            return string.Empty;
        }

        private void ExecuteAction(AdventureEvent adventureEvent)
        {
            // The command is cleared before processing so the same choice can't be triggered again
            // while the context advances.
            ChoiceCommand = null;

            Debug.Log("ItemGenerator - Execute Action: " + adventureEvent);

            m_adventureContext.ProcessCurrentEvent();

            // The display is refreshed here only if processing moved to a different event.
            // Otherwise the cleared command stays null until CurrentEventChanged fires.
            if (m_adventureContext.CurrentEvent != adventureEvent)
            {
                UpdateEvent(m_adventureContext.CurrentEvent);
            }
        }

        public string Title { get; private set; }

        public string SubTitle { get; private set; }

        public string GeneratedItemsText { get; private set; }

        public Command ChoiceCommand { get; private set; }
    }
}
