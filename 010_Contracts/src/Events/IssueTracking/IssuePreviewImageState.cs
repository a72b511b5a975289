/*
 * Upload states for an issue preview image, either pending or sent as bytes.
 */
using System.Runtime.Serialization;
using System.Reflection;

namespace Contracts.Events.IssueTracking
{
	[DataContract]
	[Obfuscation(Exclude=true)]
	public enum IssuePreviewImageState
    {
        [EnumMember]
        UploadPending,
        [EnumMember]
		UploadViaBytes
	}
}
