/*
 * Skip an existing file, or upload it as a new version.
 */
using System.Runtime.Serialization;

namespace Contracts.Events.Bulk
{
	[DataContract]
	public enum UploadExistingFileChoice
	{
		[EnumMember]
		Skip,
		[EnumMember]
		NewVersion
	}
}
