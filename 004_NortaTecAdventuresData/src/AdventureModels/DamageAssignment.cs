/*
 * Damage dealt to one target, tallied per integer damage type, with a total that is computed on
 * request.
 */
using System.Collections.Generic;
using System.Linq;

namespace NortaTec.Adventures.Data.AdventureModels
{
    public class DamageAssignment
    {
        public AdventureObject Target { get; set; }
        public int TotalDamage { get; private set; }
        public bool IsDead { get; set; }
        public Dictionary<int, int> DamageByType { get; private set; }

        public DamageAssignment()
        {
            DamageByType = new Dictionary<int, int>();
        }

        /// <summary>
        /// Replaces any earlier amount for this type instead of adding to it; TotalDamage stays
        /// unchanged until CalculateTotalDamage runs.
        /// </summary>
        public void ApplyDamage (int damageType, int amount)
        {
            DamageByType[damageType] = amount;
        }

        public int GetDamageOfType(int damageType)
        {
            var damageAmount = 0;
            // An unknown type leaves damageAmount at 0.
            DamageByType.TryGetValue(damageType, out damageAmount);

            return damageAmount;
        }

        public void CalculateTotalDamage()
        {
            TotalDamage = DamageByType.Values.Sum();
        }
    }
}
