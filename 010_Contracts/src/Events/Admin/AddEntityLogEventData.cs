/*
 * Carries a log entry to be attached to one entity, named by its type and id, along with the
 * message text.
 */
using Contracts.Data;
using System.Runtime.Serialization;

namespace Contracts.Events.Admin
{
	[DataContract]
	public class AddEntityLogEventData : EventData
	{
		[DataMember]
		public EntityType type;

		[DataMember]
		public EntityID id;

		[DataMember]
		public string message;
	}
}
