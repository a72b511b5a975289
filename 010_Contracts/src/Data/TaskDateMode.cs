/*
 * How a task date is derived: none, fixed, or relative to a dependency, the parent, the task's own
 * start or due date, or job creation.
 */
using System.Runtime.Serialization;

namespace Contracts.Data {
    [DataContract]
    public enum TaskDateMode {
        [EnumMember]
        NoDate,
        [EnumMember]
        FixedDate,
        [EnumMember]
        RelativeToDependencyStartDate,
        [EnumMember]
        RelativeToParentStartDate,
        [EnumMember]
        RelativeToDependencyDueDate,
        [EnumMember]
        RelativeToParentDueDate,
        [EnumMember]
        RelativeToStartDate,
        [EnumMember]
        RelativeToDueDate,
        [EnumMember]
        RelativeToJobCreateDate
    }
}
