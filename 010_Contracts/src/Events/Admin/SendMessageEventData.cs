/*
 * Carries a message with a subject, addressed to one session guid.
 */
using Contracts.Data;
using System.Runtime.Serialization;

namespace Contracts.Events.Admin
{
	[DataContract]
	public class SendMessageEventData : EventData
	{
		[DataMember]
		public string message;

		[DataMember]
		public string subject;

		[DataMember]
		public System.Guid session_id;
	}
}
