/*
 * Serializable forum record holding name, creator, creation date and user access. As an
 * ISynergyEntity its Type is always Forum, and because Type has no DataMember it is not
 * serialized.
 */
using System;
using System.Runtime.Serialization;

namespace Contracts.Data
{
	[DataContract]
	public class ForumInfo : ISynergyEntity
	{
        public ForumInfo()
        {
        }

		[DataMember]
		public string name;

		[DataMember]
		public DateTime create_date;

		[DataMember]
        public EntityID created_by;

		[DataMember]
		public bool has_user_access;

        [DataMember]
        public RoleAccessType user_access;

        [DataMember]
        public EntityID id { get; set; }
        public EntityType Type { get { return EntityType.Forum; } }
	}
}
