/*
 * Flags enum whose values are single bits 1, 2 and 4, so contexts can be combined, e.g. Sharing |
 * Viewer is 5.
 */
using System;
using System.Runtime.Serialization;
using System.Reflection;

namespace Contracts.Data {
    [DataContract]
    [Flags]
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    public enum TDConnectionContext {
        [EnumMember]
        Sharing = 1 << 0,
        [EnumMember]
        DirectAccess = 1 << 1,
        [EnumMember]
        Viewer = 1 << 2
    }
}
