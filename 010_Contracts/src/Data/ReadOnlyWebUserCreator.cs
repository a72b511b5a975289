/*
 * Flags for who may create read-only web users; SystemAdmin is 1 and SystemAdminOrJobAdmin is 2,
 * so both together make 3 and 0 has no name.
 */
using System.ComponentModel;
using System.Reflection;
using System.Runtime.Serialization;

namespace Contracts.Data
{
    [DataContract]
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    [System.Flags]
    public enum ReadOnlyWebUserCreator
    {
        [EnumMember][Description("System Admin")]SystemAdmin = 1,

        [EnumMember][Description("System Admin or Job Admin")]SystemAdminOrJobAdmin = 2
    }
}
