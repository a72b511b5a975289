using Contracts.Data;
using System.Runtime.Serialization;

namespace Contracts.Events.Admin
{
	/// <summary>
	/// This event is typically sent by the client UI when you want to clear the log for a particular script.
	/// </summary>
	[DataContract]
	public class ClearScriptLogEventData : EventData
	{
		/// <summary>
		/// the script guid
		/// </summary>
		[DataMember]
		public System.Guid script_guid;

		/// <summary>
		/// the script name - used for error reporting
		/// </summary>
		[DataMember]
		public string script_name;
	}
}
