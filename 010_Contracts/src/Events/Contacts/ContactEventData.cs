/*
 * Carries a contact together with optional image and signature bytes, each paired with a
 * ContactImageState that says what to do with it, plus an indexing flag and workflow capture data.
 */
using Contracts.Data;
using System.Runtime.Serialization;

namespace Contracts.Events.Contacts
{
	/// <summary>
	/// The data structure for a CreateContact or UpdateContact event.
	/// </summary>
	[DataContract]
	public class ContactEventData : EventData
	{
		[DataMember]
		public ContactInfo contact;

		[DataMember]
		public byte[] image_data;

		/// <summary>
		/// Defaults to ClearImage only when the object is built in code; signature_state has no
		/// initializer and so starts at the enum default.
		/// </summary>
		[DataMember]
		public ContactImageState image_state = ContactImageState.ClearImage;

		[DataMember]
		public bool delay_indexing;

		[DataMember]
		public byte[] signature_data;

		[DataMember]
		public ContactImageState signature_state;

		[DataMember]
		public WorkflowNonAttributeCaptureData workflow_capture_data;
	}
}
