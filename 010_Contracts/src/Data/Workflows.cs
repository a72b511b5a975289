// Workflow, form and issue-tracking contracts written from their callers in this part.
namespace Contracts.Data
{
    [DataContract]
    [Serializable]
    public class Workflow
    {
        [DataMember] public EntityID id;
        [DataMember] public string workflow_name;
    }
    [DataContract]
    [Serializable]
    public class AttributeEnumWorkflow : Workflow
    {
    }
    [DataContract]
    [Serializable]
    public class TaskTypeWorkflow : Workflow
    {
    }
    [DataContract]
    [Serializable]
    public class TriggerWorkflow : Workflow
    {
    }
    [DataContract]
    [Serializable]
    public class WorkflowState
    {
    }
    [DataContract]
    [Serializable]
    public class StartState : WorkflowState
    {
    }
    [DataContract]
    [Serializable]
    public class AttributeEnumWorkflowState : WorkflowState
    {
    }
    [DataContract]
    [Serializable]
    public class TaskTypeWorkflowState : WorkflowState
    {
    }
    [DataContract]
    [Serializable]
    public class TriggerWorkflowState : WorkflowState
    {
    }
    [DataContract]
    [Serializable]
    public class IssueTypeWorkflowState : WorkflowState
    {
    }
    [DataContract]
    [Serializable]
    public class AnyTypeWorkflowState : WorkflowState
    {
    }
    [DataContract]
    [Serializable]
    public class WorkflowTransitionDataCapture
    {
    }
    [DataContract]
    [Serializable]
    public class WorkflowTransitionAttributeCapture : WorkflowTransitionDataCapture
    {
    }
    [DataContract]
    [Serializable]
    public class WorkflowTransitionPropertyCapture : WorkflowTransitionDataCapture
    {
    }
    [DataContract]
    [Serializable]
    public class WorkflowTransitionAssociationCapture : WorkflowTransitionDataCapture
    {
    }
    [DataContract]
    [Serializable]
    public class WorkflowTransitionFormFillCapture : WorkflowTransitionDataCapture
    {
    }
    [DataContract]
    [Serializable]
    public class WorkflowNonAttributeCaptureData
    {
    }
    [DataContract]
    [Serializable]
    public class WorkflowInstanceInfo
    {
        [DataMember] public object entity_info;
    }
    [DataContract]
    [Serializable]
    public class WorkflowActivityInfo
    {
        [DataMember] public Guid id;
        [DataMember] public string activity_name;
        [DataMember] public string description;
    }
    [DataContract]
    [Serializable]
    public class WorkflowConditionInfo
    {
        [DataMember] public Guid id;
        [DataMember] public string condition_name;
        [DataMember] public string description;
    }
}
namespace Contracts.Data.WebForms
{
    [DataContract]
    [Serializable]
    public class FormDefinition
    {
        [DataMember] public EntityID id;
        [DataMember] public string Name;
        public void Copy(FormDefinition other) { if (other == null) return; id = other.id; Name = other.Name; }
    }
    [DataContract]
    [Serializable]
    public class FormDefinitionHistory
    {
    }
    [DataContract]
    [Serializable]
    public class FormDefinitionAttachment
    {
    }
    [DataContract]
    [Serializable]
    public class FormOutput
    {
        [DataMember] public EntityID id;
        [DataMember] public string Name;
        public void Copy(FormOutput other) { if (other == null) return; id = other.id; Name = other.Name; }
    }
    [DataContract]
    [Serializable]
    public class FormOutputInfo
    {
    }
    [DataContract]
    [Serializable]
    public class FormElementPlaceholder
    {
    }
}
namespace Contracts.Data.IssueTracking
{
    [DataContract]
    [Serializable]
    public class IssueTicket
    {
        [DataMember] public EntityID Id { get; set; }
        [DataMember] public string Title { get; set; }
    }
    [DataContract]
    [Serializable]
    public class IssueTicketType
    {
    }
    [DataContract]
    [Serializable]
    public class IssueTicketTypeStatus
    {
    }
    [DataContract]
    [Serializable]
    public class IssueTicketComment
    {
    }
    [DataContract]
    [Serializable]
    public class IssueTicketSearchParameters
    {
    }
    [DataContract]
    [Serializable]
    public class IssueTicketTypeStatusTime
    {
    }
    [DataContract]
    [Serializable]
    public class IssueTicketChange
    {
    }
}
namespace Contracts.Data.ClashDetection
{
    [DataContract]
    [Serializable]
    public class ClashDetectionInfo
    {
    }
}
namespace Contracts.Data.ModelConversion
{
    [DataContract]
    [Serializable]
    public class ModelConversionRequestInfo
    {
    }
    [DataContract]
    [Serializable]
    public class ModelConversionHistoryInfo
    {
    }
}
namespace Contracts.Data.Microsoft365Session
{
    [DataContract]
    [Serializable]
    public class Microsoft365Session
    {
        [DataMember] public EntityID id;
        [DataMember] public EntityID UserID;
        [DataMember] public string URL;
    }
    [DataContract]
    [Serializable]
    public class StartMicrosoft365SessionResponse
    {
    }
    [DataContract]
    [Serializable]
    public class EndMicrosoft365SessionResponse
    {
    }
}
namespace Contracts.Data.Storage
{
    [DataContract]
    [Serializable]
    public class BlobStoreSettings
    {
    }
}
