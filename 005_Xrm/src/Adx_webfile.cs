/*
 * Maps one adx_webfile record onto a typed class over the attribute bag of its CrmEntity base.
 * Each property reads and writes one attribute by its lower-case logical name, so a wrong string
 * there compiles but reaches a different attribute. Lookup fields come back as CrmEntityReference,
 * and relationship properties read the related-entities store by relationship schema name instead
 * of attributes. The creator, modifier, owning business unit, team and user, statecode and version
 * properties have only getters. Id and Adx_webfileId share the "adx_webfileid" name and write the
 * key through one path, and the class attributes register the logical name, the "Adx_webfileSet"
 * name and the "Id" key.
 */
namespace Xrm
{
	/// <summary>
	/// 'Adx_webfile'.<br />
	/// 
	/// </summary>
	[global::System.Data.Services.IgnorePropertiesAttribute(new[] { "Item", "Attributes", "EntityState", "FormattedValues", "RelatedEntities", "ExtensionData"} )]
	[global::System.Data.Services.Common.DataServiceKeyAttribute("Id")]
	[global::Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("adx_webfile")]
	[global::System.Runtime.Serialization.DataContractAttribute()]
	[global::Microsoft.Xrm.Client.Metadata.EntityAttribute("Adx_webfileSet")]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "5.0.9688.583")]
	public class Adx_webfile : Microsoft.Xrm.Client.CrmEntity
	{
		// The constructor hands this name to the base, which tags each new instance with its
		// record type. The EntityLogicalNameAttribute on the class repeats the same literal rather
		// than using this constant, so the two must be changed together.
		public const string EntityLogicalName = "adx_webfile";

		// Being const, this value is copied at compile time into every assembly that reads it, so
		// changing it means rebuilding those callers as well.
		public const int EntityTypeCode = 10004;

		/// <summary>
		/// Default Constructor.
		/// </summary>
		public Adx_webfile() : 
				base(EntityLogicalName)
		{
		}
				
		/// <summary>
		/// 'adx_createdbyipaddress'.<br />
		/// 
		/// </summary>
		[global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("adx_createdbyipaddress")]
		public string Adx_createdbyipaddress
		{
			get
			{
				// Reads by logical name from the attribute bag; when the attribute is absent the
				// SDK gives default(T), here null, so null covers both a missing column and an
				// empty value.
				return this.GetAttributeValue<string>("adx_createdbyipaddress");
			}
			set
			{
				// Every setter passes two names: the property name first, then the logical
				// attribute name the getter reads. Only the second has to match the getter's
				// string; the first follows the property's own casing, as "Adx_createdbyipaddress"
				// here against "Adx_ModifiedByIPAddress" below.
				this.SetAttributeValue<string>("Adx_createdbyipaddress", "adx_createdbyipaddress", value);
			}
		}
		
		/// <summary>
		/// 'adx_createdbyusername'.<br />
		/// 
		/// </summary>
		[global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("adx_createdbyusername")]
		public string Adx_createdbyusername
		{
			get
			{
				return this.GetAttributeValue<string>("adx_createdbyusername");
			}
			set
			{
				this.SetAttributeValue<string>("Adx_createdbyusername", "adx_createdbyusername", value);
			}
		}
		
		/// <summary>
		/// 'adx_displaydate'.<br />
		/// 
		/// </summary>
		[global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("adx_displaydate")]
		public System.Nullable<global::System.DateTime> Adx_DisplayDate
		{
			get
			{
				// Because the requested type is DateTime?, a missing attribute yields null rather
				// than DateTime.MinValue, so callers can tell "no display date" apart from a real
				// date.
				return this.GetAttributeValue<System.Nullable<global::System.DateTime>>("adx_displaydate");
			}
			set
			{
				this.SetAttributeValue<System.Nullable<global::System.DateTime>>("Adx_DisplayDate", "adx_displaydate", value);
			}
		}
		
		/// <summary>
		/// 'adx_displayorder'.<br />
		/// 
		/// </summary>
		[global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("adx_displayorder")]
		public System.Nullable<int> Adx_DisplayOrder
		{
			get
			{
				// An unset order comes back as null, not 0, so code that compares two files by
				// order must handle null explicitly.
				return this.GetAttributeValue<System.Nullable<int>>("adx_displayorder");
			}
			set
			{
				this.SetAttributeValue<System.Nullable<int>>("Adx_DisplayOrder", "adx_displayorder", value);
			}
		}
		
		/// <summary>
		/// 'adx_hiddenfromsitemap'.<br />
		/// 
		/// </summary>
		[global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("adx_hiddenfromsitemap")]
		public System.Nullable<bool> Adx_HiddenFromSitemap
		{
			get
			{
				// Three states: null when unset, or true or false. A test such as
				// Adx_HiddenFromSitemap == true is false for null, so an unset flag reads as not
				// hidden.
				return this.GetAttributeValue<System.Nullable<bool>>("adx_hiddenfromsitemap");
			}
			set
			{
				this.SetAttributeValue<System.Nullable<bool>>("Adx_HiddenFromSitemap", "adx_hiddenfromsitemap", value);
			}
		}
		
		/// <summary>
		/// 'adx_modifiedbyipaddress'.<br />
		/// 
		/// </summary>
		[global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("adx_modifiedbyipaddress")]
		public string Adx_ModifiedByIPAddress
		{
			get
			{
				return this.GetAttributeValue<string>("adx_modifiedbyipaddress");
			}
			set
			{
				this.SetAttributeValue<string>("Adx_ModifiedByIPAddress", "adx_modifiedbyipaddress", value);
			}
		}
		
		/// <summary>
		/// 'adx_modifiedbyusername'.<br />
		/// 
		/// </summary>
		[global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("adx_modifiedbyusername")]
		public string Adx_ModifiedByUsername
		{
			get
			{
				// Mirrors Adx_createdbyusername above, but this one and Adx_ModifiedByIPAddress
				// use mixed-case property names while the created-by pair is all lower case after
				// the prefix; the attribute strings are all lower case either way.
				return this.GetAttributeValue<string>("adx_modifiedbyusername");
			}
			set
			{
				this.SetAttributeValue<string>("Adx_ModifiedByUsername", "adx_modifiedbyusername", value);
			}
		}
		
		/// <summary>
		/// 'adx_name'.<br />
		/// 
		/// </summary>
		[global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("adx_name")]
		public string Adx_name
		{
			get
			{
				// The getter string and the setter's second argument must stay identical; changing
				// only one would make reads and writes go to two different attributes.
				return this.GetAttributeValue<string>("adx_name");
			}
			set
			{
				this.SetAttributeValue<string>("Adx_name", "adx_name", value);
			}
		}
		
		/// <summary>
		/// 'adx_parentpageid'.<br />
		/// 
		/// </summary>
		[global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("adx_parentpageid")]
		public Microsoft.Xrm.Client.CrmEntityReference adx_parentpageid
		{
			get
			{
				// The value is read as an EntityReference and then cast to CrmEntityReference, which
				// converts it. A missing attribute gives null, which casts without error.
				return ((Microsoft.Xrm.Client.CrmEntityReference)(this.GetAttributeValue<global::Microsoft.Xrm.Sdk.EntityReference>("adx_parentpageid")));
			}
			set
			{
				// The setter accepts the base EntityReference, so any reference can be stored, and
				// the getter's cast converts it back to a CrmEntityReference.
				this.SetAttributeValue<global::Microsoft.Xrm.Sdk.EntityReference>("adx_parentpageid", "adx_parentpageid", value);
			}
		}
		
		/// <summary>
		/// 'adx_partialurl'.<br />
		/// 
		/// </summary>
		[global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("adx_partialurl")]
		public string Adx_PartialUrl
		{
			get
			{
				// A plain string read with no checks on format; an absent attribute gives null,
				// not an empty string.
				return this.GetAttributeValue<string>("adx_partialurl");
			}
			set
			{
				this.SetAttributeValue<string>("Adx_PartialUrl", "adx_partialurl", value);
			}
		}
		
		/// <summary>
		/// 'adx_subjectid'.<br />
		/// Unique identifier for Subject associated with Web File.
		/// </summary>
		[global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("adx_subjectid")]
		public Microsoft.Xrm.Client.CrmEntityReference adx_subjectid
		{
			get
			{
				// Same conversion as adx_parentpageid. This is the lookup that the
				// adx_subject_webfile navigation property below names in its
				// AttributeLogicalNameAttribute.
				return ((Microsoft.Xrm.Client.CrmEntityReference)(this.GetAttributeValue<global::Microsoft.Xrm.Sdk.EntityReference>("adx_subjectid")));
			}
			set
			{
				this.SetAttributeValue<global::Microsoft.Xrm.Sdk.EntityReference>("adx_subjectid", "adx_subjectid", value);
			}
		}
		
		/// <summary>
		/// 'adx_summary'.<br />
		/// 
		/// </summary>
		[global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("adx_summary")]
		public string Adx_Summary
		{
			get
			{
				return this.GetAttributeValue<string>("adx_summary");
			}
			set
			{
				this.SetAttributeValue<string>("Adx_Summary", "adx_summary", value);
			}
		}
		
		/// <summary>
		/// 'adx_webfileId'.<br />
		/// Unique identifier for entity instances
		/// </summary>
		[global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("adx_webfileid")]
		public System.Nullable<System.Guid> Adx_webfileId
		{
			get
			{
				// This reads the attribute, which is null when absent. The Id property below reads
				// base.Id instead and is a non-nullable Guid.
				return this.GetAttributeValue<System.Nullable<System.Guid>>("adx_webfileid");
			}
			set
			{
				// Unlike every other setter in the class, this one calls
				// SetPrimaryIdAttributeValue, the base's path for the record's primary key, under
				// the same "adx_webfileid" name that the getter reads.
				this.SetPrimaryIdAttributeValue<System.Nullable<System.Guid>>("Adx_webfileId", "adx_webfileid", value);
			}
		}
        
		// Carries the same logical name as Adx_webfileId, so both properties describe the one key
		// column. The class-level DataServiceKeyAttribute names this property as the entity key.
		[global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("adx_webfileid")]
        public override System.Guid Id
        {
			get
            {
                return base.Id;
            }
            set
            {
                // Routing through Adx_webfileId sends a write to Id through the primary-key setter
                // above. The Guid widens implicitly to Guid?, so a value written here is never
                // null.
                this.Adx_webfileId = value;
            }
        }
		
		/// <summary>
		/// 'adx_websiteid'.<br />
		/// Reference to the website
		/// </summary>
		[global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("adx_websiteid")]
		public Microsoft.Xrm.Client.CrmEntityReference adx_websiteid
		{
			get
			{
				// Same conversion as adx_parentpageid; the adx_website_webfile navigation property
				// below pairs with this lookup.
				return ((Microsoft.Xrm.Client.CrmEntityReference)(this.GetAttributeValue<global::Microsoft.Xrm.Sdk.EntityReference>("adx_websiteid")));
			}
			set
			{
				this.SetAttributeValue<global::Microsoft.Xrm.Sdk.EntityReference>("adx_websiteid", "adx_websiteid", value);
			}
		}
		
		/// <summary>
		/// 'CreatedBy'.<br />
		/// Shows who created the record.
		/// </summary>
		[global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("createdby")]
		public Microsoft.Xrm.Client.CrmEntityReference CreatedBy
		{
			get
			{
				// There is no setter here or on the other audit references below
				// (CreatedOnBehalfBy, ModifiedBy, ModifiedOnBehalfBy), so through this class they
				// can only be read from what the retrieved record carried.
				return ((Microsoft.Xrm.Client.CrmEntityReference)(this.GetAttributeValue<global::Microsoft.Xrm.Sdk.EntityReference>("createdby")));
			}
		}
		
		/// <summary>
		/// 'CreatedOn'.<br />
		/// Shows the date and time when the record was created. The date and time are displayed in the time zone selected in Microsoft Dynamics CRM options.
		/// </summary>
		[global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("createdon")]
		public System.Nullable<System.DateTime> CreatedOn
		{
			get
			{
				// Read-only and null when the column was not retrieved, because GetAttributeValue
				// falls back to default of DateTime?.
				return this.GetAttributeValue<System.Nullable<System.DateTime>>("createdon");
			}
		}
		
		/// <summary>
		/// 'CreatedOnBehalfBy'.<br />
		/// </summary>
		[global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("createdonbehalfby")]
		public Microsoft.Xrm.Client.CrmEntityReference CreatedOnBehalfBy
		{
			get
			{
				return ((Microsoft.Xrm.Client.CrmEntityReference)(this.GetAttributeValue<global::Microsoft.Xrm.Sdk.EntityReference>("createdonbehalfby")));
			}
		}
		
		/// <summary>
		/// 'ImportSequenceNumber'.<br />
		/// Sequence number of the import that created this record.
		/// </summary>
		[global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("importsequencenumber")]
		public System.Nullable<int> ImportSequenceNumber
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<int>>("importsequencenumber");
			}
			set
			{
				// Unlike the audit fields around it, this number has a setter, so callers can
				// write it on a record they build.
				this.SetAttributeValue<System.Nullable<int>>("ImportSequenceNumber", "importsequencenumber", value);
			}
		}
		
		/// <summary>
		/// 'ModifiedBy'.<br />
		/// Shows who last modified the record.
		/// </summary>
		[global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("modifiedby")]
		public Microsoft.Xrm.Client.CrmEntityReference ModifiedBy
		{
			get
			{
				return ((Microsoft.Xrm.Client.CrmEntityReference)(this.GetAttributeValue<global::Microsoft.Xrm.Sdk.EntityReference>("modifiedby")));
			}
		}
		
		/// <summary>
		/// 'ModifiedOn'.<br />
		/// Shows the date and time when the record was last modified. The date and time are displayed in the time zone selected in Microsoft Dynamics CRM options.
		/// </summary>
		[global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("modifiedon")]
		public System.Nullable<System.DateTime> ModifiedOn
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<System.DateTime>>("modifiedon");
			}
		}
		
		/// <summary>
		/// 'ModifiedOnBehalfBy'.<br />
		/// </summary>
		[global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("modifiedonbehalfby")]
		public Microsoft.Xrm.Client.CrmEntityReference ModifiedOnBehalfBy
		{
			get
			{
				return ((Microsoft.Xrm.Client.CrmEntityReference)(this.GetAttributeValue<global::Microsoft.Xrm.Sdk.EntityReference>("modifiedonbehalfby")));
			}
		}
		
		/// <summary>
		/// 'OverriddenCreatedOn'.<br />
		/// Date and time that the record was migrated.
		/// </summary>
		[global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("overriddencreatedon")]
		public System.Nullable<System.DateTime> OverriddenCreatedOn
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<System.DateTime>>("overriddencreatedon");
			}
			set
			{
				// This is the only one of the two creation-date properties with a setter;
				// CreatedOn above has a getter only.
				this.SetAttributeValue<System.Nullable<System.DateTime>>("OverriddenCreatedOn", "overriddencreatedon", value);
			}
		}
		
		/// <summary>
		/// 'OwnerId'.<br />
		/// Owner Id
		/// </summary>
		[global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("ownerid")]
		public Microsoft.Xrm.Client.CrmEntityReference OwnerId
		{
			get
			{
				return ((Microsoft.Xrm.Client.CrmEntityReference)(this.GetAttributeValue<global::Microsoft.Xrm.Sdk.EntityReference>("ownerid")));
			}
			set
			{
				// Ownership is written only through this reference. OwningBusinessUnit, OwningTeam
				// and OwningUser below have getters only.
				this.SetAttributeValue<global::Microsoft.Xrm.Sdk.EntityReference>("OwnerId", "ownerid", value);
			}
		}
		
		/// <summary>
		/// 'OwningBusinessUnit'.<br />
		/// Unique identifier for the business unit that owns the record
		/// </summary>
		[global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("owningbusinessunit")]
		public Microsoft.Xrm.Client.CrmEntityReference OwningBusinessUnit
		{
			get
			{
				return ((Microsoft.Xrm.Client.CrmEntityReference)(this.GetAttributeValue<global::Microsoft.Xrm.Sdk.EntityReference>("owningbusinessunit")));
			}
		}
		
		/// <summary>
		/// 'OwningTeam'.<br />
		/// Unique identifier for the team that owns the record.
		/// </summary>
		[global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("owningteam")]
		public Microsoft.Xrm.Client.CrmEntityReference OwningTeam
		{
			get
			{
				return ((Microsoft.Xrm.Client.CrmEntityReference)(this.GetAttributeValue<global::Microsoft.Xrm.Sdk.EntityReference>("owningteam")));
			}
		}
		
		/// <summary>
		/// 'OwningUser'.<br />
		/// Unique identifier for the user that owns the record.
		/// </summary>
		[global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("owninguser")]
		public Microsoft.Xrm.Client.CrmEntityReference OwningUser
		{
			get
			{
				return ((Microsoft.Xrm.Client.CrmEntityReference)(this.GetAttributeValue<global::Microsoft.Xrm.Sdk.EntityReference>("owninguser")));
			}
		}
		
		/// <summary>
		/// 'statecode'.<br />
		/// Status of the Web File
		/// </summary>
		[global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("statecode")]
		public System.Nullable<int> statecode
		{
			get
			{
				// Getter only, so the state cannot be changed through this property. The value is
				// read as int?, and an absent attribute gives null.
				return this.GetAttributeValue<System.Nullable<int>>("statecode");
			}
		}
		
		/// <summary>
		/// 'statuscode'.<br />
		/// Reason for the status of the Web File
		/// </summary>
		[global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("statuscode")]
		public System.Nullable<int> statuscode
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<int>>("statuscode");
			}
			set
			{
				this.SetAttributeValue<global::Microsoft.Xrm.Sdk.OptionSetValue>("statuscode", "statuscode", value);
			}
		}
		
		/// <summary>
		/// 'TimeZoneRuleVersionNumber'.<br />
		/// For internal use only.
		/// </summary>
		[global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("timezoneruleversionnumber")]
		public System.Nullable<int> TimeZoneRuleVersionNumber
		{
			get
			{
				// Read and written as int?. Passing null through the setter stores null under the
				// attribute name rather than removing the attribute.
				return this.GetAttributeValue<System.Nullable<int>>("timezoneruleversionnumber");
			}
			set
			{
				this.SetAttributeValue<System.Nullable<int>>("TimeZoneRuleVersionNumber", "timezoneruleversionnumber", value);
			}
		}
		
		/// <summary>
		/// 'UTCConversionTimeZoneCode'.<br />
		/// Time zone code that was in use when the record was created.
		/// </summary>
		[global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("utcconversiontimezonecode")]
		public System.Nullable<int> UTCConversionTimeZoneCode
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<int>>("utcconversiontimezonecode");
			}
			set
			{
				this.SetAttributeValue<System.Nullable<int>>("UTCConversionTimeZoneCode", "utcconversiontimezonecode", value);
			}
		}
		
		/// <summary>
		/// 'VersionNumber'.<br />
		/// Version Number
		/// </summary>
		[global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("versionnumber")]
		public System.Nullable<long> VersionNumber
		{
			get
			{
				// Read-only and typed as long?, the only 64-bit property in the class.
				return this.GetAttributeValue<System.Nullable<long>>("versionnumber");
			}
		}
		
		/// <summary>
		/// 1:N, 'adx_webfile_Annotations'
		/// </summary>
		[global::Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("adx_webfile_Annotations")]
		public System.Collections.Generic.IEnumerable<Xrm.Annotation> adx_webfile_Annotations
		{
			get
			{
				// Reads the related-entities collection keyed by schema name, not an attribute.
				// The null argument is the entity role, which only matters for self-referencing
				// relationships, and every relationship here joins adx_webfile to a different
				// type.
				return this.GetRelatedEntities<Xrm.Annotation>("adx_webfile_Annotations", null);
			}
			set
			{
				// The arguments are property name, schema name, role and the sequence. The first
				// two are equal because each collection property is named after its relationship.
				this.SetRelatedEntities<Xrm.Annotation>("adx_webfile_Annotations", "adx_webfile_Annotations", null, value);
			}
		}
		
		/// <summary>
		/// 1:N, 'adx_webfile_AsyncOperations'
		/// </summary>
		[global::Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("adx_webfile_AsyncOperations")]
		public System.Collections.Generic.IEnumerable<Xrm.AsyncOperation> adx_webfile_AsyncOperations
		{
			get
			{
				return this.GetRelatedEntities<Xrm.AsyncOperation>("adx_webfile_AsyncOperations", null);
			}
			set
			{
				this.SetRelatedEntities<Xrm.AsyncOperation>("adx_webfile_AsyncOperations", "adx_webfile_AsyncOperations", null, value);
			}
		}
		
		/// <summary>
		/// 1:N, 'adx_webfile_BulkDeleteFailures'
		/// </summary>
		[global::Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("adx_webfile_BulkDeleteFailures")]
		public System.Collections.Generic.IEnumerable<Xrm.BulkDeleteFailure> adx_webfile_BulkDeleteFailures
		{
			get
			{
				// Follows the same pattern as adx_webfile_Annotations, with BulkDeleteFailure as
				// the element type and its own schema name as the key.
				return this.GetRelatedEntities<Xrm.BulkDeleteFailure>("adx_webfile_BulkDeleteFailures", null);
			}
			set
			{
				this.SetRelatedEntities<Xrm.BulkDeleteFailure>("adx_webfile_BulkDeleteFailures", "adx_webfile_BulkDeleteFailures", null, value);
			}
		}
		
		/// <summary>
		/// 1:N, 'adx_webfile_PrincipalObjectAttributeAccesses'
		/// </summary>
		[global::Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("adx_webfile_PrincipalObjectAttributeAccesses")]
		public System.Collections.Generic.IEnumerable<Xrm.PrincipalObjectAttributeAccess> adx_webfile_PrincipalObjectAttributeAccesses
		{
			get
			{
				return this.GetRelatedEntities<Xrm.PrincipalObjectAttributeAccess>("adx_webfile_PrincipalObjectAttributeAccesses", null);
			}
			set
			{
				// The schema name appears twice, once as the property name and once as the key, so
				// renaming the property means updating both strings together.
				this.SetRelatedEntities<Xrm.PrincipalObjectAttributeAccess>("adx_webfile_PrincipalObjectAttributeAccesses", "adx_webfile_PrincipalObjectAttributeAccesses", null, value);
			}
		}
		
		/// <summary>
		/// 1:N, 'adx_webfile_ProcessSession'
		/// </summary>
		[global::Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("adx_webfile_ProcessSession")]
		public System.Collections.Generic.IEnumerable<Xrm.ProcessSession> adx_webfile_ProcessSession
		{
			get
			{
				return this.GetRelatedEntities<Xrm.ProcessSession>("adx_webfile_ProcessSession", null);
			}
			set
			{
				this.SetRelatedEntities<Xrm.ProcessSession>("adx_webfile_ProcessSession", "adx_webfile_ProcessSession", null, value);
			}
		}
		
		/// <summary>
		/// 1:N, 'adx_webfile_UserEntityInstanceDatas'
		/// </summary>
		[global::Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("adx_webfile_UserEntityInstanceDatas")]
		public System.Collections.Generic.IEnumerable<Xrm.UserEntityInstanceData> adx_webfile_UserEntityInstanceDatas
		{
			get
			{
				return this.GetRelatedEntities<Xrm.UserEntityInstanceData>("adx_webfile_UserEntityInstanceDatas", null);
			}
			set
			{
				this.SetRelatedEntities<Xrm.UserEntityInstanceData>("adx_webfile_UserEntityInstanceDatas", "adx_webfile_UserEntityInstanceDatas", null, value);
			}
		}
		
		/// <summary>
		/// N:1, 'adx_subject_webfile'
		/// </summary>
		[global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("adx_subjectid")]
		[global::Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("adx_subject_webfile")]
		public Xrm.Subject adx_subject_webfile
		{
			get
			{
				// This navigation reads the related-entities store and does not read
				// adx_subjectid. One of the two can therefore be filled while the other is null,
				// depending on what was loaded.
				return this.GetRelatedEntity<Xrm.Subject>("adx_subject_webfile", null);
			}
			set
			{
				// This setter writes only the related entity, and nothing in it updates
				// adx_subjectid. The lookup property above and this one are set separately.
				this.SetRelatedEntity<Xrm.Subject>("adx_subject_webfile", "adx_subject_webfile", null, value);
			}
		}
		
		/// <summary>
		/// N:1, 'adx_webpage_webfile'
		/// </summary>
		[global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("adx_parentpageid")]
		[global::Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("adx_webpage_webfile")]
		public Xrm.Adx_webpage adx_webpage_webfile
		{
			get
			{
				// Its element type is Adx_webpage, and its AttributeLogicalNameAttribute links it
				// to the adx_parentpageid lookup, so the page returned here is the one that lookup
				// names.
				return this.GetRelatedEntity<Xrm.Adx_webpage>("adx_webpage_webfile", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.Adx_webpage>("adx_webpage_webfile", "adx_webpage_webfile", null, value);
			}
		}
		
		/// <summary>
		/// N:1, 'adx_website_webfile'
		/// </summary>
		[global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("adx_websiteid")]
		[global::Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("adx_website_webfile")]
		public Xrm.Adx_website adx_website_webfile
		{
			get
			{
				// This getter reads the related-entities store under "adx_website_webfile" and not
				// the adx_websiteid attribute.
				return this.GetRelatedEntity<Xrm.Adx_website>("adx_website_webfile", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.Adx_website>("adx_website_webfile", "adx_website_webfile", null, value);
			}
		}
		
		/// <summary>
		/// N:1, 'business_unit_adx_webfile'
		/// </summary>
		[global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("owningbusinessunit")]
		[global::Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("business_unit_adx_webfile")]
		public Xrm.BusinessUnit business_unit_adx_webfile
		{
			get
			{
				// Getter only, matching the read-only OwningBusinessUnit lookup it is tied to.
				return this.GetRelatedEntity<Xrm.BusinessUnit>("business_unit_adx_webfile", null);
			}
		}
		
		/// <summary>
		/// N:1, 'lk_adx_webfile_createdby'
		/// </summary>
		[global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("createdby")]
		[global::Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("lk_adx_webfile_createdby")]
		public Xrm.SystemUser lk_adx_webfile_createdby
		{
			get
			{
				// Four navigations resolve to SystemUser through different lookups: createdby,
				// createdonbehalfby, modifiedby and modifiedonbehalfby. Only the schema name
				// string chooses which one is read, so swapping two strings would return the wrong
				// user with no error.
				return this.GetRelatedEntity<Xrm.SystemUser>("lk_adx_webfile_createdby", null);
			}
		}
		
		/// <summary>
		/// N:1, 'lk_adx_webfile_createdonbehalfby'
		/// </summary>
		[global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("createdonbehalfby")]
		[global::Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("lk_adx_webfile_createdonbehalfby")]
		public Xrm.SystemUser lk_adx_webfile_createdonbehalfby
		{
			get
			{
				return this.GetRelatedEntity<Xrm.SystemUser>("lk_adx_webfile_createdonbehalfby", null);
			}
		}
		
		/// <summary>
		/// N:1, 'lk_adx_webfile_modifiedby'
		/// </summary>
		[global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("modifiedby")]
		[global::Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("lk_adx_webfile_modifiedby")]
		public Xrm.SystemUser lk_adx_webfile_modifiedby
		{
			get
			{
				return this.GetRelatedEntity<Xrm.SystemUser>("lk_adx_webfile_modifiedby", null);
			}
		}
		
		/// <summary>
		/// N:1, 'lk_adx_webfile_modifiedonbehalfby'
		/// </summary>
		[global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("modifiedonbehalfby")]
		[global::Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("lk_adx_webfile_modifiedonbehalfby")]
		public Xrm.SystemUser lk_adx_webfile_modifiedonbehalfby
		{
			get
			{
				return this.GetRelatedEntity<Xrm.SystemUser>("lk_adx_webfile_modifiedonbehalfby", null);
			}
		}
		
		/// <summary>
		/// N:1, 'team_adx_webfile'
		/// </summary>
		[global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("owningteam")]
		[global::Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("team_adx_webfile")]
		public Xrm.Team team_adx_webfile
		{
			get
			{
				// Getter only; it pairs with the owningteam lookup, the team side of ownership.
				return this.GetRelatedEntity<Xrm.Team>("team_adx_webfile", null);
			}
		}
		
		/// <summary>
		/// N:1, 'user_adx_webfile'
		/// </summary>
		[global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("owninguser")]
		[global::Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("user_adx_webfile")]
		public Xrm.SystemUser user_adx_webfile
		{
			get
			{
				// Getter only; it pairs with the owninguser lookup and is a fifth SystemUser
				// navigation alongside the four audit ones above.
				return this.GetRelatedEntity<Xrm.SystemUser>("user_adx_webfile", null);
			}
		}
	}
}
