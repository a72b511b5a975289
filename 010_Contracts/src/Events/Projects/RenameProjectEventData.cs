/*
 * Carries the project to rename and its new name.
 */
using Contracts.Data;
using System.Runtime.Serialization;

namespace Contracts.Events.Projects
{
	[DataContract]
	public class RenameProjectEventData : EventData
	{
		[DataMember]
		public EntityID project_id;

		[DataMember]
		public string project_name;
	}
}
