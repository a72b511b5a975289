/*
 * Describes a package to add: its name, its server path, and the guid that identifies it
 * afterwards.
 */
using System.Runtime.Serialization;
using Contracts.Data;

namespace Contracts.Events.Admin
{
	[DataContract]
	public class AddPackageEventData : EventData
	{
		[DataMember]
		public string name;

		[DataMember]
		public string server_path;

		[DataMember]
		public System.Guid package_guid;
	}
}
