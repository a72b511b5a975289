/*
 * Event data naming by EntityID the report format to delete.
 */
using System.Runtime.Serialization;
using Contracts.Data;

namespace Contracts.Events.Admin
{
	[DataContract]
	public class DeleteReportXSLTEventData : EventData
	{
		[DataMember]
		public EntityID		format_id;
	}
}
