/*
 * Project-specific form of PropagateAttributesEventData that can be built as a copy of a base
 * instance.
 */
using Contracts.Data;
using System.Runtime.Serialization;

namespace Contracts.Events.Projects
{
	[DataContract]
	public class PropagateProjectAttributesEventData : PropagateAttributesEventData
	{
		public PropagateProjectAttributesEventData(PropagateAttributesEventData other)
		{
			if (other == null)
			{
				// A null source leaves every member at its default value.
				return;
			}
			target_type = other.target_type;
			// Shares the same list object rather than copying it.
			target_set = other.target_set;
			from_id = other.from_id;
			client_event_id = other.client_event_id;
			client_guid = other.client_guid;
			client_machine_id = other.client_machine_id;
			file_server_id = other.file_server_id;
		}

		public PropagateProjectAttributesEventData()
		{
		}
	}
}
