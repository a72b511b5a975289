using System;
using System.Runtime.Serialization;

namespace Contracts.Data
{
    /// <summary>
    /// Contact sources that are available for a particular attribute
    /// </summary>
    [DataContract]
    [Flags]
    public enum AllowableContactSources
    {
        /// <summary>
        /// Bit flags that can be combined, for example Contact | Role = 5.
        /// </summary>
        [EnumMember] Contact = 0x1,
        [EnumMember] Group = 0x2,
        [EnumMember] Role = 0x4,
        [EnumMember] MultipleContacts = 0x8
    }
}
