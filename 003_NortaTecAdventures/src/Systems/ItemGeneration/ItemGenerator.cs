/*
 * Generates items for an adventure by running an event group from an ItemGeneratorDefinition while
 * pushed onto the adventure context. Events act on two targets: "generator", which holds the
 * definition's items, and "generated", which starts empty. When the group ends, the result depends
 * on the generator's TreasureType tag: jewels are rolled from lookup tables, gold or silver
 * becomes a single coin item, and without a tag the generated items are kept after any OnGenerated
 * events on them have run. Finishing pops the context and raises GenerationComplete with the
 * items, and CurrentEventChanged is raised when processing stops on an event.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Data.AdventureModels.Interfaces;
using static NortaTec.Adventures.Data.AdventureSignals.SoundSignals;
using NortaTec.Adventures.Systems.AdventureEvents;
using NortaTec.Adventures.Systems.AdventureRunner;
using NortaTec.Adventures.Systems.AdventureRunner.Interfaces;
using NortaTec.Core.Services;

namespace NortaTec.Adventures.Systems.ItemGeneration
{
    public class ItemGenerator : IItemGenerator, IAdventureEventContext
    {
        private IAdventureEventSystem m_adventureEventSystem;
        private IAdventureContext m_adventureContext;
        private ItemGeneratorDefinition m_itemGeneratorDefinition;
        private AdventureObject m_generator;
        private AdventureObject m_generated;

        public event EventHandler CurrentEventChanged;

        public event EventHandler<ItemGenerationCompleteEventArgs> GenerationComplete;

        /// <summary>
        /// Set by Initialize; CurrentEvent and ProcessCurrentEvent read it, so Initialize must run
        /// first.
        /// </summary>
        public IAdventureEventGroup EventGroup { get; private set; }

        public AdventureEvent CurrentEvent
        {
            get { return EventGroup.CurrentAdventureEvent; }
        }

        public Dictionary<string, IRollLookupTable> RollLookupTables
        {
            // Read straight from the definition, so it is usable only after Initialize.
            get { return m_itemGeneratorDefinition.RollLookupTables; }
        }

        public IDictionary<string, Func<AdventureObject>> Targets { get; private set; }

        /// <summary>
        /// The generator is pushed onto the adventure context before its first event runs. That
        /// first event runs at once unless it requires input without being marked to skip it.
        /// </summary>
        public void Initialize(ItemGeneratorDefinition itemGeneratorDefinition, string generatorEventGroup, IAdventureContext adventureContext)
        {
            m_adventureContext = adventureContext;

            // Add Generator to target
            m_generator = new AdventureObject { Name = "generator" };
            m_generator.AquireItems(itemGeneratorDefinition.Items.Values);

            // Add generated to targets
            m_generated = new AdventureObject { Name = "generated" };

            // The lambdas read the fields when called, so each target resolves to whatever object
            // the field holds at that time.
            Targets = new Dictionary<string, Func<AdventureObject>>
            {
                {
                    m_generator.Name, () => m_generator
                },
                {
                    m_generated.Name, () => m_generated
                },
            };

            m_itemGeneratorDefinition = itemGeneratorDefinition;
            // A null or empty group name falls back to the definition's DefaultEventGroup.
            var selectedEventGrpName = string.IsNullOrEmpty(generatorEventGroup)
                                           ? itemGeneratorDefinition.DefaultEventGroup
                                           : generatorEventGroup;
            // The named group must exist in EventGroups; a Clone of it is run rather than the
            // definition's own instance.
            EventGroup = itemGeneratorDefinition.EventGroups[selectedEventGrpName].Clone();

            m_adventureEventSystem = Provider.Get<IAdventureEventSystem>();
            adventureContext.PushContext(this);

            if (!CurrentEvent.InputRequired || CurrentEvent.SkipNextInputRequired)
            {
                ProcessCurrentEvent();
            }
        }

        public void ProcessCurrentEvent()
        {
            var eventResult = m_adventureEventSystem.ProcessGroup(EventGroup, m_adventureContext);

            // With a null result nothing further happens on this call.
            if (eventResult == null)
                return;

            // int.MinValue as NextEventId marks the end of the group; any other value leaves an
            // event pending, and listeners are told that the current event changed.
            if (eventResult.NextEventId == int.MinValue)
            {
                DetermineFinalItems();
            }
            else
            {
                OnCurrentEventChanged();
            }
        }

        private void DetermineFinalItems()
        {
            // if No TreasureType 
            if (!m_generator.Tags.ContainsKey("TreasureType"))
            {
                // if no generated events being processed
                if (!ProcessOnGeneratedEvents(m_generated.Items))
                {
                    ItemGenerationComplete(m_generated.Items);
                }
                return;
            }

            // Treasure Type Rules
            var treasureType = m_generator.Tags["TreasureType"];
            switch (treasureType)
            {
                case "Jewels":
                    {
                        var generatedJewels = new List<AdventureObject>();
                        var rnd = new Random();
                        // The bound is read again on each pass; with JewelCount 3 there are three
                        // rolls, giving up to three jewels.
                        for (var x = 0; x < m_generator.GetAttributeValueOrZero("JewelCount"); x++)
                        {
                            var jewel = DetermineJewel(rnd);
                            // A rolled gem missing from the Jewels set gives no jewel.
                            if (jewel == null)
                            {
                                continue;
                            }
                            // Jewels rolled with the same full name, size included, are merged: a
                            // second "Small Opal" raises the first one's QTY to 2 instead of
                            // adding a new item.
                            var existing = generatedJewels.FirstOrDefault(t => t.Name == jewel.Name);
                            if (existing != null)
                            {
                                existing.ModifyAttribute("QTY", 1);
                            }
                            else
                            {
                                generatedJewels.Add(jewel);
                            }
                        }
                        ItemGenerationComplete(generatedJewels);
                    }
                    break;
                case "Gold":
                    {
                        var goldCount = m_generator.GetAttributeValueOrZero("CoinCount");
                        var gold = new Item { Name = treasureType };
                        // Gold and silver differ only in name and GPV: CoinCount 25 yields one
                        // item with QTY 25, COIN 1 and a GPV of 1 for gold or 0.1 for silver.
                        gold.SetAttribute("QTY", goldCount);
                        gold.SetAttribute("GPV", 1);
                        gold.SetAttribute("COIN", 1);
                        ItemGenerationComplete(new List<AdventureObject> { gold });
                    }
                    break;
                case "Silver":
                    {
                        var silverCount = m_generator.GetAttributeValueOrZero("CoinCount");
                        var silver = new Item { Name = treasureType };
                        silver.SetAttribute("QTY", silverCount);
                        silver.SetAttribute("GPV", 0.1f);
                        silver.SetAttribute("COIN", 1);
                        ItemGenerationComplete(new List<AdventureObject> { silver });
                    }
                    break;
                default:
                    Console.WriteLine("Invalid TreasureType: " + m_generator.Tags["TreasureType"]);
                    // An unknown tag still completes generation with an empty list, so the context
                    // is popped.
                    ItemGenerationComplete(new List<AdventureObject>());
                    break;
            }
        }

        /// <summary>
        /// Handles at most one item per call: the first item whose OnGenerated group exists and is
        /// not complete gets a sub-context, and the method returns true. Items whose group is
        /// complete are skipped, so a later call moves on to the next one.
        /// </summary>
        private bool ProcessOnGeneratedEvents(List<AdventureObject> items)
        {
            foreach (var item in items)
            {
                var onGeneratedEventGroup = item.GetEventGroupOrNull("OnGenerated");
                if (onGeneratedEventGroup == null || onGeneratedEventGroup.IsComplete)
                    continue;

                var subContext = new AdventureEventContext();
                subContext.Initialize(onGeneratedEventGroup, m_adventureContext);
                // Registered as "item" so the sub-context's events can act on the item being
                // processed.
                subContext.Targets.Add("item", () => item);
                subContext.CurrentEventChanged += SubContextCurrentEventChanged;
                // Same rule as in Initialize: the first event runs at once unless it requires
                // input; otherwise CurrentEventChanged is raised.
                if (!subContext.CurrentEvent.InputRequired || subContext.CurrentEvent.SkipNextInputRequired)
                {
                    subContext.ProcessCurrentEvent();
                }
                else
                {
                    OnCurrentEventChanged();
                }
                return true;
            }

            return false;
        }

        /// <summary>
        /// Rolls three six-sided dice, since Random.Next(1, 7) gives 1 to 6. The first picks a
        /// table name from Jewel_Red_Dice, the second picks a jewel key from that table, and the
        /// third picks a size from Jewel_Size, so each table must have entries for 1 to 6. Returns
        /// null when the key is not in the Jewels item set.
        /// </summary>
        private AdventureObject DetermineJewel(Random rnd)
        {
            var redDiceRoll = rnd.Next(1, 7);
            var valueDiceRoll = rnd.Next(1, 7);
            var qualDiceRoll = rnd.Next(1, 7);

            // get first roll
            var jewelRedDiceTable = m_itemGeneratorDefinition.RollLookupTables["Jewel_Red_Dice"] as RollStringLookupTable;
            var jewelRedDice = jewelRedDiceTable.Values[redDiceRoll];
            // get value roll
            var nextTable = m_itemGeneratorDefinition.RollLookupTables[jewelRedDice] as RollStringLookupTable;
            var nextTableKey = nextTable.Values[valueDiceRoll];
            // get jewelobject
            var sourceJewels = m_itemGeneratorDefinition.Items["Jewels"];
            var sourceJewel = sourceJewels.GetItemOrNull(nextTableKey);

            AdventureObject determinedJewel = null;
            if (sourceJewel != null)
            {
                determinedJewel = sourceJewel.Clone();
                var qualityTable = m_itemGeneratorDefinition.RollLookupTables["Jewel_Size"] as RollStringLookupTable;
                var qualityKey = qualityTable.Values[qualDiceRoll];
                var jewelQualities = m_itemGeneratorDefinition.Items["JewelSizes"];
                var quality = jewelQualities.GetItemOrNull(qualityKey);

                // The size's name goes in front: a size named Small and a jewel named Opal give
                // "Small Opal".
                determinedJewel.Name = string.Format("{0} {1}", quality.Name, determinedJewel.Name);

                // update the jewel attributes by applying the quality modifiers
                foreach (var qualityModifier in quality.Modifiers)
                {
                    // Each size modifier is applied to the jewel's attribute with the same key,
                    // which is added first if the jewel lacks it.
                    var attr = determinedJewel.GetAttributeOrAdd(qualityModifier.Key);
                    attr.Value = attr.ApplyModifiers(qualityModifier.Value);
                }
                // QTY starts at 1; the caller counts duplicates up from there.
                determinedJewel.SetAttribute("QTY", 1);
            }
            return determinedJewel;
        }

        private void ItemGenerationComplete(List<AdventureObject> items)
        {
            if (m_itemGeneratorDefinition.PlayGeneratedItemSound)
            {
                // Only the first item with a non-empty SoundKey plays a sound.
                var soundItem = items.FirstOrDefault(t => !string.IsNullOrEmpty(t.SoundKey));
                if (soundItem != null)
                {
                    PlaySoundEffect.Dispatch(soundItem.SoundKey);
                }
            }

            // The context is popped before GenerationComplete is raised.
            m_adventureContext.PopContext(new AdventureEventContextResult { Completed = true });
            OnGenerationComplete(items);
        }

        private void OnGenerationComplete(List<AdventureObject> items)
        {
            // Copied to a local so that an unsubscribe between the null check and the call cannot
            // make it null.
            var handler = GenerationComplete;
            if (handler != null)
            {
                handler(this, new ItemGenerationCompleteEventArgs(items));
            }
        }

        private void SubContextCurrentEventChanged(object sender, EventArgs e)
        {
            var srcSubContext = sender as IAdventureEventContext;
            // Once the sender's group is complete, the generator unsubscribes and raises nothing;
            // any other change is forwarded as the generator's own CurrentEventChanged.
            if (srcSubContext != null && srcSubContext.EventGroup.IsComplete)
            {
                srcSubContext.CurrentEventChanged -= SubContextCurrentEventChanged;
            }
            else
            {
                OnCurrentEventChanged();
            }
        }

        private void OnCurrentEventChanged()
        {
            var handler = CurrentEventChanged;
            if (handler != null)
            {
                // Handlers receive null rather than EventArgs.Empty.
                handler(this, null);
            }
        }
    }
}
