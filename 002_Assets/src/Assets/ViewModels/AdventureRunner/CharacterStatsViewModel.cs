/*
 * A display model for one character's stats. The constructor turns attribute values into strings,
 * and OnAttributeUpdated refreshes the matching string when the same character instance changes.
 * InCombat follows the begin-combat and combat-complete signals. Dispose removes the same three
 * listeners the constructor adds; until it is called, this instance keeps receiving those signals.
 */
namespace Assets.ViewModels.AdventureRunner
{
    using System.Collections.Generic;
    using NortaTec.Adventures.Data.AdventureModels;
    using NortaTec.Adventures.Data.AdventureSignals;
    using NortaTec.Adventures.Signals;
    using NortaTec.Adventures.Systems.AdventureRunner.Interfaces;
    using NortaTec.Adventures.Systems.Combat;
    using NortaTec.Adventures.Systems.Combat.Interfaces;
    using System;

    public class CharacterStatsViewModel : IDisposable
    {
        private readonly IAdventureContext m_context;
        private static Dictionary<string, int> ExperienceChart;

        /// <summary>
        /// Every stat string is read with GetAttributeValueOrZero, so a missing attribute shows as
        /// "0".
        /// </summary>
        public CharacterStatsViewModel(Character character, IAdventureContext context)
        {
            this.m_context = context;
            this.Character = character;
            CharacterSignals.AttributeUpdated.AddListener(this.OnAttributeUpdated);
            CombatSignals.BeginCombat.AddListener(this.OnBeginCombat);
            CombatSignals.CombatComplete.AddListener(OnCombatComplete);
            this.Occupation = $"{this.Character.Type.Name}";
            this.Motto = "TODO: Motto";
            this.Biography = "TODO: Biography";
            this.Backstory = "TODO: Backstory";
            this.AthleticismValue = this.Character.GetAttributeValueOrZero("ATHL").ToString();
            this.IntelligenceValue = this.Character.GetAttributeValueOrZero("INT").ToString();
            this.AppearanceValue = this.Character.GetAttributeValueOrZero("APP").ToString();
            this.SanityValue = this.Character.GetAttributeValueOrZero("SANITY").ToString();
            this.HealthValue = this.Character.GetAttributeValueOrZero("HEALTH").ToString();
            this.DamageValueMinValue = this.Character.GetAttributeValueOrZero("DAMAGEVALUEMIN").ToString();
            this.DamageValueMaxValue = this.Character.GetAttributeValueOrZero("DAMAGEVALUEMAX").ToString();
            // The wording depends on the count: 1 gives "1 die ", 2 gives "2 dice ", and 0 gives
            // "0 die ". The trailing space is part of the value.
            var dieCount = this.Character.GetAttributeValueOrZero("DICE");
            var dieString = string.Empty;
            if (dieCount >= 2)
            {
                dieString = " dice ";
            }
            else
            {
                dieString = " die ";
            }

            this.DamageValue = $"{dieCount}{dieString}";
        }

        public Character Character { get; private set; }

        public string ImagePath => Character.ImagePath;

        public string Name => Character.Name;

        public string Occupation { get; private set; }

        public string Motto { get; private set; }

        public string Biography { get; private set; }

        public string Backstory { get; private set; }

        public string AthleticismValue { get; private set; }

        public string IntelligenceValue { get; private set; }

        public string AppearanceValue { get; private set; }

        public string SanityValue { get; private set; }

        public string HealthValue { get; private set; }

        public string DamageValue { get; private set; }

        public string DamageValueMinValue { get; private set; }

        public string DamageValueMaxValue { get; private set; }

        /// <summary>
        /// Set to true by OnBeginCombat and to false by OnCombatComplete. The setter is public, so
        /// other code can also change it.
        /// </summary>
        public bool InCombat { get; set; }

        private void OnBeginCombat(CombatContext cc, ICombatSystem cs)
        {
            this.InCombat = true;
        }

        private void OnCombatComplete(CombatContext cc)
        {
            this.InCombat = false;
        }

        /// <summary>
        /// Sends the whole adventure context, not this character, with the party-information
        /// signal.
        /// </summary>
        public void ShowFullDetails()
        {
            AdventureSignals.ViewPartyInformation.Dispatch(m_context);
        }

        /// <summary>
        /// ReferenceEquals limits updates to this exact character object, so updates for any other
        /// instance are ignored. Each handled key rereads the attribute's current value rather than
        /// applying changeAmount. Keys with no case here, such as LVL, leave every string
        /// unchanged.
        /// </summary>
        private void OnAttributeUpdated(Character character, AdventureAttribute attribute, float changeAmount, bool isPermanent)
        {
            if (ReferenceEquals(character, this.Character))
            {
                switch (attribute.Key)
                {
                    case "ATHL":
                        this.AthleticismValue = this.Character.GetAttributeValueOrZero("ATHL").ToString();
                        break;
                    case "INT":
                        this.IntelligenceValue = this.Character.GetAttributeValueOrZero("INT").ToString();
                        break;
                    case "APP":
                        this.AppearanceValue = this.Character.GetAttributeValueOrZero("APP").ToString();
                        break;
                    case "SANITY":
                        this.SanityValue = this.Character.GetAttributeValueOrZero("SANITY").ToString();
                        break;
                    case "HEALTH":
                        this.HealthValue = this.Character.GetAttributeValueOrZero("HEALTH").ToString();
                        break;
                    // The dice text is rebuilt as the constructor builds it.
                    case "DICE":
                        var dieCount = this.Character.GetAttributeValueOrZero("DICE");
                        this.DamageValue = $"{dieCount}{(dieCount >= 2 ? " dice " : " die ")}";
                        break;
                    case "DAMAGEVALUEMIN":
                        this.DamageValueMinValue = this.Character.GetAttributeValueOrZero("DAMAGEVALUEMIN").ToString();
                        break;
                    case "DAMAGEVALUEMAX":
                        this.DamageValueMaxValue = this.Character.GetAttributeValueOrZero("DAMAGEVALUEMAX").ToString();
                        break;
                }
            }
        }

        /// <summary>
        /// Removes the constructor's three listeners. It does not clear Character or the stat
        /// strings, so the last shown values remain readable.
        /// </summary>
        public void Dispose()
        {
            CharacterSignals.AttributeUpdated.RemoveListener(this.OnAttributeUpdated);
            CombatSignals.BeginCombat.RemoveListener(this.OnBeginCombat);
            CombatSignals.CombatComplete.RemoveListener(OnCombatComplete);
        }
    }
}
