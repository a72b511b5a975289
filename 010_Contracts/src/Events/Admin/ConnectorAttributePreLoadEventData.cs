/*
 * Names the connector, by entity id, whose attributes are to be preloaded.
 */
using Contracts.Data;
using System.Runtime.Serialization;

namespace Contracts.Events.Admin
{
	[DataContract]
	public class ConnectorAttributePreLoadEventData : EventData
	{
		[DataMember]
		public EntityID connector_entity_id;
	}
}
