/*
 * Names the workflow to delete by its id.
 */
using Contracts.Data;
using System.Runtime.Serialization;

namespace Contracts.Events.Workflows
{
    [DataContract]
    public class DeleteWorkflowEventData : EventData
    {
        [DataMember]
        public EntityID workflow_id;
    }
}
