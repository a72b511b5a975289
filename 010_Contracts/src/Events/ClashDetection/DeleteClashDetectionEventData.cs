/*
 * Identifies the clash detection to delete by its EntityID, which is held in the Id property.
 */
using Contracts.Data;
using System.Runtime.Serialization;

namespace Contracts.Events.ClashDetection
{
	[DataContract]
	public class DeleteClashDetectionEventData : EventData
	{
		[DataMember]
		public EntityID Id { get; set; }
	}
}
