/*
 * Wraps one ProjectTemplate object as the payload of an event.
 */
using Contracts.Data;
using System.Runtime.Serialization;

namespace Contracts.Events.Projects
{
	[DataContract]
	public class ProjectTemplateEventData : EventData
	{
		[DataMember]
		public ProjectTemplate template;
	}
}
