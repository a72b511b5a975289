using Contracts.Data;
using System.Runtime.Serialization;

namespace Contracts.Events.Admin
{
	/// <summary>
	/// This event is typically sent by the client UI when you want to clear the log for a particular connector.
	/// </summary>
	[DataContract]
	public class ClearConnectorLogEventData : EventData
	{
		/// <summary>
		/// the connector id
		/// </summary>
		[DataMember]
		public EntityID connector_id;

		/// <summary>
		/// the connector name - used for error reporting
		/// </summary>
		[DataMember]
		public string connector_name;

		/// <summary>
		/// what type of logs to delete
		/// </summary>
		[DataMember]
		public ClearConnectorLogMode mode;
	}
}
