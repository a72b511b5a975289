using Contracts.Data;
using System.Runtime.Serialization;

namespace Contracts.Events.DataFlows
{
	/// <summary>
	/// Exports the data flows under a folder to a named file.
	/// </summary>
	[DataContract]
	public class ExportDataFlowsEventData : EventData
	{
		/// <summary>
		/// the folder to export
		/// </summary>
		[DataMember]
		public EntityID folder_id;

		/// <summary>
		/// the file to export to
		/// </summary>
		[DataMember]
		public string file_name;
	}
}
