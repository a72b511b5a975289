/*
 * Wraps a single ClashDetectionRequestInfo, which holds the whole clash detection request.
 */
using Contracts.Data.ClashDetection;
using System.Runtime.Serialization;

namespace Contracts.Events.ClashDetection
{
	[DataContract]
	public class RequestClashDetectionEventData : EventData
	{
		[DataMember]
		public ClashDetectionRequestInfo ClashDetectionRequest { get; set; }
	}
}
