/*
 * What a task action does: nothing, change state, send email, or run a workflow.
 */
using System.Runtime.Serialization;

namespace Contracts.Data
{
    [DataContract]
    public enum TaskActionMode
    {
        [EnumMember]
        DoNothing,
        [EnumMember]
        ChangeState,
        [EnumMember]
        SendEmail,
        [EnumMember]
        RunWorkflow
    }
}
