/*
 * Carries an updated UserInfo, an optional new password, the modules, the groups to add and the
 * groups to remove as separate lists, and the access update data for read-only web users.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using Contracts.Data;

namespace Contracts.Events.Contacts
{
	[DataContract]
	public class UpdateUserEventData : EventData
	{
		[DataMember]
		public UserInfo user;

		[DataMember]
		public string new_password;

		[DataMember]
		public List<System.Guid> modules;

		[DataMember]
		public List<EntityID> groups_to_add;

		[DataMember]
		public List<EntityID> groups_to_delete;

		[DataMember]
		public ReadOnlyWebUserEntityAccessUpdateData read_only_web_user_access_update_data;
	}
}
