/*
 * Contract for blob storage addressed by relative paths. It checks whether files exist, lists and
 * deletes them, opens read and write streams and copies directories. It also holds
 * BlobStoreSettings.
 */
using System.Collections.Generic;
using System.IO;
using Contracts.Data.Storage;

namespace Contracts.ServiceContracts
{
    public interface ICloudProviderService
    {
        bool FileExists(string relative_path);
        List<string> GetFileRelativePaths(string relative_path);
        void DeleteFile(string relative_path);
        Stream GetFileReadStream(string relative_path);
        Stream GetFileWriteStream(string relative_path, Stream data);
        void CopyDirectory(string source_path, string dest_path);
        BlobStoreSettings Settings { get; set; }
    }
}
