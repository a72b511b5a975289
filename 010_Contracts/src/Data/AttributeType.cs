/*
 * Lists the value kinds an attribute can take, from strings and numbers to users, contacts,
 * addresses and companies; as DataContract members they serialize by name.
 */
using System.Reflection;
using System.Runtime.Serialization;

namespace Contracts.Data
{
    /// <summary>
    /// Type of attributes that have hard coded named Attributes and behaviours
    /// </summary>
    [DataContract]
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    public enum AttributeType
    {
        [EnumMember]
        String,

        [EnumMember]
        Integer,

        [EnumMember]
        Real,

        [EnumMember]
        Date,

        [EnumMember]
        Enum,

        [EnumMember]
        User,

        [EnumMember]
        Coordinate,

        [EnumMember]
        Contact,

        [EnumMember]
        YesNo,

        [EnumMember]
        Address,

        [EnumMember]
        Company,
        /// <summary>
        /// Text is an alias with String's value 0, so the two compare equal and converting 0 back
        /// to a name may yield either.
        /// </summary>
        Text = String
    }
}
