/*
 * Carries one Workflow object to be saved.
 */
using Contracts.Data;
using System.Runtime.Serialization;

namespace Contracts.Events.Workflows
{
    [DataContract]
    public class SaveWorkflowEventData : EventData
    {
        [DataMember]
        public Workflow workflow;
    }
}
