using System.Collections.Generic;
using System.Runtime.Serialization;
using Contracts.Data;

namespace Contracts.Events.Admin
{
	[DataContract]
	public class SetConnectorsEventData : EventData
	{
		[DataMember]
		public IList<ConnectorInfo>		connectors;
		[DataMember]
		public string					update_message;		// Used by connectors to report on status information
		[DataMember]
		public EntityID					update_message_id;	// When update_message is GUID, this is the ID of the relevant connection.

		/// <summary>
		/// Sets only connectors; update_message and update_message_id stay at their defaults.
		/// </summary>
		public SetConnectorsEventData(IList<ConnectorInfo> connectors)
		{
			this.connectors = connectors;
		}

        public SetConnectorsEventData() { }
    }
}
