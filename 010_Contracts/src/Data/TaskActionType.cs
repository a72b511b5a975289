/*
 * Task action causes: a dependent task changing, or the start date arriving.
 */
using System.Runtime.Serialization;

namespace Contracts.Data
{
    [DataContract]
    public enum TaskActionType
    {
        [EnumMember]
        DependentTaskChange,
        [EnumMember]
        StartDateReached
    }
}
