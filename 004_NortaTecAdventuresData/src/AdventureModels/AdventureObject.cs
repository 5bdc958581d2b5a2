using NortaTec.Adventures.Data.AdventureEvents;
using NortaTec.Adventures.Data.DataPersistance;
using NortaTec.Adventures.Data.Extensions;
using NortaTec.Core.Services;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using NortaTec.Adventures.Data.AdventureEnums;
using System;

namespace NortaTec.Adventures.Data.AdventureModels
{
    /// <summary>
    /// Game entity holding attributes, modifiers, tags, items and event groups. The static
    /// attribute tables are shared by every instance.
    /// </summary>
    public class AdventureObject
    {
        [IgnoreDataMember]
        public readonly long InstanceId;

        private static long m_nextInstanceId = 0;
        private string m_pluralName;

        [IgnoreDataMember]
        public static IDictionary<string, AdventureAttributeDefinition> AttributeDefinitions { get; set; }

        [IgnoreDataMember]
        public static string[] PrimeAttributeKeys { get; set; }

        [IgnoreDataMember]
        public static string[] AddsAttributeKeys { get; set; }

        [IgnoreDataMember]
        public static Dictionary<string, string> CombatAttributeKeys { get; set; }

        [IgnoreDataMember]
        public static string[] DifficultyAttributeKeys { get; set; }

        [IgnoreDataMember]
        public static float AddsOverValue { get; set; }

        [IgnoreDataMember]
        public static Dictionary<string, float> DifficultyValues { get; set; }

        [IgnoreDataMember]
        public static string[] DeathCheckAttributes { get; set; }

        [IgnoreDataMember]
        public static string[] MonsterDeathCheckAttributes { get; set; }

        public string Name { get; set; }

        public string PluralName
        {
            get { return string.IsNullOrEmpty(m_pluralName) ? Name : m_pluralName; }
            set { m_pluralName = value; }
        }

        public string Description { get; set; }
        public string FullDescription { get; set; }
        public string ImagePath { get; set; }
        public string SoundKey { get; set; }
        public Dictionary<string, AdventureAttribute> Attributes { get; set; }
        public Dictionary<string, List<AdventureModifier>> Modifiers { get; set; }
        public Dictionary<string, AdventureEventGroup> EventGroups { get; set; }
        public Dictionary<string, string> Tags { get; set; }
        public Dictionary<string, AdventureAttribute> Requirements { get; set; }
        public List<AdventureObject> Items { get; set; }

        /// <summary>
        /// Raised when an attribute is modified
        /// </summary>
        public EventHandler<AttributeModifiedEventArgs> AttributeModified;

        /// <summary>
        /// The persistence system is read once, at first use of the type, so a configuration loaded
        /// later is not picked up here. If a configuration exists but lacks either group key, the
        /// indexer throws and the type fails to initialize.
        /// </summary>
        static AdventureObject()
        {
            AttributeDefinitions = new Dictionary<string, AdventureAttributeDefinition>();
            PrimeAttributeKeys = new string[0];
            AddsAttributeKeys = new string[0];
            DifficultyAttributeKeys = new string[0];
            DeathCheckAttributes = new string[0];
            MonsterDeathCheckAttributes = new string[0];

            var dataPersistaceSystem = Provider.Get<DataPersistanceSystem>();
            if (dataPersistaceSystem != null)
            {
                var ipConfiguration = dataPersistaceSystem.CurrentIpConfiguration;
                if (ipConfiguration != null)
                {
                    DeathCheckAttributes = ipConfiguration.AdventureAttributeGroups["DeathCheckAttributes"].ToArray();
                    MonsterDeathCheckAttributes = ipConfiguration.AdventureAttributeGroups["MonsterDeathCheckAttributes"].ToArray();
                }
            }
        }

        /// <summary>
        /// Items, EventGroups and Requirements start out null; Items becomes non-null once
        /// Initialize or any item method runs.
        /// </summary>
        public AdventureObject()
        {
            InstanceId = m_nextInstanceId++;

            Name = string.Empty;
            Description = string.Empty;
            FullDescription = string.Empty;
            ImagePath = string.Empty;
            SoundKey = string.Empty;
            Attributes = new Dictionary<string, AdventureAttribute>();
            Modifiers = new Dictionary<string, List<AdventureModifier>>();
            Tags = new Dictionary<string, string>();
        }

        public virtual void Initialize()
        {
            InitializeAttributesDefinitions(Attributes);

            if (Items != null)
            {
                foreach (var adventureObject in Items)
                {
                    adventureObject.Initialize();
                }
            }
            else
            {
                Items = new List<AdventureObject>();
            }

            if (EventGroups != null)
            {
                foreach (var keyValuePair in EventGroups)
                {
                    var eventKey = keyValuePair.Key;
                    var eventGroup = keyValuePair.Value;
                    // Each group is given its dictionary key as its name, so the serialized name
                    // does not need to match the key.
                    eventGroup.Name = eventKey;
                    eventGroup.Initialize();
                }
            }
        }

        /// <summary>
        /// Attributes that already have a definition are skipped, so this is cheap to repeat.
        /// Flag-type attributes are forced to 1 on first binding, so a loaded 0 becomes 1. Keys
        /// without a known definition keep a null definition.
        /// </summary>
        public static void InitializeAttributesDefinitions(Dictionary<string, AdventureAttribute> attributes)
        {
            foreach (var adventureAttributePair in attributes)
            {
                var key = adventureAttributePair.Key;
                var adventureAttribute = adventureAttributePair.Value;
                if (adventureAttribute.AttributeDefinition == null)
                {
                    adventureAttribute.Key = key;

                    AdventureAttributeDefinition attributeDefinition;
                    if (AttributeDefinitions.TryGetValue(key, out attributeDefinition))
                    {
                        adventureAttribute.AttributeDefinition = attributeDefinition;

                        if (attributeDefinition.ValueType == AdventureAttributeValueType.Flag)
                        {
                            adventureAttribute.Value = 1;
                        }
                    }
                }
            }
        }

        public virtual void SetTag(string key, string value)
        {
            Tags[key] = value;
        }

        /// <summary>
        /// Determine if this AdventureObject has a specified attribute
        /// </summary>
        /// <param name="key">The key of the AdventureAttribute</param>
        public bool HasAttribute(string key)
        {
            return Attributes.ContainsKey(key);
        }

        /// <summary>
        /// Gets the AdventureAttribute with the specified key, or null if no such
        /// AdventureAttribute exists
        /// </summary>
        /// <param name="key">The key of the AdventureAttribute</param>
        public AdventureAttribute GetAttributeOrNull(string key)
        {
            AdventureAttribute attribute;
            Attributes.TryGetValue(key, out attribute);
            return attribute;
        }

        /// <summary>
        /// Gets the AdventureAttribute with the specified key, or add a new
        /// AdventureAttribute with the key and a zero value if it doesn't already
        /// exist
        /// </summary>
        /// <param name="key">The key of the AdventureAttribute</param>
        public AdventureAttribute GetAttributeOrAdd(string key)
        {
            AdventureAttribute attribute;
            if (!Attributes.TryGetValue(key, out attribute))
            {
                attribute = AddAttribute(key, 0);
            }

            return attribute;
        }

        /// <summary>
        /// Gets the value of the AdventureAttribute with the specified key, or zero if
        /// no such AdventureAttribute exists
        /// </summary>
        /// <param name="key">The key of the AdventureAttribute</param>
        /// <returns>The value of the AdventureAttribute</returns>
        public float GetAttributeValueOrZero(string key)
        {
            AdventureAttribute attribute;
            if (Attributes.TryGetValue(key, out attribute))
            {
                return attribute.Value;
            }

            return 0;
        }

        /// <summary>
        /// Helper to determine if an attribute is a 0-1 flag
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public bool IsAttributeFlagTrue(string key)
        {
            return GetAttributeValueOrZero(key) > 0;
        }

        /// <summary>
        /// Sets the boolean value of the AdventureAttribute with the specified key,
        /// adding a new attribute if it does not already exist, and updating the value
        /// if it already exists
        /// </summary>
        /// <param name="key">The key of the AdventureAttribute</param>
        /// <param name="newValue">The new value of the AdventureAttribute</param>
        /// <returns>The AdventureAttribute</returns>
        public virtual AdventureAttribute SetAttribute(string key, bool newValue)
        {
            // False removes the attribute instead of storing 0, and fires no AttributeModified
            // event.
            if (!newValue)
            {
                return RemoveAttribute(key);
            }

            return SetAttribute(key, 1);
        }

        /// <summary>
        /// Sets the float value of the AdventureAttribute with the specified key,
        /// adding a new attribute if it does not already exist, and updating the value
        /// if it already exists
        /// </summary>
        /// <param name="key">The key of the AdventureAttribute</param>
        /// <param name="newValue">The new value of the AdventureAttribute</param>
        /// <returns>The AdventureAttribute</returns>
        public virtual AdventureAttribute SetAttribute(string key, float newValue)
        {
            AdventureAttribute attribute;
            float delta = 0f;

            // The event carries the change, not the new value. Example: 5 set to 8 raises +3, and
            // a new attribute set to 8 raises +8.
            if (Attributes.TryGetValue(key, out attribute))
            {
                // Existing Attribute
                delta = newValue - attribute.Value;
                attribute.Value = newValue;
            }
            else
            {
                // New Attribute
                delta = newValue;
                attribute = AddAttribute(key, newValue);
            }

            OnAttributeModified(key, delta);

            return attribute;
        }

        /// <summary>
        /// Sets the float value of the AdventureAttribute with the specified definition,
        /// adding a new attribute if it does not already exist, and updating the value
        /// if it already exists
        /// </summary>
        /// <param name="definition">The definition of the AdventureAttribute</param>
        /// <param name="newValue">The new value of the AdventureAttribute</param>
        /// <returns>The AdventureAttribute</returns>
        public virtual AdventureAttribute SetAttribute(AdventureAttributeDefinition definition, float newValue)
        {
            AdventureAttribute attribute;
            float delta = 0f;

            // The attribute is stored under definition.Key, so a definition with a null key throws
            // here.
            if (Attributes.TryGetValue(definition.Key, out attribute))
            {
                // Existing Attribute
                delta = newValue - attribute.Value;
                attribute.Value = newValue;
            }
            else
            {
                // New Attribute
                delta = newValue;
                attribute = new AdventureAttribute()
                {
                    AttributeDefinition = definition,
                    Value = newValue,
                    Key = definition.Key
                };
                Attributes.Add(definition.Key, attribute);
            }

            OnAttributeModified(definition.Key, delta);

            return attribute;
        }

        public virtual AdventureObject Clone()
        {
            var clone = new AdventureObject();
            CloneTo(clone);
            return clone;
        }

        protected virtual void CloneTo(AdventureObject other)
        {
            other.Name = Name;
            // This copies the resolved getter, so a source without a plural name gives a clone
            // whose plural name is fixed to the current Name.
            other.PluralName = PluralName;
            other.Description = Description;
            other.FullDescription = FullDescription;
            other.ImagePath = ImagePath;
            other.SoundKey = SoundKey;

            var attributes = new Dictionary<string, AdventureAttribute>();
            foreach (var keyValuePair in Attributes)
            {
                attributes.Add(keyValuePair.Key, keyValuePair.Value.Clone());
            }

            other.Attributes = attributes;
            var modifiers = new Dictionary<string, List<AdventureModifier>>();
            foreach (var keyValuePair in Modifiers)
            {
                modifiers.Add(keyValuePair.Key, new List<AdventureModifier>(keyValuePair.Value.Select(t => t.Clone())));
            }

            other.Modifiers = modifiers;
            other.Tags = Tags.ToDictionary(t => t.Key, t => t.Value);
            // Items, event groups and requirements stay null in the clone when null in the source.
            other.Items = Items != null ? Items.Select(t => t.Clone()).ToList() : null;
            other.EventGroups = EventGroups != null ? EventGroups.ToDictionary(t => t.Key, t => t.Value.Clone()) : null;
            other.Requirements = Requirements != null ? Requirements.ToDictionary(t => t.Key, t => t.Value.Clone()) : null;
        }

        /// <summary>
        /// Changes the value directly and raises no AttributeModified event, unlike SetAttribute.
        /// </summary>
        public virtual AdventureAttribute ModifyAttribute(string key, float amount)
        {
            var attribute = GetAttributeOrAdd(key);
            attribute.Value += amount;
            return attribute;
        }

        /// <summary>
        /// Gets the value of the tag with the specified key, or null if no such
        /// tag exists
        /// </summary>
        /// <param name="key">The key of the tag</param>
        /// <returns>The value of the tag</returns>
        public string GetTagOrNull(string key)
        {
            string tagValue = null;
            Tags.TryGetValue(key, out tagValue);
            return tagValue;
        }

        public AdventureObject GetItemOrNull(string key)
        {
            AdventureObject item = null;
            if (Items != null)
            {
                // Name matching here ignores case, and the first match wins.
                item = Items.FirstOrDefault(t => t.Name.Equals(key, StringComparison.InvariantCultureIgnoreCase));
            }

            return item;
        }

        /// <summary>
        /// Add a new AdventureAttribute with the initial value specified to this
        /// AdventureObject
        /// </summary>
        /// <param name="key">The key of the AdventureAttribute</param>
        /// <param name="newValue">The new AdventureAttribute's value</param>
        private AdventureAttribute AddAttribute(string key, float newValue)
        {
            AdventureAttributeDefinition adventureAttributeDefinition;
            AdventureAttribute attribute;

            // A known definition's Key is used for storage, so the stored key can differ from the
            // key passed in.
            if (AttributeDefinitions.TryGetValue(key, out adventureAttributeDefinition))
            {
                attribute = new AdventureAttribute {AttributeDefinition = adventureAttributeDefinition, Value = newValue, Key = adventureAttributeDefinition.Key};
                Attributes.Add(adventureAttributeDefinition.Key, attribute);
            }
            else
            {
                attribute = new AdventureAttribute {Value = newValue, Key = key};
                Attributes.Add(key, attribute);
            }

            return attribute;
        }

        /// <summary>
        /// Removes the AdventureAttribute with the specified key
        /// if it exists
        /// </summary>
        /// <param name="key">The key of the AdventureAttribute</param>
        public virtual AdventureAttribute RemoveAttribute(string key)
        {
            AdventureAttribute attribute;
            if (Attributes.TryGetValue(key, out attribute))
            {
                Attributes.Remove(key);
            }

            return attribute;
        }

        /// <summary>
        /// Coin and treasure merge into an existing stack with the same name, compared with case.
        /// Monsters are added as-is. Other items with a QTY above 1 are split into clones of
        /// quantity 1. The original object is then not stored, so later removal must match the
        /// clones. The returned result is always empty.
        /// </summary>
        public virtual AcquireItemsResult AquireItems(ICollection<AdventureObject> items)
        {
            if (Items == null)
            {
                Items = new List<AdventureObject>();
            }

            var acquireItemsResult = new AcquireItemsResult();

            foreach (var item in items)
            {
                // Determine if this is a coin
                if (item.HasAttribute("COIN") || item.HasAttribute("TREAS"))
                {
                    var existingCoinStack = Items.FirstOrDefault(t => t.Name.Equals(item.Name));
                    if (existingCoinStack != null)
                    {
                        // The incoming item is not added; only its quantity is merged into the
                        // stack.
                        existingCoinStack.ModifyAttribute("QTY", item.GetAttributeValueOrZero("QTY"));
                    }
                    else
                    {
                        Items.Add(item);
                    }

                    continue;
                }

                if (item is Monster)
                {
                    Items.Add(item);
                    continue;
                }

                // Expand amount into separate items so each can equip/use independently
                var count = (int) item.GetAttributeValueOrZero("QTY");
                // QTY is truncated to int, so 2.7 gives 2 clones. A zero or missing QTY still adds
                // the item once.
                if (count > 1)
                {
                    for (var i = 0; i < count; i++)
                    {
                        var newItem = item.Clone();
                        newItem.SetAttribute("QTY", 1);
                        Items.Add(newItem);
                    }
                }
                else
                {
                    Items.Add(item);
                }
            }

            return acquireItemsResult;
        }

        /// <summary>
        /// When Items was null, nothing is removed and the list is only created.
        /// </summary>
        public virtual void RemoveItems(ICollection<AdventureObject> items)
        {
            if (Items == null)
            {
                Items = new List<AdventureObject>();
            }
            else
            {
                foreach (var item in items)
                {
                    Items.Remove(item);
                }
            }
        }

        public virtual bool RemoveItem(AdventureObject item)
        {
            if (Items == null)
            {
                Items = new List<AdventureObject>();
            }

            return Items.Remove(item);
        }

        /// <summary>
        /// Walks stacks whose name matches with case. A stack larger than the amount left is
        /// reduced and the walk stops; smaller or equal stacks are removed whole. The loop runs
        /// over a copy of the list, so removing items inside it is allowed.
        /// </summary>
        public virtual int RemoveItemQuantity(string itemName, int removeQuantity)
        {
            if (Items == null)
            {
                Items = new List<AdventureObject>();
            }

            var remainingQuantity = removeQuantity;

            foreach (var item in Items.ToList())
            {
                if (item.Name.Equals(itemName))
                {
                    var itemQuantity = item.GetAttributeValueOrZero("QTY");
                    if (itemQuantity > remainingQuantity)
                    {
                        item.ModifyAttribute("QTY", -remainingQuantity);
                        remainingQuantity = 0;
                        break;
                    }

                    remainingQuantity -= (int)itemQuantity;
                    Items.Remove(item);
                }
            }

            return removeQuantity - remainingQuantity;
        }

        /// <summary>
        /// Gets the AdventureEventGroup with the specified key, or null if no
        /// such AdventureEventGroup exists
        /// </summary>
        /// <param name="key">The key of the AdventureEventGroup</param>
        public AdventureEventGroup GetEventGroupOrNull(string key)
        {
            AdventureEventGroup eventGroup = null;
            if (EventGroups != null)
            {
                EventGroups.TryGetValue(key, out eventGroup);
            }

            return eventGroup;
        }

        public bool HasItem(string itemName)
        {
            if (Items == null)
            {
                return false;
            }

            return Items.Exists(t => t.Name.Equals(itemName, StringComparison.InvariantCultureIgnoreCase));
        }

        public int GetQuantityOfItem(string itemName)
        {
            if (Items == null)
            {
                return 0;
            }

            // Sums QTY across all matching entries, so split single items and stacks both count.
            // The float sum is truncated.
            return (int) Items.Where(t => t.Name.Equals(itemName, StringComparison.InvariantCultureIgnoreCase)).Sum(t => t.GetAttributeValueOrZero("QTY"));
        }

        public virtual DeathData DeadCheck()
        {
            return new DeathData();
        }

        public virtual void ResetAttribute(string attribute)
        {
            SetAttribute(attribute, 0);
        }

        protected virtual void OnAttributeModified(string attribute, float amount)
        {
            if (AttributeModified != null)
            {
                AttributeModified(this, new AttributeModifiedEventArgs
                {
                    Target = this,
                    Key = attribute,
                    Amount = amount,
                });
            }
        }

    }
}
