/*
 * Value types a report input can take: string, integer, date or real.
 */
using System;
using System.Runtime.Serialization;

namespace Contracts.Data
{
    [DataContract]
    public enum PrimitiveReportInputType
    {
        [EnumMember]String,
        [EnumMember]Int,
        [EnumMember]Date,
        [EnumMember]Real
    }
}
