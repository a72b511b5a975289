/*
 * Defines the polymorphic assignee used in contracts: a contact, a project role or a group, each
 * wrapping one data object and exposing a common type, ID and display name. The KnownType and JSON
 * converter attributes on the base let either serializer restore the concrete subclass, and each
 * subclass keeps a parameterless constructor so it can be rebuilt from the wire.
 */
using System;
using System.Runtime.Serialization;

namespace Contracts.Data {
	/// <summary>
	/// KnownType lists every subclass so DataContractSerializer can deserialize a base-typed
	/// AssignedEntity into the right concrete class.
	/// </summary>
	[DataContract]
	[KnownType(typeof(AssignedRole))]
	[KnownType(typeof(AssignedGroup))]
	[KnownType(typeof(AssignedContact))]
	[Newtonsoft.Json.JsonConverter(typeof(Converters.AssignedEntityJsonConverter))]
	public abstract class AssignedEntity {
		public abstract AssignedEntityType Type { get; }
		public abstract EntityID ID { get; }
		public abstract string DisplayName { get; }

		/// <summary>
		/// Each override passes the same wrapped object to a new wrapper; Copy does not clone the
		/// wrapped object itself.
		/// </summary>
		public abstract AssignedEntity Copy();
	}

	[DataContract]
	public class AssignedContact : AssignedEntity {
		[DataMember]
		public ContactInfo contact;
		public override AssignedEntity Copy() {
			return new AssignedContact(contact);
		}
		public override AssignedEntityType Type {
			get {
				return AssignedEntityType.Contact;
			}
		}

		public override EntityID ID {
			// No null check here, unlike AssignedRole, so a null contact fails when ID is read.
			get { return contact.id; }
		}

		public override string DisplayName {
			get { return contact.ToString(); }
		}

		public AssignedContact(ContactInfo c) {
			contact = c;
		}
		// Needed for WCF
		public AssignedContact() { }
	}


	[DataContract]
	public class AssignedRole : AssignedEntity {
		[DataMember]
		public ProjectRole role;
		public override AssignedEntity Copy() {
			return new AssignedRole(role);
		}
		public override AssignedEntityType Type {
			get {
				// Role assignments report ProjectTeam, not a role-specific type.
				return AssignedEntityType.ProjectTeam;
			}
		}

		/// <summary>
		/// Returns null when either the ProjectRole or its inner role is missing, so callers must
		/// handle a null ID.
		/// </summary>
		public override EntityID ID {
			get {
				if (role == null)
					return null;
				if (role.role == null)
					return null;
				return role.role.role_id;
			}
		}

		public override string DisplayName {
			get {
				// Same guards as ID, but yields an empty string instead of null.
				if (role == null)
					return "";
				if (role.role == null)
					return "";
				return role.role.role_name;
			}
		}

		public AssignedRole(ProjectRole r) {
			role = r;
		}

		// Needed for WCF
		public AssignedRole() { }
	}

	[DataContract]
	public class AssignedGroup : AssignedEntity {
		[DataMember]
		public GroupInfo group;
		public override AssignedEntity Copy() {
			return new AssignedGroup(group);
		}
		public override AssignedEntityType Type {
			get {
				return AssignedEntityType.Group;
			}
		}

		public override EntityID ID {
			get { return group.id; }
		}

		public override string DisplayName {
			get { return group.group_name; }
		}

		public AssignedGroup(GroupInfo g) {
			group = g;
		}

		// Needed for WCF
		public AssignedGroup() { }
	}
}
