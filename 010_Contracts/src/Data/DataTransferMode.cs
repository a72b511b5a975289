using System.Runtime.Serialization;

namespace Contracts.Data
{
    /// <summary>
    /// The transfer mode for files
    /// </summary>
    [DataContract]
    public enum DataTransferMode
    {
        /// <summary>
        /// no compression
        /// </summary>
        [EnumMember]
        Normal = 0,
        /// <summary>
        /// zipped files while transfering
        /// </summary>
        [EnumMember]
        Zipped = 1,
        /// <summary>
        /// deltas are used for transfer (this is only available when communicating to a delta store)
        /// </summary>
        [EnumMember]
        Delta = 2,
        [EnumMember]
        SingleLocal = 3
    }
}
