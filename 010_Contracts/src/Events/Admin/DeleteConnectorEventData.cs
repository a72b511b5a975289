/*
 * Identifies the connector to delete by a whole ConnectorInfo object rather than by an id.
 */
using Contracts.Data;
using System.Runtime.Serialization;

namespace Contracts.Events.Admin
{
	[DataContract]
	public class DeleteConnectorEventData : EventData
	{
		[DataMember]
		public ConnectorInfo connector;
	}
}
