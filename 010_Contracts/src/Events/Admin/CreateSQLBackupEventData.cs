/*
 * Describes a SQL backup request: the server location, a backup name, and whether the result
 * should be zipped.
 */
using Contracts.Data;
using System.Runtime.Serialization;

namespace Contracts.Events.Admin
{
	[DataContract]
	public class CreateSQLBackupEventData : EventData
	{
		[DataMember]
		public string server_location;

		[DataMember]
		public string backup_name;

		[DataMember]
		public bool zip;
	}


}
