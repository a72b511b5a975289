/*
 * Event data for running one connector: its ID, the run type, optional manual-mode settings and a
 * client-logging flag.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using Contracts.Data;

namespace Contracts.Events.Admin
{
	[DataContract]
	public class TriggerConnectorEventData : EventData
	{
		[DataMember]
		public EntityID connectorID;
		/// <summary>
		/// Code can set the three readonly fields only through the full constructor, where
		/// manual_mode_settings defaults to null and use_client_logging to false. The parameterless
		/// constructor leaves all three at their type defaults, while connectorID stays assignable.
		/// </summary>
		[DataMember]
		public readonly ConnectorRunType connector_run_type;
		[DataMember]
		public readonly List<ConnectorManualModeSetting> manual_mode_settings;
		[DataMember]
		public readonly bool use_client_logging;

		public TriggerConnectorEventData(EntityID connector, ConnectorRunType connector_run_type,
			List<ConnectorManualModeSetting> manual_mode_settings = null, bool use_client_logging = false)
		{
			connectorID = connector;
			this.connector_run_type = connector_run_type;
			this.manual_mode_settings = manual_mode_settings;
			this.use_client_logging = use_client_logging;
		}

		public TriggerConnectorEventData() { }
	}
}
