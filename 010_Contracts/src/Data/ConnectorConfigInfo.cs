/*
 * Stores one named configuration value of a connector, with its type and description. The id maps
 * to two numeric properties as in other entities. encrypted has no DataMember, so data-contract
 * serialization leaves it out.
 */
using System;
using System.Reflection;
using System.Runtime.Serialization;

namespace Contracts.Data {
	[Serializable]
	[DataContract]
	[Obfuscation( Exclude = true, ApplyToMembers = true)]
	public class ConnectorConfigInfo : BaseEFEntity, IImportTarget {
		[DataMember] public EntityID id { get; set; }

		public long id_id {
			get { return ( id != null ) ? id.ID : 0; }
			// Setting id_id builds a new EntityID that keeps the current server ID and GUID.
			set {
				var blah = ( id ?? new EntityID() );
				id = new EntityID( value, blah.ServerID, blah.ServerGUID );
			}
		}

		public int id_serverid {
			get { return ( this.id != null ) ? this.id.ServerID : 0; }
			set {
				var blah = ( this.id ?? new EntityID() );
				this.id = new EntityID( blah.ID, value, blah.ServerGUID );
			}
		}

		public bool encrypted { get; set; }
		[DataMember] public string name { get; set; }
		[DataMember] public string value { get; set; }
		[DataMember] public ConnectorConfigInfoType type { get; set; }
		[DataMember] public string description { get; set; }

		public ConnectorConfigInfo() {
		}
	}
}
