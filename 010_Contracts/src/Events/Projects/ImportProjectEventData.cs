/*
 * Carries the parent for imported projects and a map from entity ID to name, which starts empty
 * rather than null.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using Contracts.Data;

namespace Contracts.Events.Projects
{
	public class ImportProjectEventData : EventData
	{
		[DataMember]
		public EntityID parent_project_id;

		[DataMember]
		public Dictionary<EntityID, string> project_names = new Dictionary<EntityID, string>();
	}
}
