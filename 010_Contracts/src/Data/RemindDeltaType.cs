/*
 * Unit for a reminder interval: days, weeks, months or years.
 */
using System.Runtime.Serialization;

namespace Contracts.Data
{
    [DataContract]
    public enum RemindDeltaType
    {
        [EnumMember]Days,
        [EnumMember]Weeks,
        [EnumMember]Months,
        [EnumMember]Years
    }
}
