/*
 * Wraps a record with logical name "queueitem" as a typed class whose data lives entirely in the
 * attribute and related-entity collections inherited from CrmEntity; the class declares no
 * instance fields of its own. Each scalar property reads through GetAttributeValue keyed by a
 * lowercase logical name, and where it has a setter it writes through SetAttributeValue, passing
 * the property name first and the attribute key second. Lookup properties are stored as
 * EntityReference and cast to CrmEntityReference on the way out. Relationship properties go
 * through GetRelatedEntities or GetRelatedEntity keyed by relationship schema name, so they read a
 * different store than the lookup properties that share their attribute names.
 */
namespace Xrm
{
	#region Entities

	#region QueueItem

	/// <summary>
	/// The ignore list keeps these base-class members out of data-service serialization, and the
	/// key attribute makes Id the key that service uses. The two logical-name attributes bind the
	/// class to the "queueitem" entity and the "QueueItemSet" set name, which must match the string
	/// passed to the base constructor.
	/// </summary>
	[global::System.Runtime.Serialization.DataContractAttribute()]
	[global::System.Data.Services.IgnorePropertiesAttribute(new string[] {
			"Item",
			"Attributes",
			"EntityState",
			"FormattedValues",
			"RelatedEntities",
			"ExtensionData"})]
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "5.0.9688.583")]
	[global::System.Data.Services.Common.DataServiceKeyAttribute("Id")]
	[global::Microsoft.Xrm.Client.Metadata.EntityAttribute("QueueItemSet")]
	[global::Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("queueitem")]
	public class QueueItem : Microsoft.Xrm.Client.CrmEntity
	{
		// Passed to the base constructor, so every instance is tagged with this logical name. As a
		// const it is compiled into each caller that reads it, so changing it requires rebuilding
		// those callers.
		public const string EntityLogicalName = "queueitem";
		public const int EntityTypeCode = 2029;
		#region Constructors

		// This is the only constructor, so every new QueueItem carries the "queueitem" logical
		// name. Its attributes start empty, so each getter returns null, or default for
		// non-nullable types, until a value is set or loaded.
		public QueueItem() : 
				base(EntityLogicalName)
		{
		}

		#endregion

		#region Attributes

		// There is no setter, so code using this class cannot assign this lookup through the
		// property. The same "createdby" attribute also tags lk_queueitembase_createdby below,
		// which returns the related SystemUser entity instead of a reference.
		[global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("createdby")]
		public Microsoft.Xrm.Client.CrmEntityReference CreatedBy
		{
			get
			{
				// The stored value is fetched as a plain EntityReference and then explicitly cast,
				// which converts it to a CrmEntityReference. A missing attribute yields null.
				return ((Microsoft.Xrm.Client.CrmEntityReference)(this.GetAttributeValue<Microsoft.Xrm.Sdk.EntityReference>("createdby")));
			}
		}
		
		// The nullable type argument makes an absent attribute come back as null rather than
		// DateTime.MinValue, so callers can tell "not loaded" apart from a real value.
		[global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("createdon")]
		public System.Nullable<System.DateTime> CreatedOn
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<System.DateTime>>("createdon");
			}
		}
		
		// Read-only reference. The "createdonbehalfby" attribute is also tagged on
		// lk_queueitem_createdonbehalfby, which reads the related-entity store by schema name
		// rather than this attribute.
		[global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("createdonbehalfby")]
		public Microsoft.Xrm.Client.CrmEntityReference CreatedOnBehalfBy
		{
			get
			{
				return ((Microsoft.Xrm.Client.CrmEntityReference)(this.GetAttributeValue<Microsoft.Xrm.Sdk.EntityReference>("createdonbehalfby")));
			}
		}
		
		// Read-only timestamp. It is null when the record was not retrieved with this column.
		[global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("enteredon")]
		public System.Nullable<System.DateTime> EnteredOn
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<System.DateTime>>("enteredon");
			}
		}
		
		// Read-only decimal that is null when absent. The writable TransactionCurrencyId lookup
		// sits beside it, and no code in this class keeps the two in step.
		[global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("exchangerate")]
		public System.Nullable<decimal> ExchangeRate
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<decimal>>("exchangerate");
			}
		}
		
		// The setter follows the pattern every writable scalar here uses: the property name and
		// then the attribute key. Renaming the property without updating that first string would
		// leave the two out of line.
		[global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("importsequencenumber")]
		public System.Nullable<int> ImportSequenceNumber
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<int>>("importsequencenumber");
			}
			set
			{
				this.SetAttributeValue<System.Nullable<int>>("ImportSequenceNumber", "importsequencenumber", value);
			}
		}
		
		// Read-only, like CreatedBy. Its attribute is shared with lk_queueitembase_modifiedby
		// further down.
		[global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("modifiedby")]
		public Microsoft.Xrm.Client.CrmEntityReference ModifiedBy
		{
			get
			{
				return ((Microsoft.Xrm.Client.CrmEntityReference)(this.GetAttributeValue<Microsoft.Xrm.Sdk.EntityReference>("modifiedby")));
			}
		}
		
		// Read-only timestamp that is null when absent.
		[global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("modifiedon")]
		public System.Nullable<System.DateTime> ModifiedOn
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<System.DateTime>>("modifiedon");
			}
		}
		
		[global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("modifiedonbehalfby")]
		public Microsoft.Xrm.Client.CrmEntityReference ModifiedOnBehalfBy
		{
			get
			{
				return ((Microsoft.Xrm.Client.CrmEntityReference)(this.GetAttributeValue<Microsoft.Xrm.Sdk.EntityReference>("modifiedonbehalfby")));
			}
		}

		// Writable lookup to the record this queue item points at. The same "objectid" attribute
		// tags many single-entity relationship properties below, from ActivityPointer_QueueItem
		// through Task_QueueItem, and each of them is typed for a different target entity.
		[global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("objectid")]
		public Microsoft.Xrm.Client.CrmEntityReference ObjectId
		{
			get
			{
				return ((Microsoft.Xrm.Client.CrmEntityReference)(this.GetAttributeValue<Microsoft.Xrm.Sdk.EntityReference>("objectid")));
			}
			set
			{
				// The value is stored under the EntityReference type argument. The getter casts it
				// back to CrmEntityReference, so a round trip through this property keeps the
				// reference type callers see.
				this.SetAttributeValue<Microsoft.Xrm.Sdk.EntityReference>("ObjectId", "objectid", value);
			}
		}
		
		// Read-only. Nothing in this class derives it from ObjectId.
		[global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("objecttypecode")]
		public System.Nullable<int> ObjectTypeCode
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<int>>("objecttypecode");
			}
		}
		
		// Read-only lookup. Its attribute also tags organization_queueitems, which has no setter
		// either.
		[global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("organizationid")]
		public Microsoft.Xrm.Client.CrmEntityReference OrganizationId
		{
			get
			{
				return ((Microsoft.Xrm.Client.CrmEntityReference)(this.GetAttributeValue<Microsoft.Xrm.Sdk.EntityReference>("organizationid")));
			}
		}
		
		// Unlike CreatedOn, this timestamp has a setter, so it is the creation-time value that
		// callers can supply.
		[global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("overriddencreatedon")]
		public System.Nullable<System.DateTime> OverriddenCreatedOn
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<System.DateTime>>("overriddencreatedon");
			}
			set
			{
				this.SetAttributeValue<System.Nullable<System.DateTime>>("OverriddenCreatedOn", "overriddencreatedon", value);
			}
		}
		
		// OwnerId, OwningBusinessUnit and OwningUser are all getter-only lookups, so ownership
		// cannot be changed through these properties.
		[global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("ownerid")]
		public Microsoft.Xrm.Client.CrmEntityReference OwnerId
		{
			get
			{
				return ((Microsoft.Xrm.Client.CrmEntityReference)(this.GetAttributeValue<Microsoft.Xrm.Sdk.EntityReference>("ownerid")));
			}
		}
		
		[global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("owningbusinessunit")]
		public Microsoft.Xrm.Client.CrmEntityReference OwningBusinessUnit
		{
			get
			{
				return ((Microsoft.Xrm.Client.CrmEntityReference)(this.GetAttributeValue<Microsoft.Xrm.Sdk.EntityReference>("owningbusinessunit")));
			}
		}
		
		[global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("owninguser")]
		public Microsoft.Xrm.Client.CrmEntityReference OwningUser
		{
			get
			{
				return ((Microsoft.Xrm.Client.CrmEntityReference)(this.GetAttributeValue<Microsoft.Xrm.Sdk.EntityReference>("owninguser")));
			}
		}

		// Because this is marked Obsolete, any use compiles with a warning. The get and set still
		// read and write the "priority" attribute in the usual way.
		[global::System.Obsolete]
		[global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("priority")]
		public System.Nullable<int> Priority
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<int>>("priority");
			}
			set
			{
				this.SetAttributeValue<System.Nullable<int>>("Priority", "priority", value);
			}
		}

		[global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("queueid")]
		public Microsoft.Xrm.Client.CrmEntityReference QueueId
		{
			get
			{
				return ((Microsoft.Xrm.Client.CrmEntityReference)(this.GetAttributeValue<Microsoft.Xrm.Sdk.EntityReference>("queueid")));
			}
			set
			{
				this.SetAttributeValue<Microsoft.Xrm.Sdk.EntityReference>("QueueId", "queueid", value);
			}
		}

		// This is the only setter that calls SetPrimaryIdAttributeValue instead of
		// SetAttributeValue, because "queueitemid" is the primary key attribute.
		[global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("queueitemid")]
		public System.Nullable<System.Guid> QueueItemId
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<System.Guid>>("queueitemid");
			}
			set
			{
				this.SetPrimaryIdAttributeValue<System.Nullable<System.Guid>>("QueueItemId", "queueitemid", value);
			}
		}
		
		// Both Id and QueueItemId carry the "queueitemid" logical name. Reading Id defers to the
		// base property, while writing is routed through QueueItemId, so either assignment ends in
		// the same SetPrimaryIdAttributeValue call. The Guid converts implicitly to Guid? on the
		// way in.
		[global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("queueitemid")]
		public override System.Guid Id
		{
			get
			{
				return base.Id;
			}
			set
			{
				this.QueueItemId = value;
			}
		}

		// Obsolete, so it warns at compile time, but it still reads and writes "sender" as a plain
		// string that is null when absent.
		[global::System.Obsolete]
		[global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("sender")]
		public string Sender
		{
			get
			{
				return this.GetAttributeValue<string>("sender");
			}
			set
			{
				this.SetAttributeValue<string>("Sender", "sender", value);
			}
		}

		// Obsolete, and distinct from the read-only StateCode below. The two use different keys,
		// "state" and "statecode", and nothing here copies one into the other.
		[global::System.Obsolete]
		[global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("state")]
		public System.Nullable<int> State
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<int>>("state");
			}
			set
			{
				this.SetAttributeValue<System.Nullable<int>>("State", "state", value);
			}
		}
		
		// Read-only. The only settable state-like integer in this class is the obsolete State
		// above.
		[global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("statecode")]
		public System.Nullable<int> StateCode
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<int>>("statecode");
			}
		}

		// Obsolete. It writes the "status" key, which is separate from "statuscode".
		[global::System.Obsolete]
		[global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("status")]
		public System.Nullable<int> Status
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<int>>("status");
			}
			set
			{
				this.SetAttributeValue<System.Nullable<int>>("Status", "status", value);
			}
		}

		[global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("statuscode")]
		public System.Nullable<int> StatusCode
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<int>>("statuscode");
			}
			set
			{
				this.SetAttributeValue<Microsoft.Xrm.Sdk.OptionSetValue>("StatusCode", "statuscode", value);
			}
		}
		
		// Writable nullable int. Clearing it to null goes through the same SetAttributeValue call
		// as any other value.
		[global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("timezoneruleversionnumber")]
		public System.Nullable<int> TimeZoneRuleVersionNumber
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<int>>("timezoneruleversionnumber");
			}
			set
			{
				this.SetAttributeValue<System.Nullable<int>>("TimeZoneRuleVersionNumber", "timezoneruleversionnumber", value);
			}
		}

		// Read-only string. It returns null when the attribute is absent and never returns an
		// empty default.
		[global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("title")]
		public string Title
		{
			get
			{
				return this.GetAttributeValue<string>("title");
			}
		}

		// Obsolete string property that uses the same get and set pattern as Sender.
		[global::System.Obsolete]
		[global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("torecipients")]
		public string ToRecipients
		{
			get
			{
				return this.GetAttributeValue<string>("torecipients");
			}
			set
			{
				this.SetAttributeValue<string>("ToRecipients", "torecipients", value);
			}
		}
		
		// Writable lookup. The "transactioncurrencyid" attribute also tags
		// TransactionCurrency_QueueItem, which reads the related-entity store rather than this
		// attribute.
		[global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("transactioncurrencyid")]
		public Microsoft.Xrm.Client.CrmEntityReference TransactionCurrencyId
		{
			get
			{
				return ((Microsoft.Xrm.Client.CrmEntityReference)(this.GetAttributeValue<Microsoft.Xrm.Sdk.EntityReference>("transactioncurrencyid")));
			}
			set
			{
				this.SetAttributeValue<Microsoft.Xrm.Sdk.EntityReference>("TransactionCurrencyId", "transactioncurrencyid", value);
			}
		}
		
		// Writable nullable int with the property name passed in its original casing,
		// "UTCConversionTimeZoneCode", as the first argument.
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
		
		// Read-only. It is a long rather than an int, so callers comparing it must not narrow it.
		[global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("versionnumber")]
		public System.Nullable<long> VersionNumber
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<long>>("versionnumber");
			}
		}

		// Writable lookup. Two relationship properties share "workerid": lk_queueitembase_workerid
		// typed as SystemUser and team_queueitembase_workerid typed as Team.
		[global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("workerid")]
		public Microsoft.Xrm.Client.CrmEntityReference WorkerId
		{
			get
			{
				return ((Microsoft.Xrm.Client.CrmEntityReference)(this.GetAttributeValue<Microsoft.Xrm.Sdk.EntityReference>("workerid")));
			}
			set
			{
				this.SetAttributeValue<Microsoft.Xrm.Sdk.EntityReference>("WorkerId", "workerid", value);
			}
		}
		
		// Read-only timestamp paired by name with WorkerId. No code here updates it when WorkerId
		// is set.
		[global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("workeridmodifiedon")]
		public System.Nullable<System.DateTime> WorkerIdModifiedOn
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<System.DateTime>>("workeridmodifiedon");
			}
		}
		#endregion

		#region Relationships

		// One-to-many navigation. The getter passes a null entity role, and the setter passes the
		// property name and then the relationship schema name, which are the same string here.
		// These collections live in the related-entity store, not in attributes.
		[global::Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("QueueItem_AsyncOperations")]
		public System.Collections.Generic.IEnumerable<Xrm.AsyncOperation> QueueItem_AsyncOperations
		{
			get
			{
				return this.GetRelatedEntities<Xrm.AsyncOperation>("QueueItem_AsyncOperations", null);
			}
			set
			{
				this.SetRelatedEntities<Xrm.AsyncOperation>("QueueItem_AsyncOperations", "QueueItem_AsyncOperations", null, value);
			}
		}
		
		// Same pattern as QueueItem_AsyncOperations, keyed by "QueueItem_BulkDeleteFailures".
		[global::Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("QueueItem_BulkDeleteFailures")]
		public System.Collections.Generic.IEnumerable<Xrm.BulkDeleteFailure> QueueItem_BulkDeleteFailures
		{
			get
			{
				return this.GetRelatedEntities<Xrm.BulkDeleteFailure>("QueueItem_BulkDeleteFailures", null);
			}
			set
			{
				this.SetRelatedEntities<Xrm.BulkDeleteFailure>("QueueItem_BulkDeleteFailures", "QueueItem_BulkDeleteFailures", null, value);
			}
		}
		
		// The property keeps the schema name's lowercase spelling, and that exact string is the
		// key used for both get and set.
		[global::Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("queueitem_principalobjectattributeaccess")]
		public System.Collections.Generic.IEnumerable<Xrm.PrincipalObjectAttributeAccess> queueitem_principalobjectattributeaccess
		{
			get
			{
				return this.GetRelatedEntities<Xrm.PrincipalObjectAttributeAccess>("queueitem_principalobjectattributeaccess", null);
			}
			set
			{
				this.SetRelatedEntities<Xrm.PrincipalObjectAttributeAccess>("queueitem_principalobjectattributeaccess", "queueitem_principalobjectattributeaccess", null, value);
			}
		}
		
		// One-to-many navigation keyed by "QueueItem_ProcessSessions", using a null role like the
		// other collections.
		[global::Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("QueueItem_ProcessSessions")]
		public System.Collections.Generic.IEnumerable<Xrm.ProcessSession> QueueItem_ProcessSessions
		{
			get
			{
				return this.GetRelatedEntities<Xrm.ProcessSession>("QueueItem_ProcessSessions", null);
			}
			set
			{
				this.SetRelatedEntities<Xrm.ProcessSession>("QueueItem_ProcessSessions", "QueueItem_ProcessSessions", null, value);
			}
		}
		
		// One-to-many navigation whose schema name puts the other entity first. The key is still
		// passed unchanged as both arguments.
		[global::Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("userentityinstancedata_queueitem")]
		public System.Collections.Generic.IEnumerable<Xrm.UserEntityInstanceData> userentityinstancedata_queueitem
		{
			get
			{
				return this.GetRelatedEntities<Xrm.UserEntityInstanceData>("userentityinstancedata_queueitem", null);
			}
			set
			{
				this.SetRelatedEntities<Xrm.UserEntityInstanceData>("userentityinstancedata_queueitem", "userentityinstancedata_queueitem", null, value);
			}
		}

		// Single related record reached through "objectid". This property and the other
		// "objectid"-tagged relationship properties below differ only in their target type and
		// schema name, and all of them use a null role.
		[global::Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("ActivityPointer_QueueItem")]
		[global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("objectid")]
		public Xrm.ActivityPointer ActivityPointer_QueueItem
		{
			get
			{
				return this.GetRelatedEntity<Xrm.ActivityPointer>("ActivityPointer_QueueItem", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.ActivityPointer>("ActivityPointer_QueueItem", "ActivityPointer_QueueItem", null, value);
			}
		}
		
		// Appointment variant of the "objectid" relationship, keyed by "Appointment_QueueItem".
		[global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("objectid")]
		[global::Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("Appointment_QueueItem")]
		public Xrm.Appointment Appointment_QueueItem
		{
			get
			{
				return this.GetRelatedEntity<Xrm.Appointment>("Appointment_QueueItem", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.Appointment>("Appointment_QueueItem", "Appointment_QueueItem", null, value);
			}
		}
		
		[global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("objectid")]
		[global::Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("BulkOperation_QueueItem")]
		public Xrm.BulkOperation BulkOperation_QueueItem
		{
			get
			{
				return this.GetRelatedEntity<Xrm.BulkOperation>("BulkOperation_QueueItem", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.BulkOperation>("BulkOperation_QueueItem", "BulkOperation_QueueItem", null, value);
			}
		}
		
		[global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("objectid")]
		[global::Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("CampaignActivity_QueueItem")]
		public Xrm.CampaignActivity CampaignActivity_QueueItem
		{
			get
			{
				return this.GetRelatedEntity<Xrm.CampaignActivity>("CampaignActivity_QueueItem", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.CampaignActivity>("CampaignActivity_QueueItem", "CampaignActivity_QueueItem", null, value);
			}
		}
		
		[global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("objectid")]
		[global::Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("CampaignResponse_QueueItem")]
		public Xrm.CampaignResponse CampaignResponse_QueueItem
		{
			get
			{
				return this.GetRelatedEntity<Xrm.CampaignResponse>("CampaignResponse_QueueItem", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.CampaignResponse>("CampaignResponse_QueueItem", "CampaignResponse_QueueItem", null, value);
			}
		}
		
		// Email variant of the "objectid" relationship. Setting it does not change the ObjectId
		// attribute, since it calls SetRelatedEntity.
		[global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("objectid")]
		[global::Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("Email_QueueItem")]
		public Xrm.Email Email_QueueItem
		{
			get
			{
				return this.GetRelatedEntity<Xrm.Email>("Email_QueueItem", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.Email>("Email_QueueItem", "Email_QueueItem", null, value);
			}
		}
		
		[global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("objectid")]
		[global::Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("Fax_QueueItem")]
		public Xrm.Fax Fax_QueueItem
		{
			get
			{
				return this.GetRelatedEntity<Xrm.Fax>("Fax_QueueItem", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.Fax>("Fax_QueueItem", "Fax_QueueItem", null, value);
			}
		}
		
		// Incident variant of the "objectid" relationship. The attribute order above it differs
		// from its neighbours, but that has no effect on behavior.
		[global::Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("Incident_QueueItem")]
		[global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("objectid")]
		public Xrm.Incident Incident_QueueItem
		{
			get
			{
				return this.GetRelatedEntity<Xrm.Incident>("Incident_QueueItem", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.Incident>("Incident_QueueItem", "Incident_QueueItem", null, value);
			}
		}
		
		[global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("objectid")]
		[global::Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("Letter_QueueItem")]
		public Xrm.Letter Letter_QueueItem
		{
			get
			{
				return this.GetRelatedEntity<Xrm.Letter>("Letter_QueueItem", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.Letter>("Letter_QueueItem", "Letter_QueueItem", null, value);
			}
		}
		
		// Getter only, matching the read-only CreatedOnBehalfBy lookup that shares its attribute.
		[global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("createdonbehalfby")]
		[global::Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("lk_queueitem_createdonbehalfby")]
		public Xrm.SystemUser lk_queueitem_createdonbehalfby
		{
			get
			{
				return this.GetRelatedEntity<Xrm.SystemUser>("lk_queueitem_createdonbehalfby", null);
			}
		}
		
		[global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("modifiedonbehalfby")]
		[global::Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("lk_queueitem_modifiedonbehalfby")]
		public Xrm.SystemUser lk_queueitem_modifiedonbehalfby
		{
			get
			{
				return this.GetRelatedEntity<Xrm.SystemUser>("lk_queueitem_modifiedonbehalfby", null);
			}
		}
		
		// Getter only. This is the entity-typed counterpart of the CreatedBy reference.
		[global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("createdby")]
		[global::Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("lk_queueitembase_createdby")]
		public Xrm.SystemUser lk_queueitembase_createdby
		{
			get
			{
				return this.GetRelatedEntity<Xrm.SystemUser>("lk_queueitembase_createdby", null);
			}
		}
		
		// Getter only. This is the entity-typed counterpart of ModifiedBy.
		[global::Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("lk_queueitembase_modifiedby")]
		[global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("modifiedby")]
		public Xrm.SystemUser lk_queueitembase_modifiedby
		{
			get
			{
				return this.GetRelatedEntity<Xrm.SystemUser>("lk_queueitembase_modifiedby", null);
			}
		}
		
		// Writable, like WorkerId. This is the SystemUser-typed relationship on "workerid", and
		// team_queueitembase_workerid is the Team-typed one.
		[global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("workerid")]
		[global::Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("lk_queueitembase_workerid")]
		public Xrm.SystemUser lk_queueitembase_workerid
		{
			get
			{
				return this.GetRelatedEntity<Xrm.SystemUser>("lk_queueitembase_workerid", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.SystemUser>("lk_queueitembase_workerid", "lk_queueitembase_workerid", null, value);
			}
		}
		
		// Getter only. Organization membership cannot be set through either this property or
		// OrganizationId.
		[global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("organizationid")]
		[global::Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("organization_queueitems")]
		public Xrm.Organization organization_queueitems
		{
			get
			{
				return this.GetRelatedEntity<Xrm.Organization>("organization_queueitems", null);
			}
		}
		
		// PhoneCall variant of the "objectid" relationship.
		[global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("objectid")]
		[global::Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("PhoneCall_QueueItem")]
		public Xrm.PhoneCall PhoneCall_QueueItem
		{
			get
			{
				return this.GetRelatedEntity<Xrm.PhoneCall>("PhoneCall_QueueItem", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.PhoneCall>("PhoneCall_QueueItem", "PhoneCall_QueueItem", null, value);
			}
		}
		
		// Many-to-one link to the owning Queue, sharing "queueid" with the writable QueueId
		// lookup. The two are separate stores, so setting one does not fill the other.
		[global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("queueid")]
		[global::Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("queue_entries")]
		public Xrm.Queue queue_entries
		{
			get
			{
				return this.GetRelatedEntity<Xrm.Queue>("queue_entries", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.Queue>("queue_entries", "queue_entries", null, value);
			}
		}
		
		// RecurringAppointmentMaster variant of the "objectid" relationship.
		[global::Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("RecurringAppointmentMaster_QueueItem")]
		[global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("objectid")]
		public Xrm.RecurringAppointmentMaster RecurringAppointmentMaster_QueueItem
		{
			get
			{
				return this.GetRelatedEntity<Xrm.RecurringAppointmentMaster>("RecurringAppointmentMaster_QueueItem", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.RecurringAppointmentMaster>("RecurringAppointmentMaster_QueueItem", "RecurringAppointmentMaster_QueueItem", null, value);
			}
		}
		
		// ServiceAppointment variant of the "objectid" relationship.
		[global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("objectid")]
		[global::Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("ServiceAppointment_QueueItem")]
		public Xrm.ServiceAppointment ServiceAppointment_QueueItem
		{
			get
			{
				return this.GetRelatedEntity<Xrm.ServiceAppointment>("ServiceAppointment_QueueItem", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.ServiceAppointment>("ServiceAppointment_QueueItem", "ServiceAppointment_QueueItem", null, value);
			}
		}
		
		// Task variant and the last of the "objectid" relationships.
		[global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("objectid")]
		[global::Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("Task_QueueItem")]
		public Xrm.Task Task_QueueItem
		{
			get
			{
				return this.GetRelatedEntity<Xrm.Task>("Task_QueueItem", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.Task>("Task_QueueItem", "Task_QueueItem", null, value);
			}
		}
		
		// Team-typed relationship on "workerid". It is writable like the SystemUser variant above.
		[global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("workerid")]
		[global::Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("team_queueitembase_workerid")]
		public Xrm.Team team_queueitembase_workerid
		{
			get
			{
				return this.GetRelatedEntity<Xrm.Team>("team_queueitembase_workerid", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.Team>("team_queueitembase_workerid", "team_queueitembase_workerid", null, value);
			}
		}
		
		// Entity-typed counterpart of TransactionCurrencyId, and writable like that lookup.
		[global::Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("transactioncurrencyid")]
		[global::Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("TransactionCurrency_QueueItem")]
		public Xrm.TransactionCurrency TransactionCurrency_QueueItem
		{
			get
			{
				return this.GetRelatedEntity<Xrm.TransactionCurrency>("TransactionCurrency_QueueItem", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.TransactionCurrency>("TransactionCurrency_QueueItem", "TransactionCurrency_QueueItem", null, value);
			}
		}
		#endregion
	}

	#endregion
	#endregion
}
