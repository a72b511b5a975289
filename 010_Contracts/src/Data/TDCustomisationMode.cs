/*
 * Whether customisation is loaded dynamically, from cache, or downloaded and then used from cache.
 */
using System.Runtime.Serialization;

namespace Contracts.Data {
    [DataContract]
    public enum TDCustomisationMode {
        [EnumMember]
        Dynamic,
        [EnumMember]
        UseCached,
        [EnumMember]
        DownloadAndUsedCached
    }
}
