/*
 * Describes spreading attributes from one entity to a target scope or target set, plus a folder
 * subclass that can be built by copying a generic instance.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using Contracts.Data;

namespace Contracts.Events.Folders
{
	[DataContract]
	public class PropagateFolderAttributesEventData : PropagateAttributesEventData
	{
		/// <summary>
		/// Returns at once when other is null, which keeps the defaults: target_type
		/// ProjectAndSubfolders, with from_id and target_set null. Otherwise target_set is assigned
		/// by reference, so both instances share one list.
		/// </summary>
		public PropagateFolderAttributesEventData(PropagateAttributesEventData other)
		{
			if (other == null)
			{
				return;
			}

			target_type = other.target_type;
			target_set = other.target_set;
			
			from_id = other.from_id;
			client_event_id = other.client_event_id;
			client_guid = other.client_guid;
			client_machine_id = other.client_machine_id;
			file_server_id = other.file_server_id;
		}

		public PropagateFolderAttributesEventData() { }
	}

	[DataContract]
	public class PropagateAttributesEventData : EventData
	{
		[DataMember] public EntityID from_id = null;

		[DataMember]
		public PropagateAttributesTarget target_type = PropagateAttributesTarget.ProjectAndSubfolders;

		[DataMember]
		public List<EntityID> target_set = null;
	} // end of class PropagateAttributesEventData
} // end of namespace Contracts.Events.Folders
