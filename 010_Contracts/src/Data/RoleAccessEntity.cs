/*
 * Role holder kinds, marked Flags, with implicit values User 0, Group 1, ProjectRole 2.
 */
using System;
using System.Runtime.Serialization;

namespace Contracts.Data
{
    [DataContract]
    [Flags]
    public enum RoleAccessEntity
    {
        [EnumMember]User,
        [EnumMember]Group,
        [EnumMember]ProjectRole
    }
}
