/*
 * Maps the four data-capture type names to new instances for the shared converter base to
 * populate. WorkflowTransitionDataCapture itself has no case, so a document without a type name
 * read as the base type throws.
 */
using System;
using Contracts.Serialization;
using Newtonsoft.Json;

namespace Contracts.Data.Converters
{
	public class WorkflowTransitionDataCaptureJsonConverter : JsonConverterBase<WorkflowTransitionDataCapture>
	{
		protected override WorkflowTransitionDataCapture GetInstance(String type_name)
		{
			switch (type_name)
			{
				case "WorkflowTransitionAttributeCapture":
					return new WorkflowTransitionAttributeCapture();
				case "WorkflowTransitionPropertyCapture":
					return new WorkflowTransitionPropertyCapture();
				case "WorkflowTransitionAssociationCapture":
					return new WorkflowTransitionAssociationCapture();
				case "WorkflowTransitionFormFillCapture":
					return new WorkflowTransitionFormFillCapture();
				default:
					throw new JsonSerializationException("Unknown WorkflowTransitionDataCapture type '" + type_name + "'");
			}
		}
	}
}
