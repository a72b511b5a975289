/*
 * Wraps the TaskItemReminder to create as an event payload.
 */
using Contracts.Data;
using System.Runtime.Serialization;

namespace Contracts.Events.Tasks
{
	[DataContract]
	public class CreateTaskReminderEventData : EventData
	{
		[DataMember]
		public TaskItemReminder reminder_data;
	}
}
