using Contracts.Data;
using Contracts.Data.DataFlows;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Contracts.Events.DataFlows
{
	/// <summary>
	/// This message is typically sent by the client UI when the user wants to push changes to data flows.
	/// </summary>
	[DataContract]
	public class DataFlowConfigurationSaveEventData : EventData
	{
		/// <summary>
		/// Properties of newly added data flow configuration
		/// </summary>
		[DataMember]
		public List<DataFlowConfigurationItem> new_data_flows;

		/// <summary>
		/// Edited data flow configurations.
		/// </summary>
		[DataMember]
		public List<DataFlowConfigurationItem> edited_data_flows;

		/// <summary>
		/// List of ids of the data flow configurations that have been removed.
		/// </summary>
		[DataMember]
		public List<EntityID> deleted_data_flow_ids;
	}
}
