/*
 * Reports whether a share exists for an entity, identifying the share by its ID together with the
 * entity's ID and type.
 */
using System.Runtime.Serialization;

namespace Contracts.Data {
	[DataContract]
	public class ShareIdEntityIdAndType {
		[DataMember] public EntityID ShareID { get; set; }
		[DataMember] public EntityID EntityID { get; set; }
		[DataMember] public EntityType EntityType { get; set; }

		public ShareIdEntityIdAndType(EntityID share_id, EntityID entity_id, EntityType entity_type) {
			this.ShareID = share_id;
			this.EntityID = entity_id;
			this.EntityType = entity_type;
		}

		//Needed for webservices
		public ShareIdEntityIdAndType() { }
	}

	[DataContract]
	public class ShareAccess {
		[DataMember] public ShareIdEntityIdAndType Share { get; set; }
		/// <summary>
		/// True when the share named in Share exists.
		/// </summary>
		[DataMember] public bool IsExist { get; set; }

		public ShareAccess(ShareIdEntityIdAndType share, bool is_exist) {
			this.Share = share;
			this.IsExist = is_exist;
		}

		// Needed for web services
		public ShareAccess() { }
	}
}
