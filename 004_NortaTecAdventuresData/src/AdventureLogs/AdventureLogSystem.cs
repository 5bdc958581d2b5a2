/*
 * Stores each adventure run as a Lua-text log file named from the character and adventure ids. The
 * file is kept under an InProgress folder while the run is live and moved to the AdventureLogs
 * folder when it completes. Initialize must run first: it pulls the data loader and root path from
 * Provider, creates both folders and builds the type-to-name mapping that turns entries into text.
 * CreateNewAdventureLog starts a file with a header and a character snapshot, WriteToAdventureLog
 * appends further entries, and CompleteAdventureLog moves the file. Reading goes the other way
 * through LuaAdventureLogLoader, which must define a global for every name registered here for a
 * written entry to load back.
 */
using System;
using System.Collections.Generic;
using System.IO;
using NortaTec.Adventures.Data.AdventureLogs.Interfaces;
using NortaTec.Adventures.Data.AdventureLogs.LogEntries;
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Data.DataPersistance;
using NortaTec.Adventures.Data.DataPersistance.Interfaces;
using NortaTec.Core.Services;

namespace NortaTec.Adventures.Data.AdventureLogs
{
    public class AdventureLogSystem : IAdventureLogSystem
    {
        #region Private Fields

        /// <summary>
        /// Both folders sit side by side directly under the root data path; InProgress is not
        /// nested inside AdventureLogs, so the completed-log listing never picks up in-progress
        /// files.
        /// </summary>
        private const string AdventureLogFolderName = "AdventureLogs";
        private const string InProgressAdventureLogFolderName = "InProgress";

        private string m_rootDataPath;
        private string m_applicationVersion;

        /// <summary>
        /// Set only by CreateNewAdventureLog and read only by WriteToCurrentAdventureLog, so it
        /// names the most recently created log, not necessarily the one passed to
        /// WriteToAdventureLog.
        /// </summary>
        private string m_currentAdventureLogFilePath;

        private IDataLoader m_dataLoader;
        private IObjectToStringMapping m_objectToStringMapping;

        #endregion

        #region IAdventureLogSystem Interface

        /// <summary>
        /// Has to run before any other member, since the root path, application version, data
        /// loader and mapping all stay null until it does.
        /// </summary>
        public void Initialize()
        {
            m_dataLoader = Provider.Get<IDataLoader>();

            m_rootDataPath = Provider.Get<IDataPersistanceSystem>().PersistanceDataPath;
            m_applicationVersion = Provider.Get<IDataPersistanceSystem>().ApplicationVersion;

            // Creates root/AdventureLogs and root/InProgress when absent, so paths later built by
            // BuildAdventureFilePath point into folders that exist.
            EnsureAdventureLogFolderExists();

            EnsureInProgressAdventureLogFolderExists();

            // Set up the writable log entry types
            m_objectToStringMapping = new LuaObjectToStringMapping();
            // Each type written through this mapping needs a name here, and the names match the
            // globals LuaAdventureLogLoader defines, which is what lets a written log be read
            // back.
            m_objectToStringMapping.RegisterType<Monster>("monster");
            m_objectToStringMapping.RegisterType<AdventureLogHeader>("adventureLogHeader");
            m_objectToStringMapping.RegisterType<CharacterLogEntry>("character");
            m_objectToStringMapping.RegisterType<EnterRoomLogEntry>("enterRoom");
            m_objectToStringMapping.RegisterType<LeaveRoomLogEntry>("leaveRoom");
            m_objectToStringMapping.RegisterType<AdventureEvents.GotoRoomEventResult>("gotoRoom");
            m_objectToStringMapping.RegisterType<CharacterAttributeUpdatedLogEntry>("characterAttributeUpdate");
            m_objectToStringMapping.RegisterType<CharacterTagUpdatedLogEntry>("characterTagUpdate");
            m_objectToStringMapping.RegisterType<CharacterDroppedItemLogEntry>("droppedItem");
            m_objectToStringMapping.RegisterType<CharacterEquippedItemsUpdatedLogEntry>("equippedItemsUpdated");
            m_objectToStringMapping.RegisterType<AdventureEvents.ModifyAttributeResult>("modifyAttribute");
            m_objectToStringMapping.RegisterType<AdventureEvents.CompleteAdventureResult>("completeAdventure");
            m_objectToStringMapping.RegisterType<AdventureEvents.CompleteEventGroupEventResult>("completeEventGroup");
            m_objectToStringMapping.RegisterType<AdventureEvents.SavingRollResult>("savingRoll");
            m_objectToStringMapping.RegisterType<AdventureEvents.DeadCheckEventResult>("deadCheck");
            m_objectToStringMapping.RegisterType<AdventureEvents.AchievementEventResult>("achievement");
            m_objectToStringMapping.RegisterType<AdventureEvents.AquireItemEventResult>("aquireItem");
            m_objectToStringMapping.RegisterType<AdventureEvents.UnAcquireItemsResult>("unaquireItem");
            m_objectToStringMapping.RegisterType<CharacterAquiredItemsLogEntry>("aquireItems");
            m_objectToStringMapping.RegisterType<AdventureEvents.CombatEventResult>("combat");
            m_objectToStringMapping.RegisterType<AdventureEvents.WanderingMonsterEventResult>("wanderingMonster");
            m_objectToStringMapping.RegisterType<AdventureEvents.ChoiceEventResult>("choice");
            m_objectToStringMapping.RegisterType<AdventureEvents.DiceRollResult>("diceRoll");
            m_objectToStringMapping.RegisterType<AdventureEvents.DisplayGroupEventResult>("displayGroup");
            m_objectToStringMapping.RegisterType<AdventureEvents.GenerateItemsEventResult>("generateItem");
            m_objectToStringMapping.RegisterType<AdventureEvents.QueryEventResult>("query");
            // The loader reads both "queryAchievement" and "achievementResult" as
            // QueryAchievementEventResult; the last name registered below is the one written.
            m_objectToStringMapping.RegisterType<AdventureEvents.QueryAchievementEventResult>("queryAchievement");
            m_objectToStringMapping.RegisterType<AdventureEvents.QueryItemEventResult>("queryItem");
            m_objectToStringMapping.RegisterType<AdventureEvents.RandomChoiceEventResult>("randomChoice");
            m_objectToStringMapping.RegisterType<AdventureEvents.SetTagEventResult>("setTag");
            m_objectToStringMapping.RegisterType<AdventureEvents.SetTagFromLookupEventResult>("setTagFromLookup");
            m_objectToStringMapping.RegisterType<AdventureEvents.ExecuteEventGroupResult>("executeEventGroup");
            m_objectToStringMapping.RegisterType<AdventureEvents.CashOutItemsEventResult>("cashOutItems");
            m_objectToStringMapping.RegisterType<AdventureEvents.DivideGoldEventResult>("divideGold");
            m_objectToStringMapping.RegisterType<AdventureEvents.QueryCoinValueEventResult>("queryCoinValue");
            m_objectToStringMapping.RegisterType<AdventureEvents.QueryAchievementEventResult>("achievementResult");
        }

        /// <summary>
        /// Lists only the top level of the completed-log folder, since Directory.GetFiles does not
        /// recurse. The folder is created first, so a missing folder gives an empty list instead of
        /// an exception.
        /// </summary>
        public IList<AdventureLogFileInfo> GetAdventureLogListing()
        {
            var logList = new List<AdventureLogFileInfo>();

            var adventureLogFolder = EnsureAdventureLogFolderExists();

            var logListing = Directory.GetFiles(adventureLogFolder);
            foreach (var logPath in logListing)
            {
                var logFileInfo = BuildAdventureFileInfo(logPath);
                logList.Add(logFileInfo);
            }

            return logList;
        }

        /// <summary>
        /// Checks only that the file exists, so a broken file still counts, unlike GetAdventureLog,
        /// which also demands a readable header.
        /// </summary>
        public bool AdventureLogExists(string adventureId, string characterId, bool inProgress)
        {
            var logPath = BuildAdventureFilePath(adventureId, characterId, inProgress);
            return File.Exists(logPath);
        }

        /// <summary>
        /// Always creates the log in the InProgress folder. If a log for this character and
        /// adventure already exists, it returns null unless forceReplace is set, in which case the
        /// old file is deleted and a new one is begun.
        /// </summary>
        public IAdventureLog CreateNewAdventureLog(string adventureId, Character character, bool forceReplace)
        {
            var logPath = BuildAdventureFilePath(adventureId, character.Guid.ToString(), true);
            var logExists = File.Exists(logPath);
            if (logExists)
            {
                if (!forceReplace)
                {
                    return null;
                }

                File.Delete(logPath);
            }

            // Set up the current tracking path
            m_currentAdventureLogFilePath = logPath;

            // Every new file opens with the header (application version, adventure id, character
            // id) followed by a snapshot of the character.
            var logHeader = BuildAdventureLogHeader(adventureId, character.Guid.ToString());
            var headerData = m_objectToStringMapping.ObjectToString(logHeader);
            WriteToCurrentAdventureLog(headerData);

            var characterLogEntry = new CharacterLogEntry(character);
            var characterLogEntryData = m_objectToStringMapping.ObjectToString(characterLogEntry);
            WriteToCurrentAdventureLog(characterLogEntryData);

            // The returned log carries the header object built here, not one re-read from disk.
            return new AdventureLog(this) { Header = logHeader, LogFilePath = logPath };
        }

        /// <summary>
        /// Serialization happens outside the try, so a mapping failure propagates to the caller.
        /// Only a failure of the append itself is printed to the console and swallowed, leaving
        /// that entry unwritten.
        /// </summary>
        public void WriteToAdventureLog<T>(IAdventureLog log, T entry)
        {
            var data = m_objectToStringMapping.ObjectToString(entry);
            try
            {
                m_dataLoader.AppendStringToFile(log.LogFilePath, data);
            }
            catch (Exception ex)
            {
                Console.WriteLine("Failed writing to Adventure Log: " + ex);
            }
        }

        public IAdventureLog GetAdventureLog(Adventure adventure, Character character, bool inProgress)
        {
            return GetAdventureLog(adventure.Id, character.Guid.ToString(), inProgress);
        }

        /// <summary>
        /// A fresh loader is built on every call. IsCompleted comes from which folder was read, not
        /// from anything in the file.
        /// </summary>
        public IAdventureLog GetAdventureLog(string adventureId, string characterId, bool inProgress)
        {
            string filePath = BuildAdventureFilePath(adventureId, characterId, inProgress);

            if (File.Exists(filePath) == false)
            {
                return null;
            }

            var logLoader = new LuaAdventureLogLoader(m_dataLoader);
            var log = logLoader.LoadAdventureLog(filePath);

            // Only return the log if we have a good header. This means we huse an empty/broken log.
            if (log == null || log.Header == null)
            {
                return null;
            }

            log.LogFilePath = filePath;
            log.IsCompleted = !inProgress;
            log.LogSystem = this;

            return log;
        }

        /// <summary>
        /// Deleting a log that does not exist does nothing.
        /// </summary>
        public void DeleteAdventureLog(string adventureId, string characterId, bool inProgress)
        {
            string filePath = BuildAdventureFilePath(adventureId, characterId, inProgress);

            if (File.Exists(filePath))
            {
                File.Delete(filePath);
            }
        }

        /// <summary>
        /// The target path comes from the header's ids, not the current file name, so a completed
        /// log is always named characterId_adventureId.lua. An older completed log of that name is
        /// replaced, and if the in-progress file is missing File.Move throws.
        /// adventureLog.LogFilePath is left at the in-progress path; the new path is only returned.
        /// </summary>
        public string CompleteAdventureLog(AdventureLog adventureLog)
        {
            // Step 1: Build the file path for a "complete" log
            string completeLogPath = BuildAdventureFilePath(adventureLog.Header.AdventureId, adventureLog.Header.CharacterId, false);
            string inProgressLogPath = adventureLog.LogFilePath;

            // Step 2: Delete the old compelte log
            if (File.Exists(completeLogPath))
            {
                File.Delete(completeLogPath);
            }

            // Step 3: Move the log
            File.Move(inProgressLogPath, completeLogPath);

            return completeLogPath;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Creation and write times come from the file system, in local time.
        /// </summary>
        private AdventureLogFileInfo BuildAdventureFileInfo(string filePath)
        {
            var info = new AdventureLogFileInfo
            {
                FullPath = filePath,
                FileName = Path.GetFileName(filePath),
                CreationDate = File.GetCreationTime(filePath),
                LastModifiedDate = File.GetLastWriteTime(filePath)
            };

            return info;
        }

        /// <summary>
        /// Appends to whichever log CreateNewAdventureLog set up last; before that call the path is
        /// null.
        /// </summary>
        private void WriteToCurrentAdventureLog(string data)
        {
            m_dataLoader.AppendStringToFile(m_currentAdventureLogFilePath, data);
        }

        private string EnsureAdventureLogFolderExists()
        {
            // Joins with '/' the same way BuildAdventureFilePath does, so both produce matching
            // path strings.
            string advLogFolder = string.Format("{0}/{1}", m_rootDataPath, AdventureLogFolderName);
            if (!Directory.Exists(advLogFolder))
            {
                Directory.CreateDirectory(advLogFolder);
            }

            return advLogFolder;
        }

        private string EnsureInProgressAdventureLogFolderExists()
        {
            string advLogFolder = string.Format("{0}/{1}", m_rootDataPath, InProgressAdventureLogFolderName);
            if (!Directory.Exists(advLogFolder))
            {
                Directory.CreateDirectory(advLogFolder);
            }

            return advLogFolder;
        }

        private AdventureLogHeader BuildAdventureLogHeader(string adventureId, string characterId)
        {
            var logHeader = new AdventureLogHeader
            {
                ApplicationVersion = m_applicationVersion,
                AdventureId = adventureId,
                CharacterId = characterId
            };
            return logHeader;
        }

        /// <summary>
        /// For characterId "c1" and adventureId "a7", inProgress true gives
        /// root/InProgress/c1_a7.lua and false gives root/AdventureLogs/c1_a7.lua. The ids are used
        /// as given, so they must be valid file-name text.
        /// </summary>
        private string BuildAdventureFilePath(string adventureId, string characterId, bool inProgress)
        {
            string filename = string.Format("{0}_{1}.lua", characterId, adventureId);
            string path = string.Format("{0}/{1}/{2}", m_rootDataPath,
                (inProgress ? InProgressAdventureLogFolderName : AdventureLogFolderName), filename);
            return path;
        }

        #endregion
    }
}
