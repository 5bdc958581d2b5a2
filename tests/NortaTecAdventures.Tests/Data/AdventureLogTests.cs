/*
 * Walks one adventure log through its life. The log system is backed by an encrypting file loader
 * and a persistence system, both registered in the Provider before the system is created and
 * initialized. It creates a log for a character, records one entry of each kind, and reads it back
 * as the in-progress log. It then completes the log and reads it from the completed set. Last, one
 * LuaAdventureLogLoader reads two files in turn, to show that a later load leaves an earlier
 * result's entries alone.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using NortaTec.Adventures.Data.AdventureEnums;
using NortaTec.Adventures.Data.AdventureEvents;
using NortaTec.Adventures.Data.AdventureLogs;
using NortaTec.Adventures.Data.AdventureLogs.LogEntries;
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Data.DataPersistance;
using NortaTec.Adventures.Data.DataPersistance.Interfaces;
using NortaTec.Core.Services;
using Xunit;

namespace NortaTecAdventures.Tests.Data
{
    /// <summary>
    /// Registers the data loader and a persistence system in the Provider, as the start does.
    /// </summary>
    [Collection("Provider")]
    public class AdventureLogTests : IDisposable
    {
        /// <summary>
        /// A fresh folder for each test instance, deleted with all its contents in Dispose.
        /// </summary>
        private readonly string m_folder = Path.Combine(Path.GetTempPath(), "adventure-log-" + Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            Directory.Delete(m_folder, true);
        }

        [Fact]
        public void RecordedLog_LoadsBackInOrder_AndMovesToCompletedOnCompletion()
        {
            var dataLoader = new FileSystemDataLoader { EnableEncryption = true, AllowPlainTextRetry = true };
            var config = new BaseDataPeristanceConfig
            {
                ApplicationVersion = "1.0-test",
                StreamingDataPath = Path.Combine(m_folder, "streaming"),
                PersistantDataPath = Path.Combine(m_folder, "persistent")
            };
            Provider.Register<IDataLoader>(dataLoader);
            Provider.Register<IDataPersistanceSystem>(new DataPersistanceSystem(config, dataLoader));
            var logSystem = new AdventureLogSystem();
            logSystem.Initialize();

            var character = new Character { Guid = Guid.NewGuid(), Name = "Ada" };
            character.Attributes["HEALTH"] = new AdventureAttribute { Value = 12 };
            character.Initialize();
            // This call writes the first entry itself: the read-back list starts with a
            // CharacterLogEntry holding HEALTH 12, which the test never records.
            var log = logSystem.CreateNewAdventureLog("mansion", character, true);

            log.Record(new CharacterAttributeUpdatedLogEntry(character, "HEALTH", -3, false));
            log.Record(new ChoiceEventResult(new ChoiceEvent { Id = 2, NextEventId = 4 }));
            var monster = new Monster { Name = "Ghoul" };
            monster.Attributes["HP"] = new AdventureAttribute { Value = 0 };
            // Read back, this entry's NextEventId is the SuccessEventId 5, because Success is
            // true; its LogEntryId reads back as 2, not the event's Id 4.
            log.Record(new CombatEventResult(new CombatEvent { Id = 4, Success = true, SuccessEventId = 5 })
            {
                RoundCount = 3,
                Monsters = new List<AdventureObjectLog> { new AdventureObjectLog(monster) }
            });
            log.Record(new QueryEventResult(new QueryEvent { Id = 5 }));
            log.Record(new QueryAchievementEventResult(new QueryAchievementEvent { Id = 6 }));

            // Without forceReplace the running log is kept.
            Assert.Null(logSystem.CreateNewAdventureLog("mansion", character, false));
            // true asks for the in-progress log; false, used after completion, asks for the
            // completed one.
            var loaded = logSystem.GetAdventureLog("mansion", character.Guid.ToString(), true);

            Assert.Equal("1.0-test", loaded.Header.ApplicationVersion);
            Assert.Equal("mansion", loaded.Header.AdventureId);
            Assert.Equal(character.Guid.ToString(), loaded.Header.CharacterId);
            // Six entries in the order recorded, the opening CharacterLogEntry first.
            Assert.Equal(new[] { typeof(CharacterLogEntry), typeof(CharacterAttributeUpdatedLogEntry), typeof(ChoiceEventResult), typeof(CombatEventResult),
                typeof(QueryEventResult), typeof(QueryAchievementEventResult) }, loaded.Entries.Select(t => t.GetType()));
            Assert.Equal(12, ((CharacterLogEntry)loaded.Entries[0]).Attributes["HEALTH"].Value);
            Assert.Equal(-3, ((CharacterAttributeUpdatedLogEntry)loaded.Entries[1]).Amount);
            Assert.Equal(4, ((ChoiceEventResult)loaded.Entries[2]).NextEventId);
            var combat = (CombatEventResult)loaded.Entries[3];
            Assert.Equal(new[] { 2, 5, 3 }, new[] { combat.LogEntryId, combat.NextEventId, combat.RoundCount });
            Assert.Equal("Ghoul", combat.Monsters.Single().Name);

            // Completing moves the log, so the in-progress lookup now gives null while the
            // completed one still holds all six entries.
            log.Completed(AdventureCompletedReason.Completed);

            Assert.Null(logSystem.GetAdventureLog("mansion", character.Guid.ToString(), true));
            var completed = logSystem.GetAdventureLog("mansion", character.Guid.ToString(), false);
            Assert.Equal(6, completed.Entries.Count);

            // One loader reading two logs in turn leaves the first one's entries as they were.
            var loader = new LuaAdventureLogLoader(dataLoader);
            var first = loader.LoadAdventureLog(completed.LogFilePath);
            // The crypt log is new; reading it must leave first with its six entries.
            loader.LoadAdventureLog(logSystem.CreateNewAdventureLog("crypt", character, false).LogFilePath);
            Assert.Equal(6, first.Entries.Count);
        }
    }
}
