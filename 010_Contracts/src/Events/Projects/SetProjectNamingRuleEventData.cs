/*
 * Pairs a naming rule with the project it is set on.
 */
using Contracts.Data;
using System.Runtime.Serialization;

namespace Contracts.Events.Projects
{
	[DataContract]
	public class SetProjectNamingRuleEventData : EventData
	{
		[DataMember]
		public ProjectNamingRule rule;

		[DataMember]
		public EntityID project_id;
	}
}
