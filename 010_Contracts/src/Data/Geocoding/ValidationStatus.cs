/*
 * Four geocoding validation outcomes, with ManualOk kept as a separate value from Ok.
 */
using System.Runtime.Serialization;

namespace Contracts.Data.Geocoding {
    [DataContract]
    public enum ValidationStatus {
        [EnumMember]
        Ok,
        [EnumMember]
        NotOk,
        [EnumMember]
        NotSupported,
        [EnumMember]
        ManualOk
    }
}
