/*
 * Operation kinds with None as the zero default, serialized by member name as a data contract.
 */
using System;
using System.Runtime.Serialization;
using System.Reflection;

namespace Contracts.IO
{
    [DataContract]
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    public enum OperationType
    {
        [EnumMember]
        None,

        [EnumMember]
        Index,

        [EnumMember]
        Preview,

        [EnumMember]
        TrackReferences
    }
}
