using Contracts.Data;
using System.Runtime.Serialization;

namespace Contracts.Events.Contacts
{
	/// <summary>
	/// Sets or clears a contact's signature image.
	/// </summary>
	[DataContract]
	public class SetContactSignatureEventData : EventData
	{
		/// <summary>
		/// The id of the contact whose image is being addressed
		/// </summary>
		[DataMember]
		public EntityID contact_id;

		/// <summary>
		/// Raw image bytes; whether they are used depends on signature_state.
		/// </summary>
		[DataMember]
		public byte[] signature_data;

		/// <summary>
		/// Says what to do with the signature, for example whether to keep, replace or clear it.
		/// </summary>
		[DataMember]
		public ContactImageState signature_state;
	}
}
