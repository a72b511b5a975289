/*
 * Narrows a forum search to no limit, one forum or one category.
 */
using System.Runtime.Serialization;

namespace Contracts.Events.Forums
{
	[DataContract]
	public enum ForumSearchLimit
	{
		[EnumMember]
		None,
		[EnumMember]
		Forum,
		[EnumMember]
		Category
	}
}
