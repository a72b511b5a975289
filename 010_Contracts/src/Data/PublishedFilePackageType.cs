/*
 * Package formats for published files; Zipped is the only member.
 */
using System.Runtime.Serialization;

namespace Contracts.Data
{
    [DataContract]
    public enum PublishedFilePackageType
    {
        [EnumMember]Zipped
    }
}
