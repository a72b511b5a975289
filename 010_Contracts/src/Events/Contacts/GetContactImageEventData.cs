/*
 * Identifies, by EntityID, the contact whose image is requested.
 */
using Contracts.Data;
using System.Runtime.Serialization;

namespace Contracts.Events.Contacts
{
	[DataContract]
	public class GetContactImageEventData : EventData
	{
		[DataMember]
		public EntityID contact_id;
	}
}
