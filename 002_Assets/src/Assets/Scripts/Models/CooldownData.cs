using System;

namespace Assets.Scripts.Models
{
    /// <summary>
    /// One character's cooldown. The remaining time counts down from construction and stops at
    /// zero.
    /// </summary>
    public class CooldownData
    {
        private readonly DateTime m_endsAtUtc;

        public CooldownData()
            : this(TimeSpan.Zero)
        {
        }

        public CooldownData(TimeSpan remaining)
        {
            m_endsAtUtc = DateTime.UtcNow + remaining;
        }

        public TimeSpan remainingTime
        {
            get
            {
                var remaining = m_endsAtUtc - DateTime.UtcNow;
                return remaining > TimeSpan.Zero ? remaining : TimeSpan.Zero;
            }
        }
    }
}
