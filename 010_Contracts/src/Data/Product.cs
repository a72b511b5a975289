/*
 * Product kinds, serialized by name: Explorer 0, Outlook 1, Sync 2.
 */
using System.Runtime.Serialization;

namespace Contracts.Data
{
    [DataContract]
    public enum Product
    {
        [EnumMember]Explorer,
        [EnumMember]Outlook,
        [EnumMember]Sync
    }
}
