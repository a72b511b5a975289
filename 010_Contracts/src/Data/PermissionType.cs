/*
 * Whether a permission is granted explicitly or through a permission set.
 */
using System.Runtime.Serialization;

namespace Contracts.Data
{
    [DataContract]
    public enum PermissionType
    {
        [EnumMember]Explicit,
        [EnumMember]PermissionSet
    }
}
