/*
 * Identifies a package to delete only by its package guid.
 */
using Contracts.Data;
using System.Runtime.Serialization;

namespace Contracts.Events.Admin
{
	[DataContract]
	public class DeletePackageEventData : EventData
	{
		[DataMember]
		public System.Guid package_guid;
	}
}
