/*
 * Where attributes propagate: the source's attachments, a specific set, or the project and its
 * subfolders.
 */
using System.Runtime.Serialization;

namespace Contracts.Events.Folders
{
	[DataContract]
	public enum PropagateAttributesTarget
	{
		[EnumMember]
		AttachedToSource,
		[EnumMember]
		SpecificSet,
		[EnumMember]
		ProjectAndSubfolders
	}
}
