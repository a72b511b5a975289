using System.Runtime.Serialization;
using Contracts.Data;

namespace Contracts.Events.Admin
{
	[DataContract]
	public class UpdateReportXSLTEventData : EventData
	{
		[DataMember]
		public SimpleReportFormat	format;
		[DataMember]
		public EntityID				project_id;
		/// <summary>
		/// The xml or json data to be saved
		/// </summary>
		[DataMember]
		public string				data;
		/// <summary>
		/// The type of report that the template is to be applied to.
		/// </summary>
		[DataMember]
		public SimpleReportType		type = SimpleReportType.FileDetails;
	}
}
