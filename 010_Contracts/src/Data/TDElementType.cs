/*
 * Data-contract element kinds Model, Tin, View, Function and Template, numbered 0 to 4 in
 * declaration order.
 */
using System;
using System.Runtime.Serialization;
using System.Reflection;

namespace Contracts.Data {
    [DataContract]
    [Flags]
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    public enum TDElementType {
        [EnumMember]
        Model,
        [EnumMember]
        Tin,
        [EnumMember]
        View,
        [EnumMember]
        Function,
        [EnumMember]
        Template
    }
}
