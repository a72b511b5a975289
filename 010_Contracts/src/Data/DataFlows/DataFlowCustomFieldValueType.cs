/*
 * Two value kinds for a custom field; the lowercase names are the serialized EnumMember names.
 */
using System.Reflection;
using System.Runtime.Serialization;

namespace Contracts.Data.DataFlows
{
    [DataContract]
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    public enum DataFlowCustomFieldValueType
    {
        [EnumMember]
        text,
        [EnumMember]
        dynamic
    }
}
