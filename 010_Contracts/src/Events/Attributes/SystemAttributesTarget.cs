/*
 * Entity kinds that system attributes can attach to, with None as the zero default.
 */
using System.Runtime.Serialization;

namespace Contracts.Events.Attributes
{
	[DataContract]
	public enum SystemAttributesTarget
	{
		[EnumMember]
		None,
		[EnumMember]
		Project,
		[EnumMember]
		User,
		[EnumMember]
		ProjectFile,
		[EnumMember]
		TDProject,
		[EnumMember]
		Contact,
		[EnumMember]
		Company
	}
}
