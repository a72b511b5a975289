/*
 * Names the kinds of item an attribute can target.
 */
using System.Runtime.Serialization;

namespace Contracts.Events.Attributes
{
	[DataContract]
	public enum AttributeTarget
	{
		[EnumMember]
		File,
		[EnumMember]
		Project,
		[EnumMember]
		Folder,
		[EnumMember]
		TDProject
	}
}
