/*
 * Loads, saves and appends text files, with optional encryption through DataSecurity. With
 * EnableEncryption set, saves write one preamble-tagged encrypted body, and appends add a
 * split-preamble chunk to the end of the file. Loads decrypt, and when the bytes carry no
 * recognized preamble they either throw or, if AllowPlainTextRetry is set, re-read the file as
 * plain text.
 */
namespace NortaTec.Adventures.Data.DataPersistance
{
    using System;
    using System.IO;

    using NortaTec.Adventures.Data.DataPersistance.Interfaces;

    public class FileSystemDataLoader : IDataLoader
    {
        protected DataSecurity SecurityProvider { get; private set; }
        public bool EnableEncryption { get; set; }
        public bool AllowPlainTextRetry { get; set; }

        public FileSystemDataLoader()
        {
            SecurityProvider = new DataSecurity();
        }

        public virtual string LoadFileAsString(String filename)
        {
            if (EnableEncryption)
            {
                var encrypted = File.ReadAllBytes(filename);
                // Returns null when the file does not start with the base preamble, which is what
                // triggers the retry-or-throw choice below.
                var str = SecurityProvider.Read(encrypted);
                if (str != null)
                {
                    return str;
                }
                if (!AllowPlainTextRetry)
                {
                    throw new Exception("Unable to read secure file");
                }
            }
            // Reached when encryption is off, or when it is on, decryption returned null and
            // AllowPlainTextRetry is true.
            using (var sr = new StreamReader(filename))
            {
                return sr.ReadToEnd();
            }
        }

        public virtual void SaveStringToFile(string filename, string data)
        {
            if (EnableEncryption)
            {
                var encrypted = SecurityProvider.Write(data);
                File.WriteAllBytes(filename, encrypted);
            }
            else
            {
                using (var sw = new StreamWriter(filename))
                {
                    sw.Write(data);
                }
            }
        }
        
        public virtual void AppendStringToFile(string filename, string data)
        {
            if (EnableEncryption)
            {
                // Each append carries its own split preamble, so a file built only from appends is
                // read back by Read as a concatenation of its decrypted chunks.
                var encryptedData = SecurityProvider.WritePartial(data);
                using (var fileStream = new FileStream(filename, FileMode.Append))
                {
                    fileStream.Write(encryptedData, 0, encryptedData.Length);
                }
            }
            else
            {
                using (var sw = new StreamWriter(filename, true))
                {
                    // Plain mode ends every appended entry with a newline, but encrypted chunks
                    // are joined with no separator text.
                    sw.WriteLine(data);
                }
            }
        }

        public virtual string[] GetFileList(string path, string searchPattern)
        {
            // Treats a bare extension as a wildcard, so ".json" becomes "*.json", while "*.json"
            // or "data?.txt" pass through unchanged.
            return Directory.GetFiles(path, searchPattern.StartsWith(".") ? "*" + searchPattern : searchPattern);
        }

        public virtual DateTime GetLastWriteTimeUtc(string path)
        {
            return File.GetLastWriteTimeUtc(path);
        }
    }
}
