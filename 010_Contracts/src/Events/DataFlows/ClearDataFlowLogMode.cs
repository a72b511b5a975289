/*
 * Chooses whether clearing the data flow log deletes or truncates it.
 */
using System.Runtime.Serialization;

namespace Contracts.Events.DataFlows
{
    [DataContract]
    public enum ClearDataFlowLogMode
    {
        [EnumMember]
        Delete,
        [EnumMember]
        Truncate
    }
}
