/*
 * Identifies a web server page to delete; page_id is a nullable long, so the page id may be
 * absent.
 */
using Contracts.Data;
using System.Runtime.Serialization;

namespace Contracts.Events.Admin
{
	[DataContract]
	public class DeleteWebServerPageEventData : EventData
	{
		[DataMember]
		public long? page_id;
	}
}
