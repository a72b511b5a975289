/*
 * Repeat interval for a recurring task, from Daily (0) through Yearly (3).
 */
using System.Runtime.Serialization;

namespace Contracts.Data
{
    [DataContract]
    public enum TaskRecurrencePattern
    {
        [EnumMember]
        Daily,
        [EnumMember]
        Weekly,
        [EnumMember]
        Monthly,
        [EnumMember]
        Yearly
    }
}
