/*
 * Chooses syncing only the latest version or every change.
 */
using System.Runtime.Serialization;

namespace Contracts.Events.Admin
{
	[DataContract]
	public enum FRSSyncMode
	{
		[EnumMember]
		LatestVersionOnly,
		[EnumMember]
		AllChanges
	}
}
