/*
 * Company entity that travels as a data contract and is stored through Entity Framework, with
 * attributes and change tracking. Its EntityID id is split into two flat numeric properties for
 * storage. Equality follows that id once it has a nonzero ID.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.Serialization;
using Contracts.Expressions.Properties;

namespace Contracts.Data {
	[Serializable]
	[DataContract]
	[Obfuscation( Exclude = true, ApplyToMembers = true)]
	[WorkflowCreateable("Company")]
	[WorkflowSettable("Company")]
	public class CompanyInfo : BaseEFEntity, IImportTarget, IHasAttributes, IChangeTrackable, ISynergyEntity {
		/// <summary>
		/// A new company gets an empty creator id, an empty attribute list, and both timestamps set
		/// to the current UTC time.
		/// </summary>
		public CompanyInfo() {
			created_by = new EntityID();
			attributes = new List<AttributeInfo>();
			create_date = DateTime.UtcNow;
			updated_date = DateTime.UtcNow;
		}

		[DataMember] public EntityID id { get; set; }

		// For entity framework
		public long id_id {
			get { return id != null ? id.ID : 0; }
			// A new EntityID replaces id and keeps the current server ID and GUID; when id is null
			// it starts from a default EntityID.
			set {
				var newId = id ?? new EntityID();
				id = new EntityID( value, newId.ServerID, newId.ServerGUID );
			}
		}

		public int id_serverid {
			get { return id != null ? id.ServerID : 0; }
			set {
				var newId = id ?? new EntityID();
				id = new EntityID( newId.ID, value, newId.ServerGUID );
			}
		}

		public EntityType Type { get { return EntityType.Company; } }

		[DataMember, PropertyExpression( "Name" )]
		public string name { get; set; }

		[DataMember,
			PropertyExpression( "CreatedBy", ReturnAs = typeof( ContactInfo ) )]
		public EntityID created_by { get; set; }

		[DataMember, PropertyExpression( "CreatedDate" )]
		public DateTime create_date { get; set; }

		[DataMember] public DateTime updated_date { get; set; }

		[DataMember] public List<AttributeInfo> attributes { get; set; }

		[DataMember] public bool active { get; set; }

		public override string ToString() {
			if( string.IsNullOrWhiteSpace( name ) )
				return "";
			return name.Trim();
		}

		public override bool Equals( object obj ) {
			var other = obj as CompanyInfo;
			if( other == null ) return false;
			// An unsaved company (null id or ID 0) equals only itself. GetHashCode falls back to
			// the base hash in the same case, so the two stay consistent.
			if( ( id == null ) || ( id.ID == 0 ) ) return ReferenceEquals( this, other );
			return ( other.id == id );
		}

		public override int GetHashCode() {
			if( ( id != null ) && ( id.ID != 0 ) )
				return id.GetHashCode();
			return base.GetHashCode();
		}

		public string ToChangeTrackerString() {
			return ChangeTrackerHelper.GetFieldsString(
					   name
				   ) + 
				   ChangeTrackerHelper.GetAttributesString(
					   attributes
				   );
		}
	}
}
