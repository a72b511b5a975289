/*
 * Data-contract workflow kinds Attribute, TaskType, Trigger and IssueType, numbered 0 to 3 in
 * declaration order.
 */
using System;
using System.Runtime.Serialization;
using System.Reflection;

namespace Contracts.Data
{
    [DataContract]
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    public enum WorkflowType
    {
        [EnumMember]
        Attribute,
        [EnumMember]
        TaskType,
        [EnumMember]
        Trigger,
        [EnumMember]
        IssueType
    }
}
