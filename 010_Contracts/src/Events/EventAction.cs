/*
 * The create, update or delete action that an event describes.
 */
using System.Runtime.Serialization;

namespace Contracts.Events
{
	[DataContract]
	public enum EventAction
	{
		[EnumMember ]
		Create,
		[EnumMember ]
		Update,
		[EnumMember ]
		Delete
	}
}
