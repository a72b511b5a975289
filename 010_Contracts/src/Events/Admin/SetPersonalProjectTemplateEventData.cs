/*
 * Event data carrying the project ID for the personal project template.
 */
using System.Runtime.Serialization;
using Contracts.Data;

namespace Contracts.Events.Admin
{
	[DataContract]
	public class SetPersonalProjectTemplateEventData : EventData
	{
		[DataMember]
		public EntityID project_id;
	}
}
