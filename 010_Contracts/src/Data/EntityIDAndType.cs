/*
 * An entity ID and its entity type, compared by value so two instances naming the same entity are
 * equal.
 */
using System;
using System.Runtime.Serialization;

namespace Contracts.Data {
	[DataContract]
	public class EntityIDAndType {
		[DataMember] public EntityID EntityID { get; set; }
		[DataMember] public EntityType EntityType { get; set; }

		public EntityIDAndType(EntityID entity_id, EntityType entity_type) {
			this.EntityID = entity_id;
			this.EntityType = entity_type;
		}

		//Needed for webservices
		public EntityIDAndType() { }

		/// <summary>
		/// Type is compared first, then equality is delegated to EntityID's own Equals.
		/// </summary>
		public override bool Equals(object obj) {
			if (obj == null) {
				return false;
			}

			EntityIDAndType other = obj as EntityIDAndType;
			if (other == null) {
				return false;
			}
			if (!this.EntityType.Equals(other.EntityType)) {
				return false;
			}

			return this.EntityID.Equals(other.EntityID);
		}

		/// <summary>
		/// XOR of both parts, so instances that are Equal get the same hash as long as EntityID's
		/// hash agrees with its Equals.
		/// </summary>
		public override int GetHashCode() {
			return this.EntityID.GetHashCode() ^ this.EntityType.GetHashCode();
		}
	}
}
