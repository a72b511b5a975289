/*
 * Gives the source entity and its type for form-definition propagation, plus a flag about
 * definitions already at the target.
 */
using System.Runtime.Serialization;
using Contracts.Data;

namespace Contracts.Events.Projects
{
	[DataContract]
	public class PropagateFormDefinitionsEventData : EventData
	{
		[DataMember]
		public EntityID SourceId;

		[DataMember]
		public EntityType SourceType { get; set; }

		[DataMember]
		public bool DeleteExistingAtTheTarget;
	}
}
