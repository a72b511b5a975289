/*
 * A task action belongs to either a task type (0) or a task (1).
 */
using System.Runtime.Serialization;

namespace Contracts.Data {
    [DataContract]
    public enum TaskActionOwnerType {
        [EnumMember]
        TaskType,
        [EnumMember]
        Task
    }
}
