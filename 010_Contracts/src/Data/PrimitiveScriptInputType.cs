/*
 * Script input value types; the first four match PrimitiveReportInputType in name and value, 0 to
 * 3.
 */
using System;
using System.Reflection;
using System.Runtime.Serialization;

namespace Contracts.Data
{
    [DataContract]
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    public enum PrimitiveScriptInputType
    {
        [EnumMember]String,
        [EnumMember]Int,
        [EnumMember]Date,
        [EnumMember]Real,
        /// <summary>
        /// Values 4 to 8 add long text, yes/no, date ranges and entity inputs.
        /// </summary>
        [EnumMember]LongString,
        [EnumMember]YesNo,
        [EnumMember]DateRange,
        [EnumMember]DateRangeWithFuture,
        [EnumMember]Entity
    }
}
