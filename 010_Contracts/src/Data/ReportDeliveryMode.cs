/*
 * Where a report is delivered, serialized by name; NetworkPath is 0.
 */
using System.Runtime.Serialization;

namespace Contracts.Data
{
    [DataContract]
    public enum ReportDeliveryMode
    {
        [EnumMember]NetworkPath,
        [EnumMember]Email,
        [EnumMember]SynergyPath
    }
}
