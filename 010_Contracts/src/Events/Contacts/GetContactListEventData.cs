/*
 * Defines a sort key for contact data and a request for the contact list delivered in chunks.
 */
using Contracts.Data;
using System.Runtime.Serialization;

namespace Contracts.Events.Contacts
{
	/// <summary>
	/// Sorts by key_type; attribute_id names an attribute, and ascending defaults to true.
	/// </summary>
	[DataContract]
	public class ContactDataSortKey
	{
		[DataMember]
		public ContactDataSortKeyType key_type;

		[DataMember]
		public EntityID attribute_id;

		[DataMember]
		public bool ascending = true;
	}

	[DataContract]
	public class GetContactListEventData : EventData
	{
		/// <summary>
		/// Defaults to 100 contacts for each chunk when the object is built in code.
		/// </summary>
		[DataMember]
		public int chunk_size = 100;
	}
}
