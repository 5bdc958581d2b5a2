/*
 * Reads a stream's remaining bytes into a new array by way of a MemoryStream.
 */
using System.IO;

namespace AzureStorageClient.Shared
{
    public static class Utilities
    {
        public static byte[] ReadAllBytes(Stream stream)
        {
            using (var memoryStream = new MemoryStream())
            {
                // Copies from the current position, so a stream already at its end yields an empty
                // array.
                stream.CopyTo(memoryStream);
                return memoryStream.ToArray();
            }
        }
    }
}
