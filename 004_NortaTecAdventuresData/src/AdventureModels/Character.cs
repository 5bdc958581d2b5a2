/*
 * Models a playable character whose live attribute values sit on top of a separate set of base
 * attributes, together with its inventory, its equipment slots and a vault. Every change to a live
 * attribute goes through ModifyAttribute or SetAttribute. These raise a
 * CharacterSignals.AttributeUpdated signal and then call CalculateAllValues, which rebuilds the
 * derived attributes (ADDS, HITS, LVL, LVLPTS, DICE, INVMAXSIZE, INVCURRSIZE) from the base
 * values, the equipped items and the inventory. Item flow goes through AquireItems, RemoveItem and
 * RemoveItemQuantity, which keep stack sizes, bag space and GOLD in step. Equip and UnEquip keep
 * the ten slot fields, the EQUIPD flags and EquippedItems in agreement. Initialize must run before
 * signals are sent, and CloneCharacter and ApplyChangesToBaseCharacter pass a working copy's
 * changes back to the character it came from.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NortaTec.Core.Extentions;
using NortaTec.Adventures.Data.AdventureEvents;
using NortaTec.Adventures.Data.AdventureSignals;

namespace NortaTec.Adventures.Data.AdventureModels
{
    /// <summary>
    /// Holds two layers of attributes: the inherited Attributes hold live values, and
    /// m_baseAttributes holds the permanent values that ResetAttribute and
    /// ApplyChangesToBaseCharacter fall back on.
    /// </summary>
    public class Character : AdventureObject
    {
        public Guid Guid { get; set; }

        public Gender Gender { get; set; }

        public CharacterRace Race { get; set; }

        public CharacterType Type { get; set; }

        public DateTime CreationDate { get; set; }

        public DateTime LastModifiedDate { get; set; }

        /// <summary>
        /// Set by CloneCharacter to the character that was cloned; ApplyChangesToBaseCharacter
        /// writes into it, and that method fails with a null reference if it was never set.
        /// </summary>
        public Character BaseCharacter { get; set; }

        /// <summary>
        /// Filled only by Equip and emptied by UnEquip or ReEquipItems; the sums for HITS, ADDS and
        /// INVMAXSIZE are read from this list, not from the slot fields.
        /// </summary>
        public List<AdventureObject> EquippedItems {get; set;}

        public string InProgressAdventureStoreId {get; set;}

        public CharacterVault Vault { get; set; }

        /// <summary>
        /// Permanent attribute values, keyed by attribute key. They are seeded from Attributes in
        /// Initialize when empty, and the base-attribute methods below assume the field is not
        /// null.
        /// </summary>
        private Dictionary<string, AdventureAttribute> m_baseAttributes;
        /// <summary>
        /// Hands out a new dictionary of cloned attributes, so a caller that edits the result
        /// changes nothing stored here; it returns an empty dictionary when nothing was set.
        /// </summary>
        public Dictionary<string, AdventureAttribute> GetBaseAttributes()
        {
            if (m_baseAttributes != null)
                return m_baseAttributes.ToDictionary(t => t.Key, t => t.Value.Clone());
            else
                return new Dictionary<string, AdventureAttribute>();
        }

        /// <summary>
        /// Stores clones of the given attributes; a null argument is ignored and leaves the current
        /// base set in place.
        /// </summary>
        public void SetBaseAttributes(Dictionary<string, AdventureAttribute> baseAttributes)
        {
            if (baseAttributes != null)
                m_baseAttributes = baseAttributes.ToDictionary(t => t.Key, t => t.Value.Clone());
        }

        /// <summary>
        /// Maps a level number to the AP needed to reach it. It is shared by every character, and
        /// CalculateLevel reads its keys in enumeration order, taking the first as the lowest level
        /// and the last as the highest.
        /// </summary>
        public static Dictionary<int, int> LevelToAPTable;

        /// <summary>
        /// Equipment slots, compared by reference. A two-handed item fills both hand fields and a
        /// complete set fills the five worn fields, so one item can sit in several slots at once.
        /// </summary>
        private AdventureObject m_equippedHandLeft;
        private AdventureObject m_equippedHandRight;
        private AdventureObject m_equippedWornHead;
        private AdventureObject m_equippedWornTorso;
        private AdventureObject m_equippedWornLegs;
        private AdventureObject m_equippedWornFeet;
        private AdventureObject m_equippedWornHands;
        private AdventureObject m_equippedBackpack;
        private AdventureObject m_equippedAccessory1;
        private AdventureObject m_equippedAccessory2;

        private List<string> deatchCheckAttributes;

        /// <summary>
        /// Starts the table empty, so every character computes level 1 until the table is filled.
        /// </summary>
        static Character()
        {
            LevelToAPTable = new Dictionary<int, int>();
        }

        /// <summary>
        /// While false, DispatchAttributeUpdated sends nothing, so the many recalculations during
        /// Initialize do not flood listeners.
        /// </summary>
        private bool m_isInitialized = false;

        /// <summary>
        /// Rebuilds the derived state in a fixed order: stacks are merged before re-equipping so
        /// that ReEquipItems sees the merged list, and values are calculated after equipping
        /// because the sums read EquippedItems.
        /// </summary>
        public override void Initialize()
        {
            // Clearing the flag first stops signals even when Initialize is called again on a
            // character that is already set up.
            m_isInitialized = false;
            base.Initialize();

            // Only a character with no base attributes takes them from its current Attributes;
            // base attributes set earlier are kept as they are.
            if (m_baseAttributes == null || !m_baseAttributes.Any())
            {
                if (Attributes != null)
                    m_baseAttributes = Attributes.ToDictionary(t => t.Key, t => t.Value.Clone());
            }


            // CombineItemStacks walks Items directly, so Items must exist at this point.
            CombineItemStacks();

            ReEquipItems();
            CalculateAllValues();
            
            // The vault is created when missing and always given this character through
            // Initialize.
            if (Vault == null)
            {
                Vault = new CharacterVault();
            }
            Vault.Initialize(this);
            
            m_isInitialized = true;
        }

        /// <summary>
        /// Checks each key in DeathCheckAttributes, and any value of zero or below (a missing
        /// attribute counts as zero) marks the character dead. Reasons are joined with " - ", so
        /// two failing keys A and B give "A below 0  - B below 0 ".
        /// </summary>
        public override DeathData DeadCheck()
        {
            DeathData data = new DeathData();
            foreach (var attribute in DeathCheckAttributes)
            {
                if (GetAttributeValueOrZero(attribute) <= 0)
                {
                    data.IsDead = true;
                    if (!string.IsNullOrEmpty(data.DeathReason))
                    {
                        data.DeathReason = data.DeathReason + " - " + string.Format("{0} below 0 ", attribute);
                    }
                    else
                    {
                        data.DeathReason = string.Format("{0} below 0 ", attribute);
                    }
                }
            }
            return data;
        }

        /// <summary>
        /// The tag is stored first so that listeners of TagUpdated read the new value.
        /// </summary>
        public override void SetTag(string key, string value)
        {
            base.SetTag(key, value);
            AdventureSignals.CharacterSignals.TagUpdated.Dispatch(this, key, value);
        }

        /// <summary>
        /// Moves the base and the live value by the same amount, and the signal is marked
        /// permanent. For example, with base STR 10 and live 12, adding 2 gives base 12 and live
        /// 14. A missing base attribute is created at 0 first.
        /// </summary>
        public AdventureAttribute ModifyBaseAttribute(string key, float amount)
        {
            AdventureAttribute baseAttribute = GetBaseAttributeOrAdd(key);
            baseAttribute.Value += amount;
            ModifyAttribute(key, amount, true);
            return baseAttribute;
        }

        private AdventureAttribute GetBaseAttributeOrAdd(string key)
        {
            AdventureAttribute baseAttribute;
            if (!m_baseAttributes.TryGetValue(key, out baseAttribute))
            {
                baseAttribute = AddBaseAttribute(key, 0);
            }
            return baseAttribute;
        }

        /// <summary>
        /// Applies only the change in base value to the live attribute, so modifiers already on it
        /// are kept. For example, base 10 and live 12, set to 15: the difference is 5 and live
        /// becomes 17. For a new key, the full new value is added to the live attribute.
        /// </summary>
        public AdventureAttribute SetBaseAttribute(string key, float newValue)
        {
            AdventureAttribute baseAttribute;
            if (m_baseAttributes.TryGetValue(key, out baseAttribute))
            {
                float difference = newValue - baseAttribute.Value;

                baseAttribute.Value = newValue;
                ModifyAttribute(key, difference, true);
            }
            else
            {
                baseAttribute = AddBaseAttribute(key, newValue);
                ModifyAttribute(key, newValue, true);
            }

            return baseAttribute;
        }

        /// <summary>
        /// When a definition exists, the attribute is linked to it and stored under the
        /// definition's Key rather than the key passed in; without a definition a bare attribute is
        /// stored under the given key.
        /// </summary>
        private AdventureAttribute AddBaseAttribute(string key, float newValue)
        {
            AdventureAttributeDefinition attributeDefinition;
            AdventureAttribute attribute;
            if (AttributeDefinitions.TryGetValue(key, out attributeDefinition))
            {
                attribute = new AdventureAttribute
                {
                    AttributeDefinition = attributeDefinition,
                    Value = newValue,
                    Key = attributeDefinition.Key
                };
                m_baseAttributes.Add(attributeDefinition.Key, attribute);
            }
            else
            {
                attribute = new AdventureAttribute
                {
                    Value = newValue,
                    Key = key
                };
                m_baseAttributes.Add(key, attribute);
            }

            return attribute;
        }

        /// <summary>
        /// The plain overload sends its signal as non-permanent.
        /// </summary>
        public override AdventureAttribute ModifyAttribute(string key, float amount)
        {
            return ModifyAttribute(key, amount, false);
        }

        /// <summary>
        /// The signal goes out before recalculation, so listeners get this change first, followed
        /// by separate signals for any derived attribute it altered.
        /// </summary>
        public AdventureAttribute ModifyAttribute(string key, float amount, bool isPermanent)
        {
            var attribute = base.ModifyAttribute(key, amount);

            DispatchAttributeUpdated(attribute, amount, isPermanent);

            //recalc
            CalculateAllValues();

            return attribute;
        }

        /// <summary>
        /// The previous value is read before the base call so that the signal carries the change.
        /// Since the new value is a bool, the change is taken from the value actually stored.
        /// </summary>
        public override AdventureAttribute SetAttribute(string key, bool newValue)
        {
            float previousValue = GetAttributeValueOrZero(key);
            var attribute = base.SetAttribute(key,newValue);
        
            DispatchAttributeUpdated(attribute, attribute.Value - previousValue, false);

            CalculateAllValues();

            return attribute;
        }

        /// <summary>
        /// The signal carries newValue minus the old value, which counts as 0 when the key did not
        /// exist before.
        /// </summary>
        public override AdventureAttribute SetAttribute(string key, float newValue)
        {
            float previousValue = GetAttributeValueOrZero(key);
            var attribute = base.SetAttribute(key, newValue);

			DispatchAttributeUpdated(attribute, newValue - previousValue, false);

            //recalc
			CalculateAllValues();

            return attribute;
        }

        /// <summary>
        /// The old value is looked up by the definition's Key, the same key the base call writes.
        /// </summary>
        public override AdventureAttribute SetAttribute(AdventureAttributeDefinition definition, float newValue)
        {
            float previousValue = GetAttributeValueOrZero(definition.Key);
            var attribute = base.SetAttribute(definition, newValue);

            DispatchAttributeUpdated(attribute, newValue - previousValue, false);

            //recalc
            CalculateAllValues();

            return attribute;
        }

        /// <summary>
        /// Goes through SetAttribute, so a reset raises a signal and triggers recalculation; a key
        /// with no base value is reset to 0.
        /// </summary>
        public override void ResetAttribute(string attribute)
        {
            var baseValue = GetBaseAttributeValueOrZero(attribute);
            SetAttribute(attribute,baseValue);
        }

        /// <summary>
        /// Sends nothing until Initialize has finished.
        /// </summary>
        private void DispatchAttributeUpdated(AdventureAttribute attribute, float amount, bool isPermanent)
        {
            if(m_isInitialized)
            {
                AdventureSignals.CharacterSignals.AttributeUpdated.Dispatch(this, attribute, amount, isPermanent);
            }
        }

        /// <summary>
        /// Each step recomputes one derived attribute from scratch and sends a signal only when its
        /// value really changed, so calling this many times in a row is harmless.
        /// </summary>
        private void CalculateAllValues()
        {
            CalculateAdds();
            CalculateHits();
            CalculateLevel();
            CalculateDice();
            CalculateInventorySpace();
        }

        /// <summary>
        /// INVMAXSIZE is INVBASESIZE plus the INVSLOTS of each equipped item; for example, base 10
        /// and a backpack with 5 slots gives 15.
        /// </summary>
        private void CalculateInventorySpace()
        {
            var newCalculatedValue = GetAttributeValueOrZero("INVBASESIZE");

            if (EquippedItems != null)
            {
                foreach (var item in EquippedItems)
                {
                    var itemCalculatedValue = item.GetAttributeValueOrZero("INVSLOTS");
                    newCalculatedValue += itemCalculatedValue;
                }
            }

            var invMaxAttribute = GetAttributeOrAdd("INVMAXSIZE");
            if (!invMaxAttribute.Value.Equals(newCalculatedValue))
            {
                float difference = newCalculatedValue - invMaxAttribute.Value;
                invMaxAttribute.Value = newCalculatedValue;
                DispatchAttributeUpdated(invMaxAttribute, difference, false);
            }

            // Each stack that is not equipped counts as one slot whatever its QTY, and coins and
            // treasure take no space. Equipping an item therefore frees a slot.
            var itemCount = Items.Count(i => !i.IsAttributeFlagTrue("EQUIPD") && !i.HasAttribute("COIN") && !i.HasAttribute("TREAS"));
            var invCurSizeAttribute = GetAttributeOrAdd("INVCURRSIZE");
            if (!invCurSizeAttribute.Value.Equals(itemCount))
            {
                var difference = itemCount - invCurSizeAttribute.Value;
                invCurSizeAttribute.Value = itemCount;
                DispatchAttributeUpdated(invCurSizeAttribute, difference, false);
            }
        }

        /// <summary>
        /// HITS is only the sum of the equipped items' HITS, so any HITS value set directly on the
        /// character is overwritten on the next recalculation.
        /// </summary>
        private void CalculateHits()
        {
            var newCalculatedValue = 0f;
            if (EquippedItems != null)
            {
                foreach (var item in EquippedItems)
                {
                    var itemCalculatedValue = item.GetAttributeValueOrZero("HITS");
                    newCalculatedValue += itemCalculatedValue;
                }
            }

            var hitsAttribute = GetAttributeOrAdd("HITS");
            if (!hitsAttribute.Value.Equals(newCalculatedValue))
            {
                float difference = newCalculatedValue - hitsAttribute.Value;
                hitsAttribute.Value = newCalculatedValue;
                DispatchAttributeUpdated(hitsAttribute, difference, false);
            }
        }

        /// <summary>
        /// Each key in AddsAttributeKeys adds its excess over AddsOverValue, and equipped items add
        /// their ADDS. For example, with AddsOverValue 12, STR 15 and DEX 10 give 3, and a ring
        /// with ADDS 2 brings the total to 5.
        /// </summary>
        private void CalculateAdds()
        {
            var newCalculatedValue = 0f;
            foreach(var addsAttribute in AddsAttributeKeys)
            {
                var attValue = GetAttributeValueOrZero(addsAttribute);
                if (attValue > AddsOverValue)
                {
                    newCalculatedValue += attValue - AddsOverValue;
                }
            }

            if (EquippedItems != null)
            {
                foreach (var item in EquippedItems)
                {
                    newCalculatedValue += item.GetAttributeValueOrZero("ADDS");
                }
            }

            var addAttribute = GetAttributeOrAdd("ADDS");
            if (!addAttribute.Value.Equals(newCalculatedValue))
            {
                float difference = newCalculatedValue - addAttribute.Value;
                addAttribute.Value = newCalculatedValue;
                DispatchAttributeUpdated(addAttribute, difference, false);
            }
        }

        /// <summary>
        /// Finds the last level whose AP threshold has been reached. With the table {1:0, 2:100,
        /// 3:300}, AP 150 gives level 2, AP 500 gives 3, and AP below the first threshold stays at
        /// level 1.
        /// </summary>
        private void CalculateLevel()
        {
            int ap = (int)GetAttributeValueOrZero("AP");
            int prevLevel = (int)GetAttributeValueOrZero("LVL");
            int curLevel = 1;

            // An empty or missing table leaves the level at 1.
            if (LevelToAPTable != null && LevelToAPTable.Count >= 1)
            {
                var keys = LevelToAPTable.Keys.ToList();
                if (ap >= LevelToAPTable[keys[0]])
                {
                    if (ap < LevelToAPTable[keys[keys.Count - 1]])
                    {
                        for (int i = 0; i < keys.Count - 1; i++)
                        {
                            if (ap >= LevelToAPTable[keys[i]] && ap < LevelToAPTable[keys[i + 1]])
                            {
                                curLevel = keys[i];
                                break;
                            }
                        }
                    }
                    else
                    {
                        curLevel = keys[keys.Count-1];
                    }
                }
            }

            // Only a change in level touches LVL and LVLPTS, so recalculating with the same AP
            // sends nothing.
            if(prevLevel != curLevel)
            {
                var levelAttribute = GetAttributeOrAdd("LVL");
                levelAttribute.Value = curLevel;

                var levelDiff = curLevel - prevLevel;
                // A previous level of 0 means the level was never set, so the first calculation
                // gives no points. Otherwise each level gained adds its own number: going from 2
                // to 4 adds 3 + 4 = 7. A drop in level gives a negative difference, the loop does
                // not run, and no points are taken away.
                if(prevLevel != 0)
                {
                    var levelPointsAttribute = GetAttributeOrAdd("LVLPTS");
                    int levelPtsToAdd = 0;
                    for(int i = 0; i < levelDiff; i++)
                    {
                        var newLevel = prevLevel + i + 1;
                        levelPtsToAdd += (newLevel);
                    }
                    levelPointsAttribute.Value += levelPtsToAdd;
                    DispatchAttributeUpdated(levelPointsAttribute, levelPtsToAdd, false);
                }

                DispatchAttributeUpdated(levelAttribute, levelDiff, false);
            }
        }

        /// <summary>
        /// Logs an error and returns -1 for a level below 0 or above the table's count; any other
        /// level is looked up in the table as a key.
        /// </summary>
        public int GetAdventurePointsForLevel(int level)
        {
            if(level < 0 || level > LevelToAPTable.Count)
            {
                Console.WriteLine("Character.CalculateLevel(): Error in level index - " + level);
                return -1;
            }

            return LevelToAPTable[level];
        }

        /// <summary>
        /// Dice come from every item in Items that is a weapon with EQUIPD true, not from
        /// EquippedItems.
        /// </summary>
        private void CalculateDice()
        {
            float newCalculatedValue = 0f;
            if(Items != null)
            {
                foreach(var item in Items)
                {
                    if(item.HasAttribute("WEPN") && item.IsAttributeFlagTrue("EQUIPD"))
                    {
                        newCalculatedValue += item.GetAttributeValueOrZero("DICE");
                    }
                }
            }

            // A character with no dice from weapons still attacks with 1 die.
            if(newCalculatedValue <= 0)
            {
                newCalculatedValue = 1;
            }


            var atackDiceAttribute = GetAttributeOrAdd("DICE");
            if (!atackDiceAttribute.Value.Equals(newCalculatedValue))
            {
                float difference = newCalculatedValue - atackDiceAttribute.Value;
                atackDiceAttribute.Value = newCalculatedValue;
                DispatchAttributeUpdated(atackDiceAttribute, difference, false);
            }
        }

        /// <summary>
        /// Reads the stored base value, or 0 when the key has no base attribute.
        /// </summary>
        public float GetBaseAttributeValueOrZero(string key)
        {
            AdventureAttribute att;
            if (m_baseAttributes.TryGetValue(key, out att))
            {
                return att.Value;
            }
            return 0;
        }

        /// <summary>
        /// Items go into one of three paths: coins or treasure merge by name, single-unit items
        /// become one stack each, and stackable items fill existing stacks before new ones are
        /// opened. Everything that is placed or refused is recorded in the result, which then
        /// drives the GOLD change, auto-equipping and one ItemsAquired signal.
        /// </summary>
        public override AcquireItemsResult AquireItems(ICollection<AdventureObject> items)
        {
            if (Items == null)
            {
                Items = new List<AdventureObject>();
            }

            AcquireItemsResult acquireItemsResult = new AcquireItemsResult();
            foreach (var item in items)
            {
                // The QTY value is cut to a whole number; a non-coin item with QTY 0 or less is
                // skipped and does not appear in the result at all.
                var itemQty = (int)item.GetAttributeValueOrZero("QTY");

                //determine if of coin or treasure type
                if (item.HasAttribute("COIN") || item.HasAttribute("TREAS"))
                {
                    // A coin or treasure stack of the same name takes the incoming quantity, and
                    // the incoming object itself is not added to Items; it still goes into the
                    // result as acquired.
                    var coinItem = Items.FirstOrDefault(t => t.Name.Equals(item.Name));
                    if (coinItem != null)
                    {
                        //existing coin stack, modify iteal qty
                        coinItem.ModifyAttribute("QTY", itemQty);
                    }
                    else
                    {
                        Items.Add(item);
                        item.AttributeModified += ItemAttributeModified;
                    }

                    acquireItemsResult.AddAcquiredItem(item);

                }
                else
                {
                    // Only non-coin items reach this point, and they take bag space through
                    // AddNewItemStack.
                    if (itemQty > 0)
                    {
                        // A missing or zero STACKSIZE counts as a stack limit of 1.
                        int itemStackLimit = ((int)item.GetAttributeValueOrZero("STACKSIZE") == 0) ? 1 : (int)item.GetAttributeValueOrZero("STACKSIZE");

                        if (itemStackLimit == 1)
                        {
                            if (itemQty == 1)
                            {
                                AddNewItemStack(item, acquireItemsResult);
                            }
                            else
                            {
                                // A quantity above 1 with a limit of 1 is split into clones of QTY
                                // 1, each needing its own free slot, so a nearly full bag can take
                                // some of them and refuse the rest.
                                for (int i = 0; i < itemQty; i++)
                                {
                                    var tempItem = item.Clone();
                                    tempItem.SetAttribute("QTY", 1);
                                    AddNewItemStack(tempItem, acquireItemsResult);
                                }
                            }
                        }
                        else
                        {
                            //find existing stacks of item
                            var existingItems = Items.Where(t => t.Name.Equals(item.Name) && (int)t.GetAttributeValueOrZero("QTY") < itemStackLimit);
                            // Existing stacks below the limit are topped up without a space check,
                            // since they already hold a slot. Each top-up is recorded as a clone
                            // carrying only the amount added.
                            foreach (var existingItem in existingItems)
                            {
                                //fill item to limit
                                var existingItemQty = (int)existingItem.GetAttributeValueOrZero("QTY");
                                var qtyToFill = Math.Min(itemQty, itemStackLimit - existingItemQty);
                                existingItem.ModifyAttribute("QTY", qtyToFill);
                                itemQty = itemQty - qtyToFill;
                                var tempItem = item.Clone();
                                tempItem.SetAttribute("QTY", qtyToFill);
                                acquireItemsResult.AddAcquiredItem(tempItem);
                                if (itemQty == 0)
                                    break;
                            }

                            //add new stacks of item after filling existing ones
                            while (itemQty > 0)
                            {
                                // New stacks are capped at the limit. For example, with limit 20,
                                // an existing stack of 15 and 30 incoming, the fill adds 5 and new
                                // stacks of 20 and 5 follow. The quantity still drops when a stack
                                // is refused, so the loop always ends.
                                var newItemQty = (itemQty <= itemStackLimit) ? itemQty : itemStackLimit;
                                var tempItem = item.Clone();
                                tempItem.SetAttribute("QTY", newItemQty);
                                AddNewItemStack(tempItem, acquireItemsResult);
                                itemQty -= newItemQty;
                            }

                        }
                    }
                }
            }

            //modify gold attribute of character
            if (!acquireItemsResult.AcquiredLootValue.EpsilonZero())
            {
                // The loot value is worked out by the result object; it moves the base GOLD, and a
                // value of zero within epsilon is skipped.
                this.ModifyBaseAttribute("GOLD", acquireItemsResult.AcquiredLootValue);
            }

            //auto equip
            foreach (var item in acquireItemsResult.AcquiredItems.Where(t => t.IsAttributeFlagTrue("EQUIP")))
            {
                // Only acquired items whose EQUIP flag is true are tried, and one that finds no
                // free slot simply stays in the bag.
                if (Equip(item))
                {
                    System.Diagnostics.Trace.WriteLine("Auto Equipped: " + item.Name);
                }
            }

            // One signal covers the whole call, and it is sent only when something was acquired.
            if (acquireItemsResult.AcquiredItems.Any())
            {
                AdventureSignals.CharacterSignals.ItemsAquired.Dispatch(this, acquireItemsResult.AcquiredItems.ToList());
            }

            return acquireItemsResult;
        }

        /// <summary>
        /// Merges items of the same name into the one being visited and removes the others. For
        /// example, stacks of 10, 5 and 3 become one stack of 18; stack limits are ignored.
        /// </summary>
        private void CombineItemStacks()
        {
            List<AdventureObject> itemsToRemove = new List<AdventureObject>();

            // Items that have any EQUIP attribute are never merged into, since each equippable
            // piece must stay a separate object.
            foreach (var item in Items)
            {
                var isEquipAtt = item.GetAttributeOrNull("EQUIP");
                if (isEquipAtt == null)
                {
                    if (itemsToRemove.Contains(item))
                    {
                        continue;
                    }

                    // The first matching entry is taken as the one kept, and every later match is
                    // added to it and marked for removal.
                    var existingStacks = Items.Where(t => t.Name.Equals(item.Name)).ToList();
                    if (existingStacks.Count > 1)
                    {
                        for (int i = 1; i < existingStacks.Count; i++)
                        {
                            var extraStackItem = existingStacks[i];
                            item.ModifyAttribute("QTY", extraStackItem.GetAttributeValueOrZero("QTY"));
                            itemsToRemove.Add(extraStackItem);
                        }
                    }
                }
            }

            // Removal happens after the walk because changing Items while enumerating it would
            // throw.
            foreach (var itemToRemove in itemsToRemove)
            {
                Items.Remove(itemToRemove);
            }
        }

        /// <summary>
        /// Refuses the stack and records it as not acquired when INVCURRSIZE has reached
        /// INVMAXSIZE. For example, at max 10 and current 10, nothing more fits.
        /// </summary>
        private bool AddNewItemStack(AdventureObject item, AcquireItemsResult acquireItemsResult)
        {
            float invMax = GetAttributeValueOrZero("INVMAXSIZE");
            float invCurr = GetAttributeValueOrZero("INVCURRSIZE");
            if (invCurr >= invMax)
            {
                //bag is full!!

                acquireItemsResult.AddNotAcquiredItem(item);

                return false;
            }



            // The subscription lets later QTY changes on this stack send item signals and adjust
            // GOLD through ItemAttributeModified.
            Items.Add(item);
            item.AttributeModified += ItemAttributeModified;


            //modify invcursize
            var invCurrAttribute = GetAttributeOrAdd("INVCURRSIZE");
            // INVCURRSIZE is raised here at once so that later stacks in the same AquireItems call
            // see the bag filling up; the next recalculation recounts it from Items.
            invCurrAttribute.Value += 1;

            //add to pickuped items
            acquireItemsResult.AddAcquiredItem(item);

            return true;
        }

        /// <summary>
        /// Takes the base removal first and does nothing more when that fails, returning false.
        /// </summary>
        public override bool RemoveItem(AdventureObject item)
        {
            if (base.RemoveItem(item))
            {
                //modify slots used
                if (item.IsAttributeFlagTrue("EQUIPD"))
                {
                    // An equipped item takes no bag slot, so it is unequipped with keepInBag
                    // false, which needs no free space, instead of lowering INVCURRSIZE.
                    UnEquip(item, false);
                }
                else if (!item.HasAttribute("COIN") && !item.HasAttribute("TREAS"))
                {
                    var attribute = GetAttributeOrAdd("INVCURRSIZE");
                    attribute.Value -= 1;
                }

                // The base GOLD drops by GPV times QTY, so selling or dropping a stack of 4 worth
                // 5 each removes 20.
                if (item.GetAttributeValueOrZero("GPV") != 0)
                {
                    ModifyBaseAttribute("GOLD", -item.GetAttributeValueOrZero("GPV") * item.GetAttributeValueOrZero("QTY"));
                }

                // Unsubscribing stops further QTY changes on the removed object from affecting
                // this character.
                item.AttributeModified -= ItemAttributeModified;
                AdventureSignals.CharacterSignals.ItemDropped.Dispatch(this, item);

                return true;
            }
            return false;
        }

        /// <summary>
        /// The public overload includes equipped items.
        /// </summary>
        public override int RemoveItemQuantity(string itemName, int removeQuantity)
        {
            return RemoveItemQuantity(itemName, removeQuantity, true);
        }

        /// <summary>
        /// Removes up to removeQuantity units across stacks of the given name in list order and
        /// returns how many were really removed. When the stacks run out, that count is less than
        /// requested.
        /// </summary>
        public int RemoveItemQuantity(string itemName, int removeQuantity, bool includeEquipped)
        {
            if (Items == null)
            {
                Items = new List<AdventureObject>();
            }

            int remainingQuantity = removeQuantity;

            float goldCost = 0;
            var stackedItems = Items.Where(t => t.Name.Equals(itemName));
            // This skips any stack that has an EQUIPD attribute, whatever its value.
            if (!includeEquipped)
            {
                stackedItems = stackedItems.Where(t=>!t.HasAttribute("EQUIPD"));
            }
            var stackItems = stackedItems.ToList();
            foreach (var item in stackItems)
            {
                if (item.Name.Equals(itemName))
                {
                    var itemCurrQty = item.GetAttributeValueOrZero("QTY");
                    // A stack larger than the remaining amount is only reduced, which ends the
                    // loop. Otherwise the whole stack goes and the loop moves to the next one.
                    if (itemCurrQty > remainingQuantity)
                    {
                        item.ModifyAttribute("QTY", -remainingQuantity);
                        goldCost += -item.GetAttributeValueOrZero("GPV") * remainingQuantity;
                        remainingQuantity = 0;
                        AdventureSignals.CharacterSignals.ItemDropped.Dispatch(this, item);
                        break;
                    }
                    else
                    {
                        // Unequipping first puts the stack back into the INVCURRSIZE count through
                        // recalculation, so the decrement below after removal leaves the count
                        // correct.
                        if (item.IsAttributeFlagTrue("EQUIPD"))
                        {
                            UnEquip(item, false);
                        }

                        remainingQuantity -= (int)itemCurrQty;
                        goldCost -= item.GetAttributeValueOrZero("GPV") * itemCurrQty;

                        Items.Remove(item);

                        if (!item.HasAttribute("COIN") && !item.HasAttribute("TREAS"))
                        {
                            var invCurAttribute = GetAttributeOrAdd("INVCURRSIZE");
                            invCurAttribute.Value -= 1;
                        }

                        AdventureSignals.CharacterSignals.ItemDropped.Dispatch(this, item);

                        if (remainingQuantity == 0)
                        {
                            break;
                        }
                    }
                }
            }

            // For example, removing 7 from stacks of 5 and 10 with GPV 2: the first stack goes
            // (cost -10), the second drops to 8 (cost -4), GOLD changes by -14 and 7 is returned.
            var actualRemovedQuantity = removeQuantity - remainingQuantity;

            //remove gold from character
            ModifyBaseAttribute("GOLD", goldCost);

            return actualRemovedQuantity;
        }

        /// <summary>
        /// Cloning a character always produces a Character through CloneCharacter.
        /// </summary>
        public override AdventureObject Clone()
        {
            return CloneCharacter();
        }

        /// <summary>
        /// Builds a working copy that keeps the same Guid, gets fresh dates, and points back to
        /// this character as BaseCharacter.
        /// </summary>
        public Character CloneCharacter()
        {
            var character = new Character
            {
                Guid = Guid,
                Gender = Gender,
                Race = Race,
                Type = Type,
                CreationDate = DateTime.UtcNow,
                LastModifiedDate = DateTime.UtcNow,
                //use same items reference to update inventory of cloned back to bookmark on new session
                Items = Items,
                EquippedItems = EquippedItems,
                BaseCharacter = this
            };

            // CloneTo runs after construction so the inherited state is copied onto the new
            // object.
            CloneTo(character); 
            // The copy's base values are this character's current values, so temporary changes
            // carried now become the copy's starting point.
            character.m_baseAttributes = Attributes.ToDictionary(t => t.Key, t => t.Value.Clone());
            // Initialize calls ReEquipItems, which gives the copy a new EquippedItems list, while
            // Items stays the same list shared with this character.
            character.Initialize();

            return character;
        }

        /// <summary>
        /// Writes the copy's state back to BaseCharacter, rebuilds its equipment and derived
        /// values, and announces it; it always returns true.
        /// </summary>
        public bool ApplyChangesToBaseCharacter()
        {
            BaseCharacter.Name = Name;
            BaseCharacter.Description = Description;
            BaseCharacter.FullDescription = FullDescription;
            BaseCharacter.ImagePath = ImagePath;
            // The base character's live attributes come from this copy's base attributes, so
            // changes that were not permanent are dropped.
            BaseCharacter.Attributes = m_baseAttributes.ToDictionary(t => t.Key, t => t.Value.Clone());
            BaseCharacter.Modifiers = Modifiers;
            // Items are cloned one by one, so the base character no longer shares item objects
            // with the copy; Modifiers, by contrast, is shared by reference.
            BaseCharacter.Items = Items != null ? Items.Select(t => t.Clone()).ToList() : null;
            BaseCharacter.Tags = Tags.ToDictionary(t => t.Key, t => t.Value);
            BaseCharacter.EventGroups = EventGroups != null ? EventGroups.ToDictionary(t => t.Key, t => t.Value.Clone()) : null;
            BaseCharacter.Requirements = Requirements != null ? Requirements.ToDictionary(t => t.Key, t => t.Value.Clone()) : null;
            // The cloned items keep their EQUIPD flags, so re-equipping restores the same
            // equipment before values are recalculated.
            BaseCharacter.ReEquipItems();
            BaseCharacter.CalculateAllValues();

            //disptach signal
            AdventureSignals.CharacterSignals.ReInitialized.Dispatch(BaseCharacter);
            return true;   
        }

        public bool UnEquip(AdventureObject item, bool keepInBag = true)
        {
            var currVal = GetAttributeValueOrZero("INVCURRSIZE");
            var maxVal = GetAttributeValueOrZero("INVMAXSIZE");
            var slots = item.GetAttributeValueOrZero("INVSLOTS");

            // Unequipping is refused unless the bag, after losing this item's INVSLOTS, still has
            // room for the item. For max 10, slots 4 and current 6, 6 >= 6, so the unequip fails.
            // An item leaving the character (keepInBag false) needs no room.
            if (keepInBag && currVal >= (maxVal - slots))
            {
                return false;
            }
            else
            {
                // Only an item that is equippable and currently flagged as equipped is unequipped;
                // anything else returns false.
                if (item.HasAttribute("EQUIP") && item.IsAttributeFlagTrue("EQUIPD"))
                {
                    //put item away
                    UnEquipItemFromSlots(item);
                    item.SetAttribute("EQUIPD", false);

                    EquippedItems.Remove(item);

                    CalculateAllValues();
                    AdventureSignals.CharacterSignals.EquippedItemsUpdated.Dispatch(this, item);

                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Equips the item if possible
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public bool Equip(AdventureObject item)
        {
            // An item that is already flagged EQUIPD is refused, which is why ReEquipItems clears
            // the flag before calling this.
            if (item.HasAttribute("EQUIP") && !item.IsAttributeFlagTrue("EQUIPD"))
            {
                //equip item and put in inventory
                //replace existing items if needed
                if (EquipItemInSlots(item))
                {
                    // The flag, the list and the slots change together, and recalculation follows
                    // so that HITS, ADDS, DICE and inventory size reflect the new item.
                    item.SetAttribute("EQUIPD", true);

                    EquippedItems.Add(item);

                    CalculateAllValues();
                    AdventureSignals.CharacterSignals.EquippedItemsUpdated.Dispatch(this, item);

                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Picks the slot from the first matching attribute in this order, so an item with both
        /// WEPN and WHEAD goes into the hands. A full slot returns false and never replaces what is
        /// there, and an item with no slot attribute always succeeds without using a slot.
        /// </summary>
        private bool EquipItemInSlots(AdventureObject item)
        {
            if (item.HasAttribute("SGLH") || (item.HasAttribute("WEPN") && !item.HasAttribute("DBLH")))
            {
                return EquipSingleHandedItemInSlots(item);
            }
            else if (item.HasAttribute("DBLH"))
            {
                return EquipDoubleHandedItemInSlots(item);
            }
            else if (item.HasAttribute("CSET"))
            {
                return EquipCompleteSetItemInSlots(item);
            }
            else if (item.HasAttribute("WHEAD"))
            {
                return EquipItemInSlots(item, ref m_equippedWornHead);
            }
            else if (item.HasAttribute("WTORSO"))
            {
                return EquipItemInSlots(item, ref m_equippedWornTorso);
            }
            else if (item.HasAttribute("WLEGS"))
            {
                return EquipItemInSlots(item, ref m_equippedWornLegs);
            }
            else if (item.HasAttribute("WFEET"))
            {
                return EquipItemInSlots(item, ref m_equippedWornFeet);
            }
            else if (item.HasAttribute("WHANDS"))
            {
                return EquipItemInSlots(item, ref m_equippedWornHands);
            }
            else if (item.HasAttribute("BKPK"))
            {
                return EquipItemInSlots(item, ref m_equippedBackpack);
            }
            else if (item.HasAttribute("ACSRY"))
            {
                return EquipAccessoryItemInSlots(item);
            }
            else
                return true;
        }

        /// <summary>
        /// The slot is passed by ref so that assigning it stores the item in the field itself.
        /// </summary>
        private bool EquipItemInSlots(AdventureObject item, ref AdventureObject slot)
        {
            if (slot == null)
            {
                slot = item;
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// Fills the left hand first, then the right.
        /// </summary>
        private bool EquipSingleHandedItemInSlots(AdventureObject item)
        {
            if (m_equippedHandLeft == null)
            {
                m_equippedHandLeft = item;
                return true;
            }
            else if (m_equippedHandRight == null)
            {
                m_equippedHandRight = item;
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// Fills the first accessory slot first, then the second.
        /// </summary>
        private bool EquipAccessoryItemInSlots(AdventureObject item)
        {
            if (m_equippedAccessory1 == null)
            {
                m_equippedAccessory1 = item;
                return true;
            }
            else if (m_equippedAccessory2 == null)
            {
                m_equippedAccessory2 = item;
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// Needs both hands empty, and then puts the same item in both.
        /// </summary>
        public bool EquipDoubleHandedItemInSlots(AdventureObject item)
        {
            if (m_equippedHandLeft == null && m_equippedHandRight == null)
            {
                m_equippedHandLeft = item;
                m_equippedHandRight = item;
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// Needs all five worn slots empty, and then puts the same item in each; the backpack slot
        /// is not part of the set.
        /// </summary>
        public bool EquipCompleteSetItemInSlots(AdventureObject item)
        {
            if (m_equippedWornHead == null && m_equippedWornTorso == null
                && m_equippedWornLegs == null && m_equippedWornHands == null
                && m_equippedWornFeet == null)
            {
                m_equippedWornHead = item;
                m_equippedWornTorso = item;
                m_equippedWornLegs = item;
                m_equippedWornHands = item;
                m_equippedWornFeet = item;
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// Checks every slot by reference so that items filling several slots are fully cleared,
        /// and returns whether any slot held the item.
        /// </summary>
        private bool UnEquipItemFromSlots(AdventureObject item)
        {
            bool returnValue = false;  
            if (m_equippedHandRight == item)
            {
                m_equippedHandRight = null;
                returnValue = true;
            }

            if (m_equippedHandLeft == item)
            {
                m_equippedHandLeft = null;
                returnValue = true;
            }

            if (m_equippedWornHead == item)
            {
                m_equippedWornHead = null;
                returnValue = true;
            }

            if (m_equippedWornTorso == item)
            {
                m_equippedWornTorso = null;
                returnValue = true;
            }

            if (m_equippedWornLegs == item)
            {
                m_equippedWornLegs = null;
                returnValue = true;
            }

            if (m_equippedWornFeet == item)
            {
                m_equippedWornFeet = null;
                returnValue = true;
            }

            if (m_equippedWornHands == item)
            {
                m_equippedWornHands = null;
                returnValue = true;
            }

            if (m_equippedBackpack == item)
            {
                m_equippedBackpack = null;
                returnValue = true;
            }  

            if (m_equippedAccessory1 == item)
            {
                m_equippedAccessory1 = null;
                returnValue = true;
            }

            if (m_equippedAccessory2 == item)
            {
                m_equippedAccessory2 = null;
                returnValue = true;
            }


            return returnValue;
        }

        /// <summary>
        /// Rebuilds the equipment from the EQUIPD flags in list order, so when items compete for a
        /// slot the earlier one wins, and the loser stays in the bag with EQUIPD false. It returns
        /// false when there are no items.
        /// </summary>
        public bool ReEquipItems()
        {
            EquippedItems = new List<AdventureObject>();
            ClearAllEquipmentSlots();

            if (Items == null)
                return false;

            foreach (var item in Items)
            {
                // A stack with QTY 0 is raised to 1.
                if (item.GetAttributeValueOrZero("QTY").EpsilonZero())
                {
                    item.SetAttribute("QTY", 1);
                }

                // The flag is cleared first because Equip refuses items already flagged as
                // equipped.
                if (item.IsAttributeFlagTrue("EQUIPD"))
                {
                    item.SetAttribute("EQUIPD", false);
                    Equip(item);
                }
            }

            return true;
        }

        private void ClearAllEquipmentSlots()
        {
            m_equippedHandLeft = null;
            m_equippedHandRight = null;
            m_equippedWornHead = null;
            m_equippedWornTorso = null;
            m_equippedWornLegs = null;
            m_equippedWornFeet = null;
            m_equippedWornHands = null;
            m_equippedBackpack = null;
            m_equippedAccessory1 = null;
            m_equippedAccessory2 = null;
        }

        /// <summary>
        /// Handles QTY changes on subscribed items: a rise sends ItemsAquired, a fall sends
        /// ItemDropped, and other keys are ignored.
        /// </summary>
        void ItemAttributeModified(object sender, AttributeModifiedEventArgs e)
        {
            if (e.Key == "QTY")
            {
                if (e.Amount > 0)
                {
                    AdventureSignals.CharacterSignals.ItemsAquired.Dispatch(this, new List<AdventureObject>(){e.Target});
                }
                else if (e.Amount < 0)
                {
                    AdventureSignals.CharacterSignals.ItemDropped.Dispatch(this, e.Target);
                }
                // The live GOLD (not the base value) moves by GPV times the change; for example,
                // GPV 3 and +4 adds 12, sent as non-permanent.
                ModifyAttribute("GOLD", e.Target.GetAttributeValueOrZero("GPV") * e.Amount);
            }
        }
        
    }
}
