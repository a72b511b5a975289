/*
 * Names an existing archive, by its name only, that is to be added to cloud storage.
 */
using Contracts.Data;
using System.Runtime.Serialization;

namespace Contracts.Events.Admin
{
	[DataContract]
	public class AddExistingArchiveToCloudEventData : EventData
	{
		[DataMember]
		public string archive_name;
	}
}
