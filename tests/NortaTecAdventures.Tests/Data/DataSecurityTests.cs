/*
 * Checks FileSystemDataLoader's encryption as seen on disk. A saved file is not readable text and
 * DataSecurity reports it Secure. Appended parts are reported SecureSplit and read back joined. A
 * plain-text file loads only when AllowPlainTextRetry is set. The tests share one loader with
 * encryption and retry on, and each instance gets its own temporary folder.
 */
using System;
using System.IO;
using NortaTec.Adventures.Data.DataPersistance;
using Xunit;

namespace NortaTecAdventures.Tests.Data
{
    public class DataSecurityTests : IDisposable
    {
        private readonly string m_folder = Path.Combine(Path.GetTempPath(), "data-security-" + Guid.NewGuid().ToString("N"));
        private readonly FileSystemDataLoader m_loader = new FileSystemDataLoader { EnableEncryption = true, AllowPlainTextRetry = true };

        public DataSecurityTests()
        {
            Directory.CreateDirectory(m_folder);
        }

        public void Dispose()
        {
            Directory.Delete(m_folder, true);
        }

        [Fact]
        public void EncryptedFile_IsNotPlainText_AndReadsBack()
        {
            string file = Path.Combine(m_folder, "character.lua");
            // The non-ASCII Ä and the escaped quotes check that the text round-trips exactly, not
            // just ASCII.
            string text = "character{ Name = \"Ärger \\\"quoted\\\"\", Attributes = { HEALTH = { Value = 12 } } }";

            m_loader.SaveStringToFile(file, text);

            // A plain write would contain the word character; its absence shows the bytes were
            // transformed.
            Assert.DoesNotContain("character", File.ReadAllText(file));
            Assert.Equal(DataSecurityType.Secure, new DataSecurity().IsByteArraySecure(File.ReadAllBytes(file)));
            Assert.Equal(text, m_loader.LoadFileAsString(file));
        }

        [Fact]
        public void AppendedParts_ReadBackAsOneTextInOrder()
        {
            string file = Path.Combine(m_folder, "log.lua");

            // Each append adds a part, so the file is marked SecureSplit instead of Secure;
            // loading joins the parts in write order with nothing between them.
            m_loader.AppendStringToFile(file, "adventureLogHeader{ AdventureId = \"a\" }");
            m_loader.AppendStringToFile(file, "choice{ EventId = 1 }");

            Assert.Equal(DataSecurityType.SecureSplit, new DataSecurity().IsByteArraySecure(File.ReadAllBytes(file)));
            Assert.Equal("adventureLogHeader{ AdventureId = \"a\" }choice{ EventId = 1 }", m_loader.LoadFileAsString(file));
        }

        [Fact]
        public void PlainFile_ReadsWithRetry_AndFailsWithoutIt()
        {
            string file = Path.Combine(m_folder, "plain.lua");
            File.WriteAllText(file, "gender{ Name = \"Female\" }");

            Assert.Equal("gender{ Name = \"Female\" }", m_loader.LoadFileAsString(file));

            var strictLoader = new FileSystemDataLoader { EnableEncryption = true };
            // Assert.Throws matches the exact type, so the strict loader must throw a base
            // Exception, not a subtype.
            Assert.Throws<Exception>(() => strictLoader.LoadFileAsString(file));
        }
    }
}
