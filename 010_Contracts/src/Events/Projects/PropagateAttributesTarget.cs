/*
 * Project attribute propagation targets, without the ProjectAndSubfolders member of the folder
 * version.
 */
using System.Runtime.Serialization;

namespace Contracts.Events.Projects
{
	[DataContract]
	public enum PropagateAttributesTarget
	{
		[EnumMember]
		AttachedToSource,
		[EnumMember]
		SpecificSet
	}
}
