/*
 * Carries a task type with its states, reminders to save, reminder IDs to delete and form
 * definitions.
 */
using Contracts.Data;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Contracts.Data.WebForms;

namespace Contracts.Events.Tasks
{
	[DataContract]
	public class TaskTypeEventData : EventData
	{
		[DataMember]
		public TaskType task_type;

		[DataMember]
		public List<TaskState> states;

		[DataMember]
		public List<TaskTypeItemReminder> reminders;

		[DataMember]
		public HashSet<EntityID> del_reminders;

		/// <summary>
		/// Unlike the other members, this is an auto-property rather than a field.
		/// </summary>
		[DataMember]
		public List<FormDefinition> form_definitions { get; set; }
	}
}
