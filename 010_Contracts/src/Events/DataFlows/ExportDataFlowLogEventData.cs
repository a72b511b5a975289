using Contracts.Data;
using Contracts.Events.Admin;
using System;
using System.Runtime.Serialization;

namespace Contracts.Events.DataFlows
{
	/// <summary>
	/// This event is typically sent by the client UI when you want to export a data flow's log.
	/// </summary>
	[DataContract]
	public class ExportDataFlowLogEventData : EventData
	{
		/// <summary>
		/// the data flow id
		/// </summary>
		[DataMember]
		public EntityID instance_id;

		/// <summary>
		/// the dataflow name - used for error reporting
		/// </summary>
		[DataMember]
		public string name;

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
	}
}
