/*
 * Workflow activity target: All (0), or one of file, job, folder or task type state.
 */
using System.Runtime.Serialization;

namespace Contracts.Data
{
    [DataContract]
    public enum WorkflowActivityTarget
    {
        [EnumMember]
        All,
        [EnumMember]
        File,
        [EnumMember]
        Job,
        [EnumMember]
        Folder,
        [EnumMember]
        TaskTypeState
    }
}
