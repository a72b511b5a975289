/*
 * States for a contact image, with the same names in the same order as CompanyImageState.
 */
using System.Runtime.Serialization;

namespace Contracts.Events.Contacts
{
    [DataContract]
	public enum ContactImageState
	{
        [EnumMember]
        NoImageData,
        [EnumMember]
        UploadPending,
        [EnumMember]
        ClearImage,
        [EnumMember]
		UploadViaBytes
	}
}
