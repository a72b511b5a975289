/*
 * Data-contract direction of a data flow: Egress is 0, Ingress is 1.
 */
using System.Reflection;
using System.Runtime.Serialization;

namespace Contracts.Data.DataFlows
{
    [DataContract]
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    public enum DataFlowTypes
    {
        [EnumMember]
        Egress,
        [EnumMember]
        Ingress
    }
}
