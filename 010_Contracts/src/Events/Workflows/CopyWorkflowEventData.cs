using System;
using System.Runtime.Serialization;

using Contracts.Data;

namespace Contracts.Events.Workflows
{
    /// <summary>
    /// Copies one workflow to a destination, which can be a project or a CAD folder.
    /// </summary>
    [DataContract]
    public class CopyWorkflowEventData : EventData
    {
        [DataMember]
        public EntityID source_workflow_id;


        //Destination id could be a new project id or CAD folder ID
        [DataMember]
        public EntityID destination_id;

        //Destination Type- When copying in the same CAD folder
        [DataMember]
        public WorkflowType workflow_type;

    }
}
