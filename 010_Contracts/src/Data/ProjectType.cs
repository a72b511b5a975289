/*
 * Project kind: Normal (0, the default) or Template (1).
 */
using System.Runtime.Serialization;

namespace Contracts.Data
{
    [DataContract]
    public enum ProjectType
    {
        [EnumMember]Normal,
        [EnumMember]Template
    }
}
