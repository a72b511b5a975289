/*
 * Names a cloud archive to download; the archive is identified only by its name string.
 */
using Contracts.Data;
using System.Runtime.Serialization;

namespace Contracts.Events.Admin
{
	[DataContract]
	public class DownloadCloudArchiveEventData : EventData
	{
		[DataMember]
		public string archive_name;
	}
}
