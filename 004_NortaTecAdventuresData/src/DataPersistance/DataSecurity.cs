/*
 * Encrypts text into byte blobs tagged with a UTF-16 big-endian preamble, and turns such blobs
 * back into text. Write puts the base preamble in front of one encrypted body. WritePartial puts
 * the longer split preamble in front of each chunk, so chunks can be appended one after another.
 * IsByteArraySecure sorts bytes by the preamble they start with, and Read uses that to choose
 * between decrypting one body and cutting the data at each split preamble, decrypting every piece.
 * Encryption and decryption both use the static Key and Vector through the shared Transform
 * helper.
 */
namespace NortaTec.Adventures.Data.DataPersistance
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Security.Cryptography;
    using System.Text;

    public class DataSecurity
    {
        /// <summary>
        /// Shared by every instance and by both directions, so bytes written by Write or
        /// WritePartial can only be read back with this same Key and Vector.
        /// </summary>
        private static readonly byte[] Key = new byte[]
                               {
                                   0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00,
                                   0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00,
                                   0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00,
                                   0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00
                               };

        private static readonly byte[] Vector = new byte[]
                                   {
                                       0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00
                                   };

        private const string Preamble = "//MAADS";
        /// <summary>
        /// Begins with the full base Preamble, so any split blob also passes the base check; only
        /// the extra trailing character tells the two apart.
        /// </summary>
        private const string PreambleSplitFile = "//MAADSS";
        private readonly byte[] m_preambleBytes;
        private readonly byte[] m_preambleSplitFileBytes;
        /// <summary>
        /// UTF-16 big-endian, two bytes per character, so the preambles are 14 and 16 bytes long
        /// and decrypted text is decoded the same way.
        /// </summary>
        private readonly Encoding m_encoding;

        public DataSecurity()
        {
            m_encoding = Encoding.BigEndianUnicode;
            m_preambleBytes = m_encoding.GetBytes(Preamble);
            m_preambleSplitFileBytes = m_encoding.GetBytes(PreambleSplitFile);
        }

        public DataSecurityType IsFileSecure(String path)
        {
            // The buffer is always 16 bytes. If the file is shorter, the unread tail stays zero,
            // so a file holding only the 14-byte base preamble fails the split comparison and is
            // classified as Secure.
            var preambleData = new byte[m_preambleSplitFileBytes.Length];

            using (var fileStream = File.Open(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                fileStream.Read(preambleData, 0, m_preambleSplitFileBytes.Length);
                return IsByteArraySecure(preambleData);
            }
        }

        /// <summary>
        /// Returns None when the base preamble is missing, Secure when only the base preamble
        /// matches, and SecureSplit when all 16 split-preamble bytes match.
        /// </summary>
        public DataSecurityType IsByteArraySecure(byte[] bytes)
        {
            // do not decrypt empty files
            if (bytes.Length < m_preambleBytes.Length)
            {
                return DataSecurityType.None;
            }
            // check base secure file signature
            for (var index = 0; index < m_preambleBytes.Length; index++)
            {
                if (bytes[index] != m_preambleBytes[index])
                {
                    return DataSecurityType.None;
                }
            }
            // check split secure file signature
            if (bytes.Length < m_preambleSplitFileBytes.Length)
            {
                return DataSecurityType.Secure;
            }
            // Starts at byte 14 because bytes 0 to 13 were already matched against the common
            // prefix.
            for (var index = m_preambleBytes.Length; index < m_preambleSplitFileBytes.Length; index++)
            {
                if (bytes[index] != m_preambleSplitFileBytes[index])
                {
                    return DataSecurityType.Secure;
                }
            }
            return DataSecurityType.SecureSplit;
        }

        public string Read(byte[] original)
        {
            switch (IsByteArraySecure(original))
            {
                case DataSecurityType.None:
                    {
                        return null;
                    }
                case DataSecurityType.Secure:
                    {
                        return ReadSecure(original, m_preambleBytes);
                    }
                case DataSecurityType.SecureSplit:
                    {
                        return ReadSecureSplit(original);
                    }
            }

            // Reached only for a classification other than the three cases handled above.
            Console.WriteLine("Invalid Secure Type");
            return null;
        }

        private String ReadSecure(byte[] original, byte[] preamble)
        {
            // Drops the preamble, so a 46-byte blob with the 14-byte preamble leaves 32 bytes of
            // ciphertext.
            var copy = new byte[original.Length - preamble.Length];
            Array.Copy(original, preamble.Length, copy, 0, copy.Length);
            return ReadSecure(copy);
        }

        private string ReadSecure(byte[] encrypted)
        {
            var aes = new RijndaelManaged { Key = Key, IV = Vector };

            // Create a decrytor to perform the stream transform.
            using (var aesInstance = aes)
            {
                var decrypedBytes = Transform(encrypted, aesInstance.CreateDecryptor());
                String str = m_encoding.GetString(decrypedBytes);
                return str;
            }
        }

        private String ReadSecureSplit(byte[] original)
        {
            // Each chunk begins with the separator, so the first piece returned is empty. It
            // decrypts to an empty string because Transform skips empty input. Example:
            // [P][A][P][B] splits into [], A, B, and the result is the text of A followed by the
            // text of B.
            var splits = SeparateSplits(original, m_preambleSplitFileBytes);
            var builder = new StringBuilder();
            foreach (var split in splits)
            {
                var str = ReadSecure(split);
                builder.Append(str);
            }
            return builder.ToString();
        }

        /// <summary>
        /// Adds the bytes between separator matches, plus the trailing remainder, so n matches
        /// always give n+1 pieces.
        /// </summary>
        private byte[][] SeparateSplits(byte[] source, byte[] separator)
        {
            var result = new List<byte[]>();
            var lastIndex = 0;
            byte[] copy;
            for (var index = 0; index < source.Length; index++)
            {
                if (ByteSequenceEqual(source, separator, index))
                {
                    copy = new byte[index - lastIndex];
                    Array.Copy(source, lastIndex, copy, 0, copy.Length);
                    result.Add(copy);
                    lastIndex = index + separator.Length;
                    // Together with the loop increment, moves index to the first byte after the
                    // separator, so an overlapping match is never reported.
                    index += separator.Length - 1;
                }
            }
            copy = new byte[source.Length - lastIndex];
            Array.Copy(source, lastIndex, copy, 0, copy.Length);
            result.Add(copy);

            return result.ToArray();
        }

        private bool ByteSequenceEqual(byte[] source, byte[] separator, int index)
        {
            for (var separatorIndex = 0; separatorIndex < separator.Length; separatorIndex++)
            {
                // The bounds test makes a partial separator at the end of source count as no match
                // instead of reading past the array.
                if (index + separatorIndex >= source.Length || source[index + separatorIndex] != separator[separatorIndex])
                {
                    return false;
                }
            }
            return true;
        }

        public byte[] Write(string original)
        {
            // Returns null instead of bytes when the text already starts with the Preamble
            // characters.
            if (original.StartsWith(Preamble))
            {
                return null;
            }
            byte[] data = SecureString(original);
            // Layout is the 14-byte base preamble followed immediately by the ciphertext, which is
            // the form ReadSecure(original, preamble) expects.
            var securedData = new byte[m_preambleBytes.Length + data.Length];
            Array.Copy(m_preambleBytes, securedData, m_preambleBytes.Length);
            Array.Copy(data, 0, securedData, m_preambleBytes.Length, data.Length);
            return securedData;
        }

        public byte[] WritePartial(string original)
        {
            if (original.StartsWith(Preamble))
            {
                return null;
            }
            byte[] data = SecureString(original);
            // Same layout as Write but with the 16-byte split preamble. That preamble also serves
            // as the separator ReadSecureSplit cuts on when several such chunks are appended.
            var securedData = new byte[m_preambleSplitFileBytes.Length + data.Length];
            Array.Copy(m_preambleSplitFileBytes, securedData, m_preambleSplitFileBytes.Length);
            Array.Copy(data, 0, securedData, m_preambleSplitFileBytes.Length, data.Length);
            return securedData;
        }

        private byte[] SecureString(String original)
        {
            var aes = new RijndaelManaged { Key = Key, IV = Vector };

            // Create a encryptor to perform the stream transform.
            using (var aesInstance = aes)
            {
                var unicodeEncBytes = m_encoding.GetBytes(original);
                var data = Transform(unicodeEncBytes, aesInstance.CreateEncryptor());
                return data;
            }
        }

        protected byte[] Transform(Byte[] buffer, ICryptoTransform transform)
        {
            // The CryptoStream is disposed before ToArray so its final padded block is flushed
            // into the MemoryStream. ToArray still returns the contents after the stream is
            // closed.
            var stream = new MemoryStream();
            if (buffer.Length > 0)
            {
                using (var cs = new CryptoStream(stream, transform, CryptoStreamMode.Write))
                {
                    cs.Write(buffer, 0, buffer.Length);
                }
            }
            return stream.ToArray();
        }
    }
}
