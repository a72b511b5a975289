/*
 * Carries a snapshot description, empty by default, and the td_project_id it applies to.
 */
using Contracts.Data;
using System.Runtime.Serialization;

namespace Contracts.Events.TDProjects
{
	[DataContract]
	public class TDProjectSnapshotEventData : EventData
	{
		[DataMember]
		public string description = "";

		[DataMember]
		public EntityID td_project_id;
	}
}
