/*
 * Loads every kind of shipped sample data through DataPersistanceSystem from a copy of the sample
 * tree, in the order the asserts need. Attribute definitions are ready at construction, followed
 * by the IP configuration, core metadata, achievements, merchant, default characters, adventures
 * and bard scripts. Beyond loading, it checks cross references in the data and that renamed
 * default characters still verify. It also checks that a player's change survives a second verify
 * and that duplicate room ids make an adventure fail to load. It sits in the Provider collection,
 * whose tests xUnit runs one at a time.
 */
using System;
using System.IO;
using System.Linq;
using NortaTec.Adventures.Data.AdventureEnums;
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Data.DataPersistance;
using NortaTecAdventures.Tests.Program;
using Xunit;

namespace NortaTecAdventures.Tests.Data
{
    /// <summary>
    /// J23: every data kind loads from the shipped sample data (002_Assets/StreamingAssets) through
    /// DataPersistanceSystem and the file data loader, as the start loads them. The sample tree is
    /// copied first, because the system creates folders under its streaming path.
    /// </summary>
    [Collection("Provider")]
    public class SampleDataTests : IDisposable
    {
        /// <summary>
        /// Temporary root for this instance, holding both the copied streaming tree and the
        /// persistent folder; Dispose removes it.
        /// </summary>
        private readonly string m_folder = Path.Combine(Path.GetTempPath(), "sample-data-" + Guid.NewGuid().ToString("N"));
        private readonly string m_streaming;
        private readonly string m_ip;
        private readonly DataPersistanceSystem m_system;

        public SampleDataTests()
        {
            m_streaming = Path.Combine(m_folder, "streaming");
            // The system writes into this copy, so the shipped tree stays as it is.
            CopyFolder(TestProgram.StreamingAssetsPath(), m_streaming);
            m_ip = Path.Combine(m_streaming, "IP_Data", "Cthulhu");
            var config = new BaseDataPeristanceConfig
            {
                ApplicationVersion = "1.0-test",
                StreamingDataPath = m_streaming,
                PersistantDataPath = Path.Combine(m_folder, "persistent")
            };
            // The constructor reads the attribute definitions itself: the first assert uses them
            // before any Load call.
            m_system = new DataPersistanceSystem(config, new FileSystemDataLoader { EnableEncryption = true, AllowPlainTextRetry = true });
        }

        public void Dispose()
        {
            Directory.Delete(m_folder, true);
        }

        [Fact]
        public void EveryDataKind_LoadsFromTheSampleData()
        {
            Assert.Equal(AdventureAttributeValueType.Flag, m_system.AttributeDefinitions["EQUIPD"].ValueType);

            // After this load, the static AdventureObject key lists are checked: each prime and
            // death-check key must have a definition.
            var ipConfiguration = m_system.LoadIpConfiguration(Path.Combine(m_ip, "Metadata", "IpConfiguration.lua"));
            Assert.Equal("Cthulhu", ipConfiguration.IpId);
            Assert.Equal("CthulhuCombatCompleteCheckRoundProcessor", ipConfiguration.CombatProcessors[5]);
            Assert.Equal(new[] { "HP" }, AdventureObject.MonsterDeathCheckAttributes);
            Assert.All(AdventureObject.PrimeAttributeKeys.Concat(AdventureObject.DeathCheckAttributes),
                key => Assert.True(m_system.AttributeDefinitions.ContainsKey(key), key));

            // Core data comes from the IP's Metadata folder: style, character types, races,
            // genders, hero portraits and lookup tables.
            m_system.LoadCoreData(Path.Combine(m_ip, "Metadata"));
            Assert.Equal("Ink", m_system.StyleConfig.DefaultColor);
            Assert.Equal(2, m_system.AvailableCharacterTypes.Count);
            Assert.Equal(2, m_system.AvailableCharacterRaces.Count);
            Assert.Equal(2, m_system.AvailableGenders.Count);
            // Every portrait must name a race and a type that exist among the loaded ones.
            Assert.All(m_system.AvailableHeroPortraitDefinitions, portrait =>
            {
                Assert.Contains(m_system.AvailableCharacterRaces, race => race.Name == portrait.RaceName);
                Assert.Contains(m_system.AvailableCharacterTypes, type => type.Name == portrait.TypeName);
            });
            // Indexes into the table's value list, so the parsed numbers are checked, not just the
            // table keys.
            Assert.Equal(60, m_system.LookupTables["Height"].Values[3]);
            Assert.True(m_system.LookupTables.ContainsKey("Weight"));

            // A separate loader reads the IP's achievement file directly, giving per-adventure
            // lists in file order; the system's own LoadGlobalAchievements is checked after it.
            var ipAchievements = new LuaGlobalAchievementsLoader(new FileSystemDataLoader(), new LuaObjectToStringMapping())
                .LoadGlobalAchievement(Path.Combine(m_ip, "Metadata", "GlobalAchievements.lua"));
            Assert.Equal(new[] { "innsmouth", "miskatonic" }, ipAchievements.Select(t => t.adventureId));
            Assert.IsType<ItemAchievement>(ipAchievements[1].Achievements[1]);
            Assert.Equal(2, m_system.LoadGlobalAchievements().Count);
            Assert.Equal(3, m_system.LoadMerchant().ItemsToSell.Count);

            // Cached default characters need not be named by their Guid.
            foreach (var file in Directory.GetFiles(Path.Combine(m_ip, "DefaultCharacters")))
            {
                // Every file in DefaultCharacters gets the suffix, so none is named by its Guid
                // any more.
                File.Move(file, file.Replace(".lua", "-default.lua"));
            }
            m_system.VerifyIpDefaultCharacters(Path.Combine(m_ip, "DefaultCharacters"));
            var characters = m_system.LoadAllCharacters();
            // Both sides are sorted, so the order LoadAllCharacters returns does not matter.
            Assert.Equal(ipConfiguration.DefaultCharacterIds.OrderBy(t => t), characters.Select(t => t.Guid.ToString()).OrderBy(t => t));
            // Checks on the sample content itself, so a data edit that breaks a default character
            // fails here.
            Assert.All(characters, character =>
            {
                Assert.False(character.DeadCheck().IsDead);
                Assert.NotEmpty(character.Type.Tags["HITSTRINGS"]);
                Assert.True(character.GetAttributeValueOrZero("DAMAGEVALUEMIN") < character.GetAttributeValueOrZero("DAMAGEVALUEMAX"));
                Assert.Single(character.EquippedItems);
            });
            // A later verify keeps what the player changed in a copied default character.
            characters[0].Name = "Renamed";
            // Save writes the copied character; the second verify must not overwrite it from the
            // default file.
            m_system.Save(characters[0]);
            m_system.VerifyIpDefaultCharacters(Path.Combine(m_ip, "DefaultCharacters"));
            Assert.Contains(m_system.LoadAllCharacters(), character => character.Name == "Renamed");

            // Directory.GetFiles has no fixed order, so the ids are sorted before comparing.
            var adventures = Directory.GetFiles(Path.Combine(m_ip, "Adventures")).Select(m_system.LoadAdventure).ToList();
            Assert.Equal(new[] { "innsmouth", "miskatonic" }, adventures.Select(t => t.Id).OrderBy(t => t));
            Assert.All(adventures, adventure =>
            {
                Assert.Contains(adventure.Tags["StartRoomId"], adventure.Rooms.Keys);
                // Each room's event 1 must need input; room.Id is passed as the message, so a
                // failure names the room.
                Assert.All(adventure.Rooms.Values, room => Assert.True(room.EventGroup.GetEvent(1).InputRequired, room.Id));
            });
            // An adventure whose rooms share an id fails to load.
            string twoHalls = Path.Combine(m_folder, "twoHalls.lua");
            // Two rooms with Id hall: LoadAdventure returns null instead of throwing or keeping
            // one of them.
            File.WriteAllText(twoHalls, "adventure{ Id=\"twoHalls\" }\nroom{ Id=\"hall\" }\nroom{ Id=\"hall\" }");
            Assert.Null(m_system.LoadAdventure(twoHalls));

            var bardScript = Assert.Single(m_system.LoadBardScriptsInPath(adventures[0].BardsFolderPath));
            Assert.Equal("Old Whateley", bardScript.Bard.Name);
            // The bard's rooms must equal the room ids of all loaded adventures except death, with
            // both sides sorted.
            Assert.Equal(adventures.SelectMany(t => t.Rooms.Keys).Where(t => t != "death").OrderBy(t => t), bardScript.BardRooms.Keys.OrderBy(t => t));
        }

        /// <summary>
        /// Copies files only, creating each parent folder on the way, so empty folders are not
        /// copied; File.Copy would throw on an existing destination, which the fresh target folder
        /// rules out.
        /// </summary>
        private static void CopyFolder(string source, string target)
        {
            foreach (var file in Directory.GetFiles(source, "*", SearchOption.AllDirectories))
            {
                var destination = Path.Combine(target, Path.GetRelativePath(source, file));
                Directory.CreateDirectory(Path.GetDirectoryName(destination));
                File.Copy(file, destination);
            }
        }
    }
}
