/*
 * Saves a character through LuaCharacterLoader and loads it back, checking that each part
 * survives. This covers identity, text with quotes, newlines and a trailing backslash, the
 * creation time, gender, race modifiers, type tags, attributes, tags, and items with their own
 * attributes and tags. The mapping registers Character under the name character before the loader
 * is built. The file loader encrypts on save and accepts plain text on load. Each test instance
 * gets its own temporary folder, made in the constructor and removed in Dispose.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using NortaTec.Adventures.Data.AdventureEnums;
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Data.DataPersistance;
using Xunit;

namespace NortaTecAdventures.Tests.Data
{
    public class CharacterLuaRoundTripTests : IDisposable
    {
        private readonly string m_folder = Path.Combine(Path.GetTempPath(), "character-lua-" + Guid.NewGuid().ToString("N"));

        public CharacterLuaRoundTripTests()
        {
            Directory.CreateDirectory(m_folder);
        }

        public void Dispose()
        {
            Directory.Delete(m_folder, true);
        }

        [Fact]
        public void SavedCharacter_LoadsBackEqual()
        {
            var mapping = new LuaObjectToStringMapping();
            mapping.RegisterType<Character>("character");
            var characterLoader = new LuaCharacterLoader(new FileSystemDataLoader { EnableEncryption = true, AllowPlainTextRetry = true }, mapping);

            var race = new CharacterRace { Name = "Human", Demonym = "Humans" };
            // Multiply with a fractional 1.5 checks that both the enum and a non-integer float
            // read back.
            race.Modifiers["ATHL"] = new List<AdventureModifier> { new AdventureModifier { TargetKey = "ATHL", Amount = 1.5f, Mode = ModifierMode.Multiply } };
            var type = new CharacterType { Name = "Detective", FullDescription = "a revolver" };
            // Braces and a semicolon inside the value must stay inside the written string for the
            // Lua table to parse.
            type.Tags["HITSTRINGS"] = "You hit {{enemyName}};You miss";
            var lantern = new Item { Name = "Lantern" };
            lantern.Attributes["QTY"] = new AdventureAttribute { Value = 2 };
            // end is a reserved word in Lua, both as this key and inside the value, so the key
            // must be written in a form that still parses.
            lantern.Tags["end"] = "keyword key";

            // The name has embedded quotes and the description has a newline and a trailing
            // backslash; each must be escaped so the Lua string ends where it should.
            var character = new Character
            {
                Guid = Guid.NewGuid(),
                Name = "Ada \"The Lamp\" Lovelace",
                Description = "line one\nline two\\",
                Gender = new Gender { Name = "Female", ImagePath = "ip:female.png" },
                Race = race,
                Type = type,
                CreationDate = new DateTime(2020, 1, 2, 3, 4, 5, DateTimeKind.Utc),
                InProgressAdventureStoreId = "",
                Items = new List<AdventureObject> { lantern }
            };
            character.Attributes["HEALTH"] = new AdventureAttribute { Value = 12 };
            // 0.1 has no exact binary form, so an equal read-back shows the float is written
            // precisely enough.
            character.Attributes["SANITY"] = new AdventureAttribute { Value = 0.1f };
            character.Tags["home"] = "Arkham";
            character.Initialize();

            // The Guid gives a file name unique within the folder.
            string file = Path.Combine(m_folder, character.Guid + ".lua");
            characterLoader.Save(character, file);
            var loaded = characterLoader.Load(file);

            Assert.NotNull(loaded);
            Assert.Equal(character.Guid, loaded.Guid);
            Assert.Equal(character.Name, loaded.Name);
            Assert.Equal(character.Description, loaded.Description);
            Assert.Equal(character.CreationDate, loaded.CreationDate);
            Assert.Equal("Female", loaded.Gender.Name);
            Assert.Equal("Humans", loaded.Race.Demonym);
            Assert.Equal(ModifierMode.Multiply, loaded.Race.Modifiers["ATHL"].Single().Mode);
            Assert.Equal(1.5f, loaded.Race.Modifiers["ATHL"].Single().Amount);
            Assert.Equal(type.Tags["HITSTRINGS"], loaded.Type.Tags["HITSTRINGS"]);
            // Compares attribute values key by key rather than the AdventureAttribute objects,
            // which are new instances after loading.
            Assert.Equal(character.Attributes.ToDictionary(t => t.Key, t => t.Value.Value), loaded.Attributes.ToDictionary(t => t.Key, t => t.Value.Value));
            Assert.Equal("Arkham", loaded.Tags["home"]);
            // Assert.Single also checks that loading added no extra item.
            var loadedLantern = Assert.Single(loaded.Items);
            Assert.Equal("Lantern", loadedLantern.Name);
            Assert.Equal(2, loadedLantern.Attributes["QTY"].Value);
            Assert.Equal("keyword key", loadedLantern.Tags["end"]);
        }
    }
}
