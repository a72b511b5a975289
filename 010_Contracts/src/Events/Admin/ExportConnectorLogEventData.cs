using System;
using System.Runtime.Serialization;
using Contracts.Data;

namespace Contracts.Events.Admin
{
	/// <summary>
	/// This event is typically sent by the client UI when you want to export a connector's log.
	/// </summary>
	[DataContract]
	public class ExportConnectorLogEventData : EventData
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
		/// the start date
		/// </summary>
		[DataMember]
		public DateTime start_date;

		/// <summary>
		/// the end date
		/// </summary>
		[DataMember]
		public DateTime end_date;

		/// <summary>
		/// the folder into which to export the entries
		/// </summary>
		[DataMember]
		public EntityID folder_id;

		/// <summary>
		/// the file name
		/// </summary>
		[DataMember]
		public string file_name;

		/// <summary>
		/// whether to use the entire time range
		/// </summary>
		[DataMember]
		public bool all_time;

		/// <summary>
		/// file structure to use when all_time = true
		/// </summary>
		[DataMember]
		public FileSeparation file_structure = FileSeparation.Daily;

		/// <summary>
		/// whether to save to synergy or to the desktop
		/// </summary>
		[DataMember]
		public bool save_in_synergy;
	}
}
