/*
 * Yes/no enum that can be serialized both as a binary type and as a data contract, with fixed
 * numbers No = 0 and Yes = 1.
 */
using System;
using System.Reflection;
using System.Runtime.Serialization;
using Contracts.Helper;

namespace Contracts.Data
{
    /// <summary>
    /// Yes or No
    /// </summary>	
    [Serializable()]
    [DataContract]
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    public enum AttributeYesNo
    {
        /// <summary>
        /// Being 0, No is the default value of an unset field of this type.
        /// </summary>
        [EnumMember]
        No = 0,
        [EnumMember]
        Yes = 1
    }
}
