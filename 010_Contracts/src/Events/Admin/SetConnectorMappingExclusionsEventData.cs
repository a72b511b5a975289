/*
 * Event data pairing a connector with its list of mapping exclusions.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using Contracts.Data;

namespace Contracts.Events.Admin
{
	[DataContract]
	public class SetConnectorMappingExclusionsEventData : EventData
	{
		/// <summary>
		/// Because the field is readonly, code can set it only through the two-argument
		/// constructor; the parameterless constructor leaves it null.
		/// </summary>
		[DataMember]
		public readonly ConnectorInfo			connector;
		[DataMember]
		public IList<ConnectorMappingExclusion>	exclusions;

		public SetConnectorMappingExclusionsEventData(ConnectorInfo connector, IList<ConnectorMappingExclusion> exclusions)
		{
			this.connector = connector;
			this.exclusions = exclusions;
		}

        public SetConnectorMappingExclusionsEventData() { }
    }
}
