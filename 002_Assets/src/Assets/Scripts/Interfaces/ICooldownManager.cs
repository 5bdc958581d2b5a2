using System;
using Assets.Scripts.Models;

namespace Assets.Scripts.Interfaces
{
    /// <summary>
    /// Per-character cooldowns. Initialize must run before the other members.
    /// </summary>
    public interface ICooldownManager
    {
        void Initialize();

        CooldownData SyncCooldownData(Guid characterGuid);

        void SaveSnapshotOfCurrentSession();
    }
}
