/*
 * Serializable reminder rule for a task type. On construction it defaults to reminding relative to
 * the due date, with a delta of 1, aimed at a User.
 */
using System.Runtime.Serialization;

namespace Contracts.Data
{
    [DataContract]
    public class TaskTypeItemReminder
	{
		[DataMember]
		public EntityID id;

		[DataMember]
		public EntityID type_id;

		[DataMember]
		public TaskReminderType reminder_type = TaskReminderType.RemindRelativeToDueDate;

		[DataMember]
		public RemindDeltaType remind_delta_type;

		[DataMember]
		public int remind_delta = 1;

		[DataMember]
		public EntityID remind_who;

		[DataMember]
		public EntityType remind_who_type = EntityType.User;

		/// <summary>
		/// The three flags are independent booleans, and nothing here relates them to each other.
		/// </summary>
		[DataMember]
		public bool is_recurring;

		[DataMember]
		public bool remind_even_after_started;

		[DataMember]
		public bool remind_even_after_finished;
	}
}
