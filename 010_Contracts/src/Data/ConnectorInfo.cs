/*
 * Describes a connector: assembly and version status, schedule, run-as user, and collections of
 * configuration, field mappings, default mappings, constants and logs. The constructor creates
 * every collection and both EntityIDs, so the Add methods work on a new instance. The Set methods
 * store the caller's collection object. The custom-field mapping methods replace mappings with a
 * new list built by concatenation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;

namespace Contracts.Data {
	[Serializable]
	[DataContract]
	[Obfuscation( Exclude = true, ApplyToMembers = true)]
	public class ConnectorInfo : BaseEFEntity, IImportTarget {
		[DataMember] public Version assembly_version;
		[DataMember] public bool connection_test_supported;
		[DataMember] public ConnectorCustomFieldSettings custom_field_settings;
		[DataMember] public string in_assembly_named;
		[DataMember] public bool is_available;
		[DataMember] public bool licence_check_passed;
		[DataMember] public ConnectorManualModeSetup manual_mode_setup;
		[DataMember] public int min_client_revision;
		[DataMember] public bool up_to_date;

		/// <summary>
		/// If a Set method replaces a collection with null, the matching Add method throws, since
		/// nothing here recreates the collection.
		/// </summary>
		public ConnectorInfo() {
			configuration = new List<ConnectorConfigInfo>();
			mappings = new List<ConnectorMappingInfo>();
			custom_field_default_mappings = new List<ConnectorDefaultMapping>();
			logs = new List<ConnectorLog>();
			run_as_user_id = new EntityID();
			constants = new List<ConnectorConstantInfo>();
			parent_project_constant = new EntityID();
		}

		[DataMember] public virtual string type_name { get; set; }
		[DataMember] public virtual bool is_scheduled { get; set; }
		[DataMember] public virtual int frequency_seconds { get; set; }
		[DataMember] public virtual DateTime? last_run_timestamp { get; set; }
		[DataMember] public virtual EntityID run_as_user_id { get; set; }
		[DataMember] public virtual string friendly_name { get; set; }
		[DataMember] public virtual string download_link { get; set; }
		[DataMember] public virtual bool test_run_accepted { get; set; }
		[DataMember] public virtual bool allow_client_manual_sync { get; set; }
		[DataMember] public virtual bool skip_debug_logging { get; set; }

		[DataMember]
		public virtual ICollection<ConnectorConfigInfo> configuration { get; set; }

		[DataMember]
		public virtual ICollection<ConnectorMappingInfo> mappings { get; private set; }

		[DataMember]
		public virtual ICollection<ConnectorDefaultMapping> custom_field_default_mappings {
			get;
			private set;
		}

		[DataMember]
		public virtual ICollection<ConnectorConstantInfo> constants { get; private set; }

		[DataMember]
		public virtual EntityID parent_project_constant { get; set; }

		[DataMember] public string parent_project_path { get; set; }

		[DataMember]
		public virtual ICollection<ConnectorLog> logs { get; private set; }

		[DataMember] public bool first_run_done { get; set; }

		[DataMember] public EntityID id { get; set; }

		public long id_id {
			get { return ( id != null ) ? id.ID : 0; }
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

		/// <summary>
		/// Stores the given collection itself, so later changes the caller makes to it show up
		/// here.
		/// </summary>
		public void SetConfiguration( ICollection<ConnectorConfigInfo> config ) {
			this.configuration = config;
		}

		public void AddConfiguration( ConnectorConfigInfo setting ) {
			this.configuration.Add( setting );
		}

		public void SetMappings( ICollection<ConnectorMappingInfo> mappings ) {
			this.mappings = mappings;
		}

		/// <summary>
		/// Existing mappings come first: [A, B] plus [C] gives [A, B, C]. The result is a fresh
		/// List, so later AddMapping calls add to it rather than to the previous collection. A null
		/// argument makes Concat throw.
		/// </summary>
		public void AddCustomFieldMappings( ICollection<ConnectorMappingInfo> new_custom_field_mappings ) {
			this.mappings = this.mappings.Concat( new_custom_field_mappings ).ToList();
		}
		
		/// <summary>
		/// Same as AddCustomFieldMappings, but the new mappings go first: [A, B] plus [C] gives [C,
		/// A, B].
		/// </summary>
		public void AddCustomFieldMappingsToStart( ICollection<ConnectorMappingInfo> new_custom_field_mappings ) {

			this.mappings = new_custom_field_mappings.Concat( this.mappings ).ToList();
		}

		public void SetCustomFieldDefaultMappings(
			ICollection<ConnectorDefaultMapping> custom_field_default_mappings ) {
			this.custom_field_default_mappings = custom_field_default_mappings;
		}

		/// <summary>
		/// Adds to whatever collection mappings currently holds, including one passed to
		/// SetMappings.
		/// </summary>
		public void AddMapping( ConnectorMappingInfo mapping ) {
			this.mappings.Add( mapping );
		}

		/// <summary>
		/// Takes a List but stores that same object as the constants collection.
		/// </summary>
		public void SetConstants( List<ConnectorConstantInfo> new_constants ) {
			this.constants = new_constants;
		}
	}
}
