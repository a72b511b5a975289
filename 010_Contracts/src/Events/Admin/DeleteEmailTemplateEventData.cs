/*
 * Names an email template to delete by an int id, together with the EntityID of its project.
 */
using Contracts.Data;
using System.Runtime.Serialization;

namespace Contracts.Events.Admin
{
	[DataContract]
	public class DeleteEmailTemplateEventData : EventData
	{
		[DataMember]
		public int email_template;

		[DataMember]
		public EntityID project_id;
	}
}
