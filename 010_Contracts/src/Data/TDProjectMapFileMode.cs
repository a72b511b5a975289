/*
 * How a map file mismatch is handled: ignored, warned about, or treated as a failure.
 */
using System.Runtime.Serialization;

namespace Contracts.Data {
    [DataContract]
    public enum TDProjectMapFileMode {
        [EnumMember]
        None,
        [EnumMember]
        WarnOnMismatch,
        [EnumMember]
        FailOnMismatch
    }
}
