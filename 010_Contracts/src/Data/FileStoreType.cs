using System.Runtime.Serialization;
using Contracts.Helper;

namespace Contracts.Data
{
    /// <summary>
    /// type of file store
    /// </summary>
    [DataContract]
    public enum FileStoreType : int
    {
        /// <summary>
        /// a file store has files stored in a native operating systems file system
        /// </summary>
        [EnumMember]
        DiskStore = 0,
        /// <summary>
        /// a delta store has files stored using delta encoding
        /// </summary>
        [EnumMember]
        DeltaStore = 1,
        /// <summary>
        /// a fake store provides a way to write fake files on a file systems
        /// </summary>
        [EnumMember]
        FakeStore = 2,
        /// <summary>
        /// a store used for outside usage, external applications integration
        /// </summary>
        [EnumMember]
        ProxyStore = 3,
        /// <summary>
        /// a file store has files stored in Azure Blob Storage
        /// </summary>
        [EnumMember]
        AzureBlobStore = 4,
        /// <summary>
        /// a file store has files stored in Azure  delta store
        /// </summary>
        [EnumMember]
        AzureDeltaBlobStore = 5
    }
}
