/*
 * Mirrors TaskEventData's item, change message, CC sets, reminders, associated entities and form
 * definitions, without capture data but with a task_type_id.
 */
using Contracts.Data;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Contracts.Data.WebForms;

namespace Contracts.Events.Tasks
{
	[DataContract]
	public class TemplateTaskEventData : EventData
	{
		[DataMember]
		public TaskItem item;

		[DataMember]
		public EntityID task_type_id;

		/// <summary>
		/// Starts empty rather than null.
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
		public List<FormDefinition> form_definitions;
	}
}
