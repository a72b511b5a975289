/*
 * Names the connector whose connection is to be tested, either passed to the constructor or set on
 * the field afterwards.
 */
using Contracts.Data;
using System.Runtime.Serialization;

namespace Contracts.Events.Admin
{
	[DataContract]
	public class ConnectorConnectionTestEventData : EventData
	{
		/// <summary>
		/// Sets connector_entity_id from the argument, so the event is ready to send as soon as it
		/// is built.
		/// </summary>
		public ConnectorConnectionTestEventData(EntityID connector)
		{
			connector_entity_id = connector;
		}

		/// <summary>
		/// Leaves connector_entity_id at its default so that code can build the event first and
		/// fill the field later.
		/// </summary>
		public ConnectorConnectionTestEventData()
		{
		}

		[DataMember]
		public EntityID connector_entity_id;
	}
}
