/*
 * A task CC recipient is a contact, a group, or a role.
 */
using System.Runtime.Serialization;

namespace Contracts.Data { 
    [DataContract]
    public enum TaskCCType {
        [EnumMember]
        Contact,
        [EnumMember]
        Group,
        [EnumMember]
        Role
    }
}
