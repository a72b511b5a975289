/*
 * Says whether a notification reports data created, updated or deleted.
 */
using System.Runtime.Serialization;

namespace Contracts.Notifications
{
	[DataContract ]
	public enum NotificationType
	{
		[EnumMember ]
		DataCreated,
		[EnumMember ]
		DataUpdated,
		[EnumMember ]
		DataDeleted
	}
}
