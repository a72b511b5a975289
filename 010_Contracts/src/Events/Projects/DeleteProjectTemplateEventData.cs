/*
 * Carries the ID of a template to delete, plus the delete_project flag that goes with it.
 */
using Contracts.Data;
using System.Runtime.Serialization;

namespace Contracts.Events.Projects
{
	[DataContract]
	public class DeleteProjectTemplateEventData : EventData
	{
		[DataMember]
		public EntityID template_id;

		[DataMember]
		public bool delete_project;
	}
}
