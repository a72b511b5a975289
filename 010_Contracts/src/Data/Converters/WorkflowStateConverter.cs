/*
 * Creates the WorkflowState subclass named by the stored type name for the shared converter base,
 * which then populates it. WorkflowState itself has no case, so a document without a type name
 * read as the base type throws.
 */
using System;
using Contracts.Serialization;
using Newtonsoft.Json;

namespace Contracts.Data.Converters
{
	public class WorkflowStateConverter : JsonConverterBase<WorkflowState>
	{
		protected override WorkflowState GetInstance(String type_name)
		{
			switch (type_name)
			{
				case "StartState":
					return new StartState();
				case "AttributeEnumWorkflowState":
					return new AttributeEnumWorkflowState();
				case "TaskTypeWorkflowState":
					return new TaskTypeWorkflowState();
				case "TriggerWorkflowState":
					return new TriggerWorkflowState();
				case "IssueTypeWorkflowState":
					return new IssueTypeWorkflowState();
				case "AnyTypeWorkflowState":
					return new AnyTypeWorkflowState();
				default:
					throw new JsonSerializationException("Unknown workflow state type '" + type_name + "'");
			}
		}
	}
}
