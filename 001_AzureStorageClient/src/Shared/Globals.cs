using System;

namespace AzureStorageClient.Shared
{
    public static class Globals
    {
        public const string ApplicationOctetStream = "application/octet-stream";
        public const string Accept = "Accept";
        public const string Content_Type = "Content-Type";
        public const string ErrorOccurred = "An error occurred";

        public static bool DebugFlag = false;

        /// <summary>
        /// Blob service base URL as a format string taking the account name; it ends in "/".
        /// </summary>
        public static string BlobEndpointFormat
        {
            get { return Setting("NORTATEC_STORAGE_BLOB_ENDPOINT", "https://{0}.blob.core.windows.net/"); }
        }

        /// <summary>
        /// Table service base URL as a format string taking the account name; it ends in "/".
        /// </summary>
        public static string TableEndpointFormat
        {
            get { return Setting("NORTATEC_STORAGE_TABLE_ENDPOINT", "https://{0}.table.core.windows.net/"); }
        }

        static string Setting(string name, string defaultValue)
        {
            var value = Environment.GetEnvironmentVariable(name);
            return string.IsNullOrEmpty(value) ? defaultValue : value;
        }
    }
}
