/*
 * Tracks a cooldown for each character GUID and carries it across sessions. The constructor loads
 * the last saved snapshot. SyncCooldownData builds a character's CooldownData from that snapshot
 * the first time it is asked for, and SaveSnapshotOfCurrentSession writes the live cooldowns back
 * out. Initialize must run before either method, since both read the dictionary it creates.
 */
using Assets.Scripts;
using Assets.Scripts.Interfaces;
using Assets.Scripts.Models;
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Data.DataPersistance.Interfaces;
using NortaTec.Core.Services;
using System;
using System.Collections.Generic;

namespace Assets.Scripts
{
    class CooldownManager : ICooldownManager
    {
        private CooldownManagerStoredData cooldownManagerStoredData;
        private readonly IDataPersistanceSystem dataPersistanceSystem;

        public CooldownManager()
        {
            dataPersistanceSystem = Provider.Get<IDataPersistanceSystem>();
            cooldownManagerStoredData = dataPersistanceSystem.LoadCooldownManagerStoredData();
        }

        public Dictionary<Guid, CooldownData> characterCooldownDatas { get; set; }
        
        public void Initialize()
        {
            characterCooldownDatas = new Dictionary<Guid, CooldownData>();
        }

        /// <summary>
        /// Returns the cached entry if there is one. Otherwise the persisted value is the seconds
        /// left when the snapshot was taken, so the end time is LastTimeSaved plus those seconds.
        /// Example: saved at 10:00:00 with 90 seconds left and synced at 10:01:00 gives a 30 second
        /// cooldown; synced at 10:02:00 the delta is negative and a default CooldownData is used.
        /// </summary>
        public CooldownData SyncCooldownData(Guid characterGuid)
        {
            CooldownData savedData;
            characterCooldownDatas.TryGetValue(characterGuid, out savedData);
            if (savedData == null)
            {
                string savedCDTimeStamp = null;
                var persistedOwner = cooldownManagerStoredData.TimeSpanPerOwners.Find(t => t.Guid == characterGuid.ToString());
                if (persistedOwner != null)
                {
                    savedCDTimeStamp = persistedOwner.TimeStamp;
                }
                if (savedCDTimeStamp != null && double.Parse(savedCDTimeStamp) > 0)
                {
                    // A LastTimeSaved value that cannot be converted throws here and is swallowed,
                    // which leaves savedData null so the default below is used.
                    try
                    {
                        DateTime dateTimeWithAddedCDSeconds = Convert.ToDateTime(cooldownManagerStoredData.LastTimeSaved).AddSeconds(double.Parse(savedCDTimeStamp));
                        double deltaCdTime = (dateTimeWithAddedCDSeconds - DateTime.UtcNow).TotalSeconds;
                        if (deltaCdTime > 0)
                        {
                            characterCooldownDatas[characterGuid] = new CooldownData(TimeSpan.FromSeconds(deltaCdTime));
                            characterCooldownDatas.TryGetValue(characterGuid, out savedData);
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
                if (savedData == null)
                {
                    characterCooldownDatas[characterGuid] = new CooldownData();
                    characterCooldownDatas.TryGetValue(characterGuid, out savedData);
                }
            }
            return savedData;
        }

        public void SaveSnapshotOfCurrentSession()
        {
            CooldownManagerStoredData saveCooldownManagerData = new CooldownManagerStoredData();

            foreach (KeyValuePair<Guid, CooldownData> characterCooldown in characterCooldownDatas)
            {
                // Only cooldowns still running are written, so a character missing from the
                // snapshot syncs to a default CooldownData next session.
                if (characterCooldown.Value.remainingTime.TotalSeconds > 0)
                {
                    saveCooldownManagerData.TimeSpanPerOwners.Add(new TimeSpanPerOwner(characterCooldown.Key.ToString(), characterCooldown.Value.remainingTime.TotalSeconds.ToString()));
                }
            }
            saveCooldownManagerData.LastTimeSaved = DateTime.UtcNow.ToString();
            dataPersistanceSystem.Save(saveCooldownManagerData);
        }          
    }
}
