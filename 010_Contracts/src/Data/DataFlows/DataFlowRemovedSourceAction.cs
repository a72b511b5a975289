/*
 * What to do when a source item is removed: ignore it (0) or mark it deleted (1).
 */
using System.Reflection;
using System.Runtime.Serialization;

namespace Contracts.Data.DataFlows
{
    [DataContract]
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    public enum DataFlowRemovedSourceAction
    {
        [EnumMember]
        Ignore,
        [EnumMember]
        MarkAsDeleted
    }
}
