/*
 * Targets one project's dashboard, with a delete flag and a header text that starts empty.
 */
using Contracts.Data;
using System.Runtime.Serialization;

namespace Contracts.Events.Projects
{
	[DataContract]
	public class UpdateDashboardEventData : EventData
	{
		[DataMember]
		public EntityID project_id;

		[DataMember]
		public bool delete_dashboard;

		[DataMember]
		public string header = "";
	}
}
