/*
 * States for a company image: none, upload pending, cleared, or sent as bytes.
 */
using System.Runtime.Serialization;

namespace Contracts.Events.Companies
{
	[DataContract]
	public enum CompanyImageState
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
