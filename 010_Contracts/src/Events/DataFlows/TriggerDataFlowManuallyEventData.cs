using Contracts.Data;
using System;
using System.Runtime.Serialization;

namespace Contracts.Events.DataFlows
{
	/// <summary>
	/// Set EarliestLastUpdatedTime when sending, so a run already triggered by another client is
	/// not repeated.
	/// </summary>
	[DataContract]
	public class TriggerDataFlowManuallyEventData : EventData
	{
		/// <summary>
		/// The id of the dataflowconfiguration to trigger
		/// </summary>
		[DataMember]
		public EntityID ConfigurationId { get; set; }

		/// <summary>
		/// A dataflowconfiguration will only run if its last updated date is less than this parameter.
		/// Used to prevent running when another client has already triggered the dataflow since the
		/// executed date.
		/// </summary>
		[DataMember]
		public DateTime EarliestLastUpdatedTime { get; set; }

		/// <summary>
		/// Wait for the dataflow to finish executing before responding.
		/// </summary>
		[DataMember]
		public bool Synchronous { get; set; }

	}
}
