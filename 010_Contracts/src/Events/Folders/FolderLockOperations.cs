/*
 * Defines two request payloads: one locks a folder for a given entity id and optional entity type,
 * with a reason, and one cancels a folder checkout.
 */
using System.Runtime.Serialization;
using Contracts.Data;

namespace Contracts.Events.Folders
{
	[DataContract]
	public class LockFolderEventData : EventData
	{
		[DataMember] public EntityID folder_id { get; set; }
		[DataMember] public EntityID lock_for_id { get; set; }
		[DataMember] public EntityType? lock_for_type { get; set; }
		[DataMember] public string reason;
	} // end of class LockFolderEventData


	[DataContract]
	public class CancelFolderCheckoutEventData : EventData
	{
		[DataMember] public EntityID folder_id = null;
	}
}
