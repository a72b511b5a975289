/*
 * Names an entity, by id and EntityType, whose models are to be regenerated.
 */
using System.Runtime.Serialization;
using Contracts.Data;

namespace Contracts.Events.DataFlows
{
	[DataContract]
	public class RequestRegenerateModelsEventData : EventData
	{
		[DataMember]
		public EntityID EntityId { get; set; }

		[DataMember]
		public EntityType Type { get; set; }
	}
}
