/*
 * Event data carrying the parent project ID for personal projects.
 */
using System.Runtime.Serialization;
using Contracts.Data;

namespace Contracts.Events.Admin
{
	[DataContract]
	public class SetPersonalParentProjectEventData : EventData
	{
		[DataMember]
		public EntityID parent_project_id;
    }
}
