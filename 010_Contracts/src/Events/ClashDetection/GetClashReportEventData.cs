/*
 * Asks for the report of one clash detection, in a chosen ClashReportFormat, along with a
 * delimiter string that is passed alongside the format.
 */
using Contracts.Data;
using Contracts.ServiceContracts.ClashDetection;
using System.Runtime.Serialization;

namespace Contracts.Events.ClashDetection
{
	[DataContract]
	public class GetClashReportEventData : EventData
	{
		[DataMember]
		public EntityID ClashDetectionID { get; set; }

		[DataMember]
		public ClashReportFormat Format { get; set; }

		[DataMember]
		public string Delimiter { get; set; }
	}
}
