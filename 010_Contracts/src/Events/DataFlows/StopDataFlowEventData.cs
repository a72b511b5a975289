using Contracts.Data;
using System.Runtime.Serialization;

namespace Contracts.Events.DataFlows
{
	/// <summary>
	/// Asks the server to stop a running data flow configuration.
	/// </summary>
	[DataContract]
	public class StopDataFlowEventData : EventData
	{
		/// <summary>
		/// The id of the dataflowconfiguration to stop
		/// </summary>
		[DataMember]
		public EntityID ConfigurationId { get; set; }
	}
}
