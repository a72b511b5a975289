/*
 * Carries one task item with its change message, CC entity sets keyed by TaskCCType, reminders,
 * associated entities, workflow capture data and form definitions.
 */
using Contracts.Data;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Contracts.Data.WebForms;

namespace Contracts.Events.Tasks
{
	[DataContract]
	public class TaskEventData : EventData
	{
		[DataMember]
		public TaskItem item;

		/// <summary>
		/// Starts empty rather than null when the object is created in code.
		/// </summary>
		[DataMember]
		public string change_message = "";

		[DataMember]
		public Dictionary<TaskCCType, HashSet<EntityID>> cc_ids;

		[DataMember]
		public List<TaskItemReminder> reminders;

		[DataMember]
		public List<AssociatedEntity> associated_entities;

		[DataMember]
		public WorkflowNonAttributeCaptureData capture_data;

		[DataMember]
		public List<FormDefinition> form_definitions;
	}
}
