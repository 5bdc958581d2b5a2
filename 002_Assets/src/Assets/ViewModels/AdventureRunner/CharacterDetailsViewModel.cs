/*
 * Presents one character's details for a view. InitializeCharacter copies the character's text and
 * seven attribute values into display strings, compares its attributes with its base character's,
 * and builds view models for equipped items. The constructor subscribes to three character
 * signals, and their handlers refresh the matching parts for the current character. Dispose
 * unsubscribes those handlers. The icon click methods open a stat description dialog for one
 * attribute. A subclass must call InitializeCharacter before the handlers or click methods do
 * anything useful, because they all read Character.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts;
using Assets.Scripts.Interfaces;
using Assets.Scripts.Models;
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Data.AdventureSignals;
using NortaTec.Adventures.Systems.AdventureRunner.Interfaces;
using Assets.ViewModels.Common;
using Assets.ViewModels.Dialogs;
using Assets.ViewModels.Interfaces;
using Assets.Signals;
using NortaTec.Core.ErrorHandling;
using NortaTec.Core.Services;

namespace Assets.ViewModels.AdventureRunner
{
    public class CharacterDetailsViewModel : IDisposable
    {
        public Character Character { get; private set; }
        /// <summary>
        /// Set from the cooldown manager at the end of InitializeCharacter. It is a public field,
        /// and none of the signal handlers refreshes it.
        /// </summary>
        public CooldownData CooldownData;
        public Dictionary<string, AdventureAttribute> Attributes { get; private set; }
        public Dictionary<string, AdventureAttribute> AttributesBase { get; private set; }
        /// <summary>
        /// Holds, for each key, the result of comparing the current value with the base value. It
        /// is filled only when Character has a BaseCharacter; otherwise it keeps its earlier
        /// contents or stays null.
        /// </summary>
        public Dictionary<string, int> AttributesDelta { get; private set; }
        public IList<EquippedItemViewModel> EquippedItems { get; private set; }
        public CommonHeaderViewModel Header { get; protected set; }

        public string ImagePath { get; private set; }
        public string Name { get; private set; }
        public string Occupation { get; private set; }
        public string Motto { get; private set; }
        public string Biography { get; private set; }
        public string Equipment { get; private set; }

        /// <summary>
        /// Display strings for seven attributes. InitializeCharacter sets each one from
        /// GetAttributeValueOrZero, so a missing attribute shows as 0. OnAttributeUpdated later
        /// replaces it with the signalled value.
        /// </summary>
        public string AthleticismValue { get; private set; }
        public string IntelligenceValue { get; private set; }
        public string AppearanceValue { get; private set; }
        public string SanityValue { get; private set; }
        public string HealthValue { get; private set; }
        public string DamageValueMinValue { get; private set; }
        public string DamageValueMaxValue { get; private set; }


        /// <summary>
        /// Null when equipped items are listed, otherwise the fixed empty message.
        /// BuildEquippedList sets it together with EquippedItems.
        /// </summary>
        public  string NoInventoryText { get; private set; }


        private CooldownManager CoolDownManager;


        public CharacterDetailsViewModel()
        {
            // The sound is dispatched on every construction, before any character is set.
            SoundSignals.PlaySoundEffect.Dispatch("Page_Turn");
            CharacterSignals.ReInitialized.AddListener(OnCharacterReInitialized);
            CharacterSignals.EquippedItemsUpdated.AddListener(OnEquippedItemsUpdated);
            CharacterSignals.AttributeUpdated.AddListener(OnAttributeUpdated);

            // The as-cast yields null if the registered ICooldownManager is some other type.
            // InitializeCharacter would then throw at SyncCooldownData.
            CoolDownManager = Provider.Get<ICooldownManager>() as CooldownManager;

        }

        /// <summary>
        /// Only a signal for the character already shown rebuilds everything. Any other character
        /// is logged as an error, including a signal that arrives while Character is still null.
        /// </summary>
        private void OnCharacterReInitialized(Character character)
        {
            if (Character == character)
            {
                InitializeCharacter(character);
            }
            else
            {
                var msg = "Current Character does not equal Signal Character:  " + character.Name;
                ErrorSignals.LogError.Dispatch(new ErrorLog(msg, "CharacterDetailsViewModel", "OnCharacterReInitialized", new System.Exception(msg)));
            }
        }

        protected void InitializeCharacter(Character character)
        {
            // Character must be assigned first, because BuildPrimeAttributes, BuildEquippedList
            // and the attribute reads below all go through the property.
            Character = character;

            ImagePath = Character.ImagePath;
            Name = Character.Name;
            Occupation = Character.Type.Name;
            Motto = Character.Description;
            Biography = Character.FullDescription;
            Equipment = Character.Type.FullDescription;
            
            AthleticismValue = Character.GetAttributeValueOrZero("ATHL").ToString();
            IntelligenceValue = Character.GetAttributeValueOrZero("INT").ToString();
            AppearanceValue = Character.GetAttributeValueOrZero("APP").ToString();
            SanityValue = Character.GetAttributeValueOrZero("SANITY").ToString();
            HealthValue = Character.GetAttributeValueOrZero("HEALTH").ToString();
            DamageValueMinValue = Character.GetAttributeValueOrZero("DAMAGEVALUEMIN").ToString();
            DamageValueMaxValue = Character.GetAttributeValueOrZero("DAMAGEVALUEMAX").ToString();

            BuildPrimeAttributes();
            BuildEquippedList();

            // Runs last and fetches cooldown data keyed by the character's Guid.
            CooldownData = CoolDownManager.SyncCooldownData(character.Guid);

        }

        /// <summary>
        /// Updates for other characters are ignored. The changeAmount and isPermanent arguments are
        /// not used.
        /// </summary>
        private void OnAttributeUpdated(Character character, AdventureAttribute attribute, float changeAmount, bool isPermanent)
        {
            if (character == Character)
            {
                // Each of the seven displayed keys only refreshes its string and leaves Attributes
                // and AttributesDelta as they were. Any other key rebuilds both dictionaries
                // instead. So a HEALTH change is not reflected in the delta map, while a change to
                // an unlisted attribute is.
                switch(attribute.Key)
                {
                    case "ATHL":
                        AthleticismValue = attribute.Value.ToString();
                        break;
                    case "INT":
                        IntelligenceValue = attribute.Value.ToString();
                        break;
                    case "APP":
                        AppearanceValue = attribute.Value.ToString();
                        break;
                    case "SANITY":
                        SanityValue = attribute.Value.ToString();
                        break;
                    case "HEALTH":
                        HealthValue = attribute.Value.ToString();
                        break;
                    case "DAMAGEVALUEMIN":
                        DamageValueMinValue = attribute.Value.ToString();
                        break;
                    case "DAMAGEVALUEMAX":
                        DamageValueMaxValue = attribute.Value.ToString();
                        break;
                    default:
                        BuildPrimeAttributes();
                        break;
                }

                if (Character.DeadCheck().IsDead)
                {
                }
                
            }
        }

        /// <summary>
        /// The character argument is not compared, so an equip change for any character rebuilds
        /// the list from the current Character.
        /// </summary>
        private void OnEquippedItemsUpdated(Character character, AdventureObject item)
        {
            BuildEquippedList();
        }

        private void BuildEquippedList()
        {
            EquippedItems = null;
            // With no Character, a null collection or an empty one, EquippedItems stays null
            // rather than becoming an empty list, and the fallback message is shown.
            if (Character != null && Character.EquippedItems != null && Character.EquippedItems.Any())
            {
                NoInventoryText = null;
                EquippedItems = Character.EquippedItems.Select(BuildEquippedItemViewMode).ToList();
            }
            else
            {
                NoInventoryText = "You have nothing equipped!";
                EquippedItems = null;
            }
        }

        /// <summary>
        /// Override point for supplying a different item view model. Here every item gets false as
        /// the third argument.
        /// </summary>
        protected virtual EquippedItemViewModel BuildEquippedItemViewMode(AdventureObject item)
        {
            return new EquippedItemViewModel(Character, item, false);
        }

       private void BuildPrimeAttributes()
        {
            // Attributes is rebuilt from the current character on every call, with each value
            // passed through Clone.
            Attributes = Character.Attributes.ToDictionary(t => t.Key, t => t.Value.Clone());

            // Without a base character, the base map mirrors the current one, and the method
            // returns before touching AttributesDelta.
            if (Character.BaseCharacter == null)
            {
                AttributesBase = Attributes.ToDictionary(t => t.Key, t => t.Value.Clone());
                return;
            }

            AttributesBase = Character.BaseCharacter.Attributes.ToDictionary(t => t.Key, t => t.Value.Clone());

            // Clearing the existing dictionary keeps the same instance for anyone holding the
            // earlier reference.
            if (AttributesDelta != null)
            {
                AttributesDelta.Clear();
            }
            else
            {
                AttributesDelta = new Dictionary<string, int>();
            }

            foreach (var key in Attributes.Keys)
            {
                if (AttributesBase.ContainsKey(key))
                {
                    // CompareTo records only the direction of the change. For example, a current
                    // value of 12 against a base of 10 stores a positive result rather than the
                    // difference 2, and equal values store 0. Keys that the base character lacks
                    // get no entry.
                    var delta = Attributes[key].Value.CompareTo(AttributesBase[key].Value);
                    AttributesDelta.Add(key, delta);
                }
            }
        }

        /// <summary>
        /// Each icon handler needs the character to have that attribute, because the result of
        /// GetAttributeOrNull is dereferenced directly. The dialog shows the definition's full
        /// description and the current value, and its callback does nothing.
        /// </summary>
        public void OnHealthIconClicked()
        {
            var definition = Character.GetAttributeOrNull("HEALTH").AttributeDefinition;
            var d = new StatDescriptionDialogViewModel("Health", definition.FullDescription, Character.GetAttributeValueOrZero("HEALTH").ToString(), () => { });
            ViewSignals.ShowDialog.Dispatch(d);
        }
        public void OnSanityIconClicked()
        {
            var definition = Character.GetAttributeOrNull("SANITY").AttributeDefinition;
            ViewSignals.ShowDialog.Dispatch(new StatDescriptionDialogViewModel("Sanity", definition.FullDescription, Character.GetAttributeValueOrZero("SANITY").ToString(), () => { })); 
        }
        public void OnAthleticismIconClicked()
        {
            var definition = Character.GetAttributeOrNull("ATHL").AttributeDefinition;
            ViewSignals.ShowDialog.Dispatch(new StatDescriptionDialogViewModel("Athleticism", definition.FullDescription, Character.GetAttributeValueOrZero("ATHL").ToString(), () => { }));
        }
        public void OnIntelligenceIconClicked()
        {
            var definition = Character.GetAttributeOrNull("INT").AttributeDefinition;
            ViewSignals.ShowDialog.Dispatch(new StatDescriptionDialogViewModel("Intelligence", definition.FullDescription, Character.GetAttributeValueOrZero("INT").ToString(), () => { }));
        }
        public void OnAppearanceIconClicked()
        {
            var definition = Character.GetAttributeOrNull("APP").AttributeDefinition;
            ViewSignals.ShowDialog.Dispatch(new StatDescriptionDialogViewModel("Appearance", definition.FullDescription, Character.GetAttributeValueOrZero("APP").ToString(), () => { }));
        }

        /// <summary>
        /// Removes the three listeners added in the constructor. Until this runs, the signals keep
        /// calling this instance's handlers.
        /// </summary>
        public void Dispose()
        {
            CharacterSignals.ReInitialized.RemoveListener(OnCharacterReInitialized);
            CharacterSignals.EquippedItemsUpdated.RemoveListener(OnEquippedItemsUpdated);
            CharacterSignals.AttributeUpdated.RemoveListener(OnAttributeUpdated);
        }

    }
}
