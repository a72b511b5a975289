/*
 * A message with its subject and body, the sender's id and contact info, and the UTC send time.
 */
using System;
using System.Runtime.Serialization;

namespace Contracts.Data
{
	[DataContract]
	public class MessageData
	{
		[DataMember]
		public EntityID sender_id;

		[DataMember]
		public ContactInfo sender_info;

		[DataMember]
		public DateTime sent_time_utc;

		[DataMember]
		public string message;

		[DataMember]
		public string subject;
	}
}
