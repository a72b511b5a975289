using Contracts.Data;
using System.Runtime.Serialization;

namespace Contracts.Events.DataFlows
{
	/// <summary>
	/// This event is typically sent by the client UI when you want to clear the log for a particular connector.
	/// </summary>
	[DataContract]
	public class ClearDataFlowLogEventData : EventData
	{
		/// <summary>
		/// the connector id
		/// </summary>
		[DataMember]
		public EntityID instance_id;

		/// <summary>
		/// the connector name - used for error reporting
		/// </summary>
		[DataMember]
		public string instance_name;

		/// <summary>
		/// what type of logs to delete
		/// </summary>
		[DataMember]
		public ClearDataFlowLogMode mode;
	}
}
