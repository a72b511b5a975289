/*
 * Whether a published item is a physical file or a package.
 */
using System.Runtime.Serialization;

namespace Contracts.Data
{
    [DataContract]
    public enum PublishedFileType
    {
        [EnumMember]PhysicalFile,
        [EnumMember]Package
    }
}
