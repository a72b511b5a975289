/*
 * Report schedule intervals from hourly to yearly, valued 0 to 4.
 */
using System.Runtime.Serialization;

namespace Contracts.Data
{
    [DataContract]
    public enum ReportScheduleFrequency
    {
        [EnumMember]Hourly,
        [EnumMember]Daily,
        [EnumMember]Weekly,
        [EnumMember]Monthly,
        [EnumMember]Yearly
    }
}
