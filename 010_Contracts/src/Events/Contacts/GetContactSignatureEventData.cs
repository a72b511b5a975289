/*
 * Identifies, by EntityID, the contact whose signature is requested.
 */
using Contracts.Data;
using System.Runtime.Serialization;

namespace Contracts.Events.Contacts
{
	[DataContract]
	public class GetContactSignatureEventData : EventData
	{
		[DataMember]
		public EntityID contact_id;
	}
}
