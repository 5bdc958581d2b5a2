/*
 * Wraps a versioned storage manager for one IP's image table and container, and defines the image
 * index record and a certificate policy. SetIpId must run first: it builds the
 * StorageVersionManager from names derived from the IP id, and every list, insert and fetch call
 * delegates to it. The setters return the instance so calls can be chained. File-based inserts
 * read the whole file into memory before handing the bytes on.
 */
using System.IO;
using System.Net;
using System.Security.Cryptography.X509Certificates;
using AzureStorageClient.Storage;
using AzureStorageClient.VersionManagement;
using NortaTec.Adventures.Data.CloudDataManagement.Utils;

namespace NortaTec.Adventures.Data.CloudDataManagement
{
    public class ImageVersionIndex : StorageVersionIndex
    {
        public string Category;
        public string Tags;
        public string Artist;

        public string PublishedFilename;

        public string BuildPublishedFilename()
        {
            // PartitionKey "hero" with StorageFilename "a1.png" gives "hero.png". An empty
            // StorageFilename, or one without an extension, gives just "hero".
            if (string.IsNullOrEmpty(this.StorageFilename))
                return this.PartitionKey;

            var ext = Path.GetExtension(this.StorageFilename);
            return string.Format("{0}{1}", PartitionKey, ext);
        }
    
    }

    public class ImageIndexManager
    {
        string m_localImageCachePath;
        StorageVersionManager<ImageVersionIndex> m_storageManager;

        public ImageIndexManager SetIpId(string ipId, IStorageServiceClient storageService)
        {
            // Only the query timeout (60000 ms) is set here; the other timeouts keep the values
            // the config object starts with.
            var config = new StorageVersionManagerConfig()
            {
                IndexTableName = CloudDataPathHelpers.ImageIndex(ipId),
                StorageContainerName = CloudDataPathHelpers.ImageStorage(ipId),
                QueryTimeoutMs = 60000
            };

            m_storageManager = new StorageVersionManager<ImageVersionIndex>(config);
            m_storageManager.SetStorageService(storageService);
            return this;
        }

        public ImageIndexManager SetLocalImageCachePath(string path)
        {
            m_localImageCachePath = path;
            if (!Directory.Exists(m_localImageCachePath))
            {
                Directory.CreateDirectory(m_localImageCachePath);
            }
            return this;
        }

        public ImageVersionIndex[] ListImages()
        {
            return m_storageManager.GetMasterIndexList();
        }
        public ImageVersionIndex[] GetVersionsForId(string id)
        {
            return m_storageManager.GetVersions(id);
        }

        public ImageVersionIndex InsertOrUpdateIndex(ImageVersionIndex imageIndex)
        {
            return m_storageManager.InsertOrUpdateIndex(imageIndex);
        }

        public ImageVersionIndex InsertOrUpdateIndex(ImageVersionIndex imageIndex, string filePath)
        {
            // A missing file throws FileNotFoundException here, before any storage call is made.
            var bytes = LoadFile(filePath);
            return m_storageManager.InsertOrUpdateIndex(imageIndex, bytes);
        }

        public ImageVersionIndex InsertOrUpdateIndex(ImageVersionIndex imageIndex, byte[] bytes)
        {
            return m_storageManager.InsertOrUpdateIndex(imageIndex, bytes);
        }

        public byte[] GetImage(ImageVersionIndex index)
        {
            // Only the index's StorageFilename is used for the lookup; its other fields are not
            // read.
            return m_storageManager.GetStorageFile(index.StorageFilename);
        }

        private byte[] LoadFile(string filePath)
        {
            if (!File.Exists(filePath))
            {
                throw new FileNotFoundException("File does not exist:", filePath);
            }

            return File.ReadAllBytes(filePath);
        }
    }

    public class AlwaysTrueCertificatePolicy : ICertificatePolicy 
    {
        #region ICertificatePolicy Members

        public bool CheckValidationResult(ServicePoint srvPoint, X509Certificate certificate, WebRequest request, int certificateProblem)     {
             // Accepts the certificate only when the platform reported no problem (0); any nonzero
             // code returns false and rejects it.
             return certificateProblem == 0;
        }
        #endregion
    }
}
