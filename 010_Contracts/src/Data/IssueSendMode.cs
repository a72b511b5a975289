/*
 * Recipient line used when sending: To is 0 and CC is 1.
 */
using System.Runtime.Serialization;

namespace Contracts.Data
{
    [DataContract]
    public enum IssueSendMode
    {
        [EnumMember]To,
        [EnumMember]CC
    }
}
