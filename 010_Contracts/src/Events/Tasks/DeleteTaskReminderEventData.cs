/*
 * Identifies the single reminder that a delete event targets.
 */
using Contracts.Data;
using System.Runtime.Serialization;

namespace Contracts.Events.Tasks
{
	[DataContract]
	public class DeleteTaskReminderEventData : EventData
	{
		[DataMember]
		public EntityID reminder_id;
	}
}
