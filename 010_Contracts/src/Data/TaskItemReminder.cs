/*
 * Serializable reminder for a task that records who to remind, how the reminder is timed relative
 * to the task and how often it has been sent.
 */
using System;
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace Contracts.Data
{
	[DataContract]
	public class TaskItemReminder
	{
        public TaskItemReminder()
        {
        }

		[DataMember]
        public EntityID id;

		[DataMember]
        public EntityID task_id;

		[DataMember]
        public EntityID remind_who;

		[DataMember]
		public bool is_deleted;

		[DataMember]
		public bool is_recurring = false;

		[DataMember]
		public TaskReminderType reminder_type = TaskReminderType.RemindRelativeToDueDate;

		[DataMember]
		public int remind_delta_days = 1;

		[DataMember]
		public EntityType remind_who_type = EntityType.User;

		[DataMember]
		public int times_sent;

		[DataMember]
		public DateTime? last_sent_timestamp;

		[DataMember]
		public bool remind_even_after_started;

		[DataMember]
		public bool remind_even_after_finished;

		/// <summary>
		/// This field is marked for Json.NET only and has no DataMember, so DataContractSerializer
		/// leaves it out while Json.NET writes it as description.
		/// </summary>
		[JsonProperty("description")]
		public string description;
	}
}
