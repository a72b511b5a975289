#pragma warning disable CS1591

namespace Xrm
{
	/// <summary>
	/// A relationship defines how one record is associated with another.
	/// </summary>
	[System.Data.Services.Common.DataServiceKeyAttribute("Id")]
	[System.Data.Services.IgnorePropertiesAttribute(new string[] {
			"Item",
			"Attributes",
			"EntityState",
			"FormattedValues",
			"RelatedEntities",
			"ExtensionData"})]
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("connection")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "5.0.9688.583")]
	[Microsoft.Xrm.Client.Metadata.Entity("ConnectionSet")]
	public class Connection : Microsoft.Xrm.Client.CrmEntity
	{
		
		public Connection() : 
				base(EntityLogicalName)
		{
		}
		
		public const string EntityLogicalName = "connection";

		public const int EntityTypeCode = 3234;

		#region Attributes

		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("connectionid")]
		public System.Nullable<System.Guid> ConnectionId
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<System.Guid>>("connectionid");
			}
			set
			{
				this.SetPrimaryIdAttributeValue<System.Nullable<System.Guid>>("ConnectionId", "connectionid", value);
			}
		}

		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("connectionid")]
		public override System.Guid Id
		{
			get
			{
				return base.Id;
			}
			set
			{
				this.ConnectionId = value;
			}
		}

		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("createdby")]
		public Microsoft.Xrm.Client.CrmEntityReference CreatedBy
		{
			get
			{
				return ((Microsoft.Xrm.Client.CrmEntityReference)(this.GetAttributeValue<Microsoft.Xrm.Sdk.EntityReference>("createdby")));
			}
		}

		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("createdon")]
		public System.Nullable<System.DateTime> CreatedOn
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<System.DateTime>>("createdon");
			}
		}

		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("createdonbehalfby")]
		public Microsoft.Xrm.Client.CrmEntityReference CreatedOnBehalfBy
		{
			get
			{
				return ((Microsoft.Xrm.Client.CrmEntityReference)(this.GetAttributeValue<Microsoft.Xrm.Sdk.EntityReference>("createdonbehalfby")));
			}
		}

		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("description")]
		public string Description
		{
			get
			{
				return this.GetAttributeValue<string>("description");
			}
			set
			{
				this.SetAttributeValue<string>("Description", "description", value);
			}
		}

		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("effectiveend")]
		public System.Nullable<System.DateTime> EffectiveEnd
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<System.DateTime>>("effectiveend");
			}
			set
			{
				this.SetAttributeValue<System.Nullable<System.DateTime>>("EffectiveEnd", "effectiveend", value);
			}
		}

		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("effectivestart")]
		public System.Nullable<System.DateTime> EffectiveStart
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<System.DateTime>>("effectivestart");
			}
			set
			{
				this.SetAttributeValue<System.Nullable<System.DateTime>>("EffectiveStart", "effectivestart", value);
			}
		}

		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("exchangerate")]
		public System.Nullable<decimal> ExchangeRate
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<decimal>>("exchangerate");
			}
		}

		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("importsequencenumber")]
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

		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("ismaster")]
		public System.Nullable<bool> IsMaster
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<bool>>("ismaster");
			}
		}

		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("modifiedby")]
		public Microsoft.Xrm.Client.CrmEntityReference ModifiedBy
		{
			get
			{
				return ((Microsoft.Xrm.Client.CrmEntityReference)(this.GetAttributeValue<Microsoft.Xrm.Sdk.EntityReference>("modifiedby")));
			}
		}

		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("modifiedon")]
		public System.Nullable<System.DateTime> ModifiedOn
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<System.DateTime>>("modifiedon");
			}
		}

		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("modifiedonbehalfby")]
		public Microsoft.Xrm.Client.CrmEntityReference ModifiedOnBehalfBy
		{
			get
			{
				return ((Microsoft.Xrm.Client.CrmEntityReference)(this.GetAttributeValue<Microsoft.Xrm.Sdk.EntityReference>("modifiedonbehalfby")));
			}
		}

		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("name")]
		public string Name
		{
			get
			{
				return this.GetAttributeValue<string>("name");
			}
		}

		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("overriddencreatedon")]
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

		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("ownerid")]
		public Microsoft.Xrm.Client.CrmEntityReference OwnerId
		{
			get
			{
				return ((Microsoft.Xrm.Client.CrmEntityReference)(this.GetAttributeValue<Microsoft.Xrm.Sdk.EntityReference>("ownerid")));
			}
			set
			{
				this.SetAttributeValue<Microsoft.Xrm.Sdk.EntityReference>("OwnerId", "ownerid", value);
			}
		}

		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("owningbusinessunit")]
		public Microsoft.Xrm.Client.CrmEntityReference OwningBusinessUnit
		{
			get
			{
				return ((Microsoft.Xrm.Client.CrmEntityReference)(this.GetAttributeValue<Microsoft.Xrm.Sdk.EntityReference>("owningbusinessunit")));
			}
		}

		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("owningteam")]
		public Microsoft.Xrm.Client.CrmEntityReference OwningTeam
		{
			get
			{
				return ((Microsoft.Xrm.Client.CrmEntityReference)(this.GetAttributeValue<Microsoft.Xrm.Sdk.EntityReference>("owningteam")));
			}
		}

		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("owninguser")]
		public Microsoft.Xrm.Client.CrmEntityReference OwningUser
		{
			get
			{
				return ((Microsoft.Xrm.Client.CrmEntityReference)(this.GetAttributeValue<Microsoft.Xrm.Sdk.EntityReference>("owninguser")));
			}
		}

		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("record1id")]
		public Microsoft.Xrm.Client.CrmEntityReference Record1Id
		{
			get
			{
				return ((Microsoft.Xrm.Client.CrmEntityReference)(this.GetAttributeValue<Microsoft.Xrm.Sdk.EntityReference>("record1id")));
			}
			set
			{
				this.SetAttributeValue<Microsoft.Xrm.Sdk.EntityReference>("Record1Id", "record1id", value);
			}
		}

		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("record1objecttypecode")]
		public System.Nullable<int> Record1ObjectTypeCode
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<int>>("record1objecttypecode");
			}
		}

		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("record1roleid")]
		public Microsoft.Xrm.Client.CrmEntityReference Record1RoleId
		{
			get
			{
				return ((Microsoft.Xrm.Client.CrmEntityReference)(this.GetAttributeValue<Microsoft.Xrm.Sdk.EntityReference>("record1roleid")));
			}
			set
			{
				this.SetAttributeValue<Microsoft.Xrm.Sdk.EntityReference>("Record1RoleId", "record1roleid", value);
			}
		}

		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("record2id")]
		public Microsoft.Xrm.Client.CrmEntityReference Record2Id
		{
			get
			{
				return ((Microsoft.Xrm.Client.CrmEntityReference)(this.GetAttributeValue<Microsoft.Xrm.Sdk.EntityReference>("record2id")));
			}
			set
			{
				this.SetAttributeValue<Microsoft.Xrm.Sdk.EntityReference>("Record2Id", "record2id", value);
			}
		}

		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("record2objecttypecode")]
		public System.Nullable<int> Record2ObjectTypeCode
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<int>>("record2objecttypecode");
			}
		}

		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("record2roleid")]
		public Microsoft.Xrm.Client.CrmEntityReference Record2RoleId
		{
			get
			{
				return ((Microsoft.Xrm.Client.CrmEntityReference)(this.GetAttributeValue<Microsoft.Xrm.Sdk.EntityReference>("record2roleid")));
			}
			set
			{
				this.SetAttributeValue<Microsoft.Xrm.Sdk.EntityReference>("Record2RoleId", "record2roleid", value);
			}
		}

		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("relatedconnectionid")]
		public Microsoft.Xrm.Client.CrmEntityReference RelatedConnectionId
		{
			get
			{
				return ((Microsoft.Xrm.Client.CrmEntityReference)(this.GetAttributeValue<Microsoft.Xrm.Sdk.EntityReference>("relatedconnectionid")));
			}
		}

		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("statecode")]
		public System.Nullable<int> StateCode
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<int>>("statecode");
			}
		}

		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("statuscode")]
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

		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("transactioncurrencyid")]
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

		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("versionnumber")]
		public System.Nullable<long> VersionNumber
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<long>>("versionnumber");
			}
		}
		#endregion
		#region Relationships

		/// <summary>
		/// 1:N, Connection_AsyncOperations
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("Connection_AsyncOperations")]
		public System.Collections.Generic.IEnumerable<Xrm.AsyncOperation> Connection_AsyncOperations
		{
			get
			{
				return this.GetRelatedEntities<Xrm.AsyncOperation>("Connection_AsyncOperations", null);
			}
			set
			{
				this.SetRelatedEntities<Xrm.AsyncOperation>("Connection_AsyncOperations", "Connection_AsyncOperations", null, value);
			}
		}
		
		/// <summary>
		/// 1:N, connection_principalobjectattributeaccess
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("connection_principalobjectattributeaccess")]
		public System.Collections.Generic.IEnumerable<Xrm.PrincipalObjectAttributeAccess> connection_principalobjectattributeaccess
		{
			get
			{
				return this.GetRelatedEntities<Xrm.PrincipalObjectAttributeAccess>("connection_principalobjectattributeaccess", null);
			}
			set
			{
				this.SetRelatedEntities<Xrm.PrincipalObjectAttributeAccess>("connection_principalobjectattributeaccess", "connection_principalobjectattributeaccess", null, value);
			}
		}
		
		/// <summary>
		/// 1:N, Connection_ProcessSessions
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("Connection_ProcessSessions")]
		public System.Collections.Generic.IEnumerable<Xrm.ProcessSession> Connection_ProcessSessions
		{
			get
			{
				return this.GetRelatedEntities<Xrm.ProcessSession>("Connection_ProcessSessions", null);
			}
			set
			{
				this.SetRelatedEntities<Xrm.ProcessSession>("Connection_ProcessSessions", "Connection_ProcessSessions", null, value);
			}
		}
		
		/// <summary>
		/// 1:N, connection_related_connection
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("connection_related_connection", Microsoft.Xrm.Sdk.EntityRole.Referenced)]
		public System.Collections.Generic.IEnumerable<Xrm.Connection> Referencedconnection_related_connection
		{
			get
			{
				return this.GetRelatedEntities<Xrm.Connection>("connection_related_connection", Microsoft.Xrm.Sdk.EntityRole.Referenced);
			}
			set
			{
				this.SetRelatedEntities<Xrm.Connection>("Referencedconnection_related_connection", "connection_related_connection", Microsoft.Xrm.Sdk.EntityRole.Referenced, value);
			}
		}
		
		/// <summary>
		/// 1:N, userentityinstancedata_connection
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("userentityinstancedata_connection")]
		public System.Collections.Generic.IEnumerable<Xrm.UserEntityInstanceData> userentityinstancedata_connection
		{
			get
			{
				return this.GetRelatedEntities<Xrm.UserEntityInstanceData>("userentityinstancedata_connection", null);
			}
			set
			{
				this.SetRelatedEntities<Xrm.UserEntityInstanceData>("userentityinstancedata_connection", "userentityinstancedata_connection", null, value);
			}
		}
		
		/// <summary>
		/// N:1, account_connections1
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("account_connections1")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("record1id")]
		public Xrm.Account account_connections1
		{
			get
			{
				return this.GetRelatedEntity<Xrm.Account>("account_connections1", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.Account>("account_connections1", "account_connections1", null, value);
			}
		}
		
		/// <summary>
		/// N:1, account_connections2
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("account_connections2")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("record2id")]
		public Xrm.Account account_connections2
		{
			get
			{
				return this.GetRelatedEntity<Xrm.Account>("account_connections2", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.Account>("account_connections2", "account_connections2", null, value);
			}
		}
		
		/// <summary>
		/// N:1, activitypointer_connections1
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("activitypointer_connections1")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("record1id")]
		public Xrm.ActivityPointer activitypointer_connections1
		{
			get
			{
				return this.GetRelatedEntity<Xrm.ActivityPointer>("activitypointer_connections1", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.ActivityPointer>("activitypointer_connections1", "activitypointer_connections1", null, value);
			}
		}
		
		/// <summary>
		/// N:1, activitypointer_connections2
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("activitypointer_connections2")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("record2id")]
		public Xrm.ActivityPointer activitypointer_connections2
		{
			get
			{
				return this.GetRelatedEntity<Xrm.ActivityPointer>("activitypointer_connections2", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.ActivityPointer>("activitypointer_connections2", "activitypointer_connections2", null, value);
			}
		}
		
		/// <summary>
		/// N:1, adx_webnotificationurl_connections1
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("adx_webnotificationurl_connections1")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("record1id")]
		public Xrm.adx_webnotificationurl adx_webnotificationurl_connections1
		{
			get
			{
				return this.GetRelatedEntity<Xrm.adx_webnotificationurl>("adx_webnotificationurl_connections1", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.adx_webnotificationurl>("adx_webnotificationurl_connections1", "adx_webnotificationurl_connections1", null, value);
			}
		}
		
		/// <summary>
		/// N:1, adx_webnotificationurl_connections2
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("adx_webnotificationurl_connections2")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("record2id")]
		public Xrm.adx_webnotificationurl adx_webnotificationurl_connections2
		{
			get
			{
				return this.GetRelatedEntity<Xrm.adx_webnotificationurl>("adx_webnotificationurl_connections2", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.adx_webnotificationurl>("adx_webnotificationurl_connections2", "adx_webnotificationurl_connections2", null, value);
			}
		}
		
		/// <summary>
		/// N:1, appointment_connections1
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("appointment_connections1")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("record1id")]
		public Xrm.Appointment appointment_connections1
		{
			get
			{
				return this.GetRelatedEntity<Xrm.Appointment>("appointment_connections1", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.Appointment>("appointment_connections1", "appointment_connections1", null, value);
			}
		}
		
		/// <summary>
		/// N:1, appointment_connections2
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("appointment_connections2")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("record2id")]
		public Xrm.Appointment appointment_connections2
		{
			get
			{
				return this.GetRelatedEntity<Xrm.Appointment>("appointment_connections2", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.Appointment>("appointment_connections2", "appointment_connections2", null, value);
			}
		}
		
		/// <summary>
		/// N:1, campaign_connections1
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("campaign_connections1")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("record1id")]
		public Xrm.Campaign campaign_connections1
		{
			get
			{
				return this.GetRelatedEntity<Xrm.Campaign>("campaign_connections1", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.Campaign>("campaign_connections1", "campaign_connections1", null, value);
			}
		}
		
		/// <summary>
		/// N:1, campaign_connections2
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("campaign_connections2")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("record2id")]
		public Xrm.Campaign campaign_connections2
		{
			get
			{
				return this.GetRelatedEntity<Xrm.Campaign>("campaign_connections2", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.Campaign>("campaign_connections2", "campaign_connections2", null, value);
			}
		}
		
		/// <summary>
		/// N:1, campaignactivity_connections1
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("campaignactivity_connections1")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("record1id")]
		public Xrm.CampaignActivity campaignactivity_connections1
		{
			get
			{
				return this.GetRelatedEntity<Xrm.CampaignActivity>("campaignactivity_connections1", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.CampaignActivity>("campaignactivity_connections1", "campaignactivity_connections1", null, value);
			}
		}
		
		/// <summary>
		/// N:1, campaignactivity_connections2
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("campaignactivity_connections2")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("record2id")]
		public Xrm.CampaignActivity campaignactivity_connections2
		{
			get
			{
				return this.GetRelatedEntity<Xrm.CampaignActivity>("campaignactivity_connections2", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.CampaignActivity>("campaignactivity_connections2", "campaignactivity_connections2", null, value);
			}
		}
		
		/// <summary>
		/// N:1, competitor_connections1
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("competitor_connections1")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("record1id")]
		public Xrm.Competitor competitor_connections1
		{
			get
			{
				return this.GetRelatedEntity<Xrm.Competitor>("competitor_connections1", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.Competitor>("competitor_connections1", "competitor_connections1", null, value);
			}
		}
		
		/// <summary>
		/// N:1, competitor_connections2
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("competitor_connections2")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("record2id")]
		public Xrm.Competitor competitor_connections2
		{
			get
			{
				return this.GetRelatedEntity<Xrm.Competitor>("competitor_connections2", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.Competitor>("competitor_connections2", "competitor_connections2", null, value);
			}
		}
		
		/// <summary>
		/// N:1, connection_related_connection
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("connection_related_connection", Microsoft.Xrm.Sdk.EntityRole.Referencing)]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("relatedconnectionid")]
		public Xrm.Connection Referencingconnection_related_connection
		{
			get
			{
				return this.GetRelatedEntity<Xrm.Connection>("connection_related_connection", Microsoft.Xrm.Sdk.EntityRole.Referencing);
			}
		}
		
		/// <summary>
		/// N:1, connection_role_connections1
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("connection_role_connections1")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("record1roleid")]
		public Xrm.ConnectionRole connection_role_connections1
		{
			get
			{
				return this.GetRelatedEntity<Xrm.ConnectionRole>("connection_role_connections1", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.ConnectionRole>("connection_role_connections1", "connection_role_connections1", null, value);
			}
		}
		
		/// <summary>
		/// N:1, connection_role_connections2
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("connection_role_connections2")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("record2roleid")]
		public Xrm.ConnectionRole connection_role_connections2
		{
			get
			{
				return this.GetRelatedEntity<Xrm.ConnectionRole>("connection_role_connections2", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.ConnectionRole>("connection_role_connections2", "connection_role_connections2", null, value);
			}
		}
		
		/// <summary>
		/// N:1, constraintbasedgroup_connections1
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("constraintbasedgroup_connections1")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("record1id")]
		public Xrm.ConstraintBasedGroup constraintbasedgroup_connections1
		{
			get
			{
				return this.GetRelatedEntity<Xrm.ConstraintBasedGroup>("constraintbasedgroup_connections1", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.ConstraintBasedGroup>("constraintbasedgroup_connections1", "constraintbasedgroup_connections1", null, value);
			}
		}
		
		/// <summary>
		/// N:1, constraintbasedgroup_connections2
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("constraintbasedgroup_connections2")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("record2id")]
		public Xrm.ConstraintBasedGroup constraintbasedgroup_connections2
		{
			get
			{
				return this.GetRelatedEntity<Xrm.ConstraintBasedGroup>("constraintbasedgroup_connections2", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.ConstraintBasedGroup>("constraintbasedgroup_connections2", "constraintbasedgroup_connections2", null, value);
			}
		}
		
		/// <summary>
		/// N:1, contact_connections1
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("contact_connections1")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("record1id")]
		public Xrm.Contact contact_connections1
		{
			get
			{
				return this.GetRelatedEntity<Xrm.Contact>("contact_connections1", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.Contact>("contact_connections1", "contact_connections1", null, value);
			}
		}
		
		/// <summary>
		/// N:1, contact_connections2
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("contact_connections2")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("record2id")]
		public Xrm.Contact contact_connections2
		{
			get
			{
				return this.GetRelatedEntity<Xrm.Contact>("contact_connections2", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.Contact>("contact_connections2", "contact_connections2", null, value);
			}
		}
		
		/// <summary>
		/// N:1, contract_connections1
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("contract_connections1")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("record1id")]
		public Xrm.Contract contract_connections1
		{
			get
			{
				return this.GetRelatedEntity<Xrm.Contract>("contract_connections1", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.Contract>("contract_connections1", "contract_connections1", null, value);
			}
		}
		
		/// <summary>
		/// N:1, contract_connections2
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("contract_connections2")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("record2id")]
		public Xrm.Contract contract_connections2
		{
			get
			{
				return this.GetRelatedEntity<Xrm.Contract>("contract_connections2", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.Contract>("contract_connections2", "contract_connections2", null, value);
			}
		}
		
		/// <summary>
		/// N:1, createdby_connection
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("createdby_connection")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("createdby")]
		public Xrm.SystemUser createdby_connection
		{
			get
			{
				return this.GetRelatedEntity<Xrm.SystemUser>("createdby_connection", null);
			}
		}
		
		/// <summary>
		/// N:1, email_connections1
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("email_connections1")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("record1id")]
		public Xrm.Email email_connections1
		{
			get
			{
				return this.GetRelatedEntity<Xrm.Email>("email_connections1", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.Email>("email_connections1", "email_connections1", null, value);
			}
		}
		
		/// <summary>
		/// N:1, email_connections2
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("email_connections2")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("record2id")]
		public Xrm.Email email_connections2
		{
			get
			{
				return this.GetRelatedEntity<Xrm.Email>("email_connections2", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.Email>("email_connections2", "email_connections2", null, value);
			}
		}
		
		/// <summary>
		/// N:1, equipment_connections1
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("equipment_connections1")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("record1id")]
		public Xrm.Equipment equipment_connections1
		{
			get
			{
				return this.GetRelatedEntity<Xrm.Equipment>("equipment_connections1", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.Equipment>("equipment_connections1", "equipment_connections1", null, value);
			}
		}
		
		/// <summary>
		/// N:1, equipment_connections2
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("equipment_connections2")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("record2id")]
		public Xrm.Equipment equipment_connections2
		{
			get
			{
				return this.GetRelatedEntity<Xrm.Equipment>("equipment_connections2", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.Equipment>("equipment_connections2", "equipment_connections2", null, value);
			}
		}
		
		/// <summary>
		/// N:1, fax_connections1
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("fax_connections1")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("record1id")]
		public Xrm.Fax fax_connections1
		{
			get
			{
				return this.GetRelatedEntity<Xrm.Fax>("fax_connections1", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.Fax>("fax_connections1", "fax_connections1", null, value);
			}
		}
		
		/// <summary>
		/// N:1, fax_connections2
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("fax_connections2")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("record2id")]
		public Xrm.Fax fax_connections2
		{
			get
			{
				return this.GetRelatedEntity<Xrm.Fax>("fax_connections2", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.Fax>("fax_connections2", "fax_connections2", null, value);
			}
		}
		
		/// <summary>
		/// N:1, goal_connections1
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("goal_connections1")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("record1id")]
		public Xrm.Goal goal_connections1
		{
			get
			{
				return this.GetRelatedEntity<Xrm.Goal>("goal_connections1", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.Goal>("goal_connections1", "goal_connections1", null, value);
			}
		}
		
		/// <summary>
		/// N:1, goal_connections2
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("goal_connections2")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("record2id")]
		public Xrm.Goal goal_connections2
		{
			get
			{
				return this.GetRelatedEntity<Xrm.Goal>("goal_connections2", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.Goal>("goal_connections2", "goal_connections2", null, value);
			}
		}
		
		/// <summary>
		/// N:1, incident_connections1
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("incident_connections1")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("record1id")]
		public Xrm.Incident incident_connections1
		{
			get
			{
				return this.GetRelatedEntity<Xrm.Incident>("incident_connections1", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.Incident>("incident_connections1", "incident_connections1", null, value);
			}
		}
		
		/// <summary>
		/// N:1, incident_connections2
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("incident_connections2")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("record2id")]
		public Xrm.Incident incident_connections2
		{
			get
			{
				return this.GetRelatedEntity<Xrm.Incident>("incident_connections2", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.Incident>("incident_connections2", "incident_connections2", null, value);
			}
		}
		
		/// <summary>
		/// N:1, invoice_connections1
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("invoice_connections1")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("record1id")]
		public Xrm.Invoice invoice_connections1
		{
			get
			{
				return this.GetRelatedEntity<Xrm.Invoice>("invoice_connections1", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.Invoice>("invoice_connections1", "invoice_connections1", null, value);
			}
		}
		
		/// <summary>
		/// N:1, invoice_connections2
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("invoice_connections2")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("record2id")]
		public Xrm.Invoice invoice_connections2
		{
			get
			{
				return this.GetRelatedEntity<Xrm.Invoice>("invoice_connections2", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.Invoice>("invoice_connections2", "invoice_connections2", null, value);
			}
		}
		
		/// <summary>
		/// N:1, lead_connections1
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("lead_connections1")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("record1id")]
		public Xrm.Lead lead_connections1
		{
			get
			{
				return this.GetRelatedEntity<Xrm.Lead>("lead_connections1", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.Lead>("lead_connections1", "lead_connections1", null, value);
			}
		}
		
		/// <summary>
		/// N:1, lead_connections2
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("lead_connections2")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("record2id")]
		public Xrm.Lead lead_connections2
		{
			get
			{
				return this.GetRelatedEntity<Xrm.Lead>("lead_connections2", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.Lead>("lead_connections2", "lead_connections2", null, value);
			}
		}
		
		/// <summary>
		/// N:1, letter_connections1
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("letter_connections1")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("record1id")]
		public Xrm.Letter letter_connections1
		{
			get
			{
				return this.GetRelatedEntity<Xrm.Letter>("letter_connections1", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.Letter>("letter_connections1", "letter_connections1", null, value);
			}
		}
		
		/// <summary>
		/// N:1, letter_connections2
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("letter_connections2")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("record2id")]
		public Xrm.Letter letter_connections2
		{
			get
			{
				return this.GetRelatedEntity<Xrm.Letter>("letter_connections2", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.Letter>("letter_connections2", "letter_connections2", null, value);
			}
		}
		
		/// <summary>
		/// N:1, list_connections1
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("list_connections1")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("record1id")]
		public Xrm.List list_connections1
		{
			get
			{
				return this.GetRelatedEntity<Xrm.List>("list_connections1", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.List>("list_connections1", "list_connections1", null, value);
			}
		}
		
		/// <summary>
		/// N:1, list_connections2
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("list_connections2")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("record2id")]
		public Xrm.List list_connections2
		{
			get
			{
				return this.GetRelatedEntity<Xrm.List>("list_connections2", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.List>("list_connections2", "list_connections2", null, value);
			}
		}
		
		/// <summary>
		/// N:1, lk_connectionbase_createdonbehalfby
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("lk_connectionbase_createdonbehalfby")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("createdonbehalfby")]
		public Xrm.SystemUser lk_connectionbase_createdonbehalfby
		{
			get
			{
				return this.GetRelatedEntity<Xrm.SystemUser>("lk_connectionbase_createdonbehalfby", null);
			}
		}
		
		/// <summary>
		/// N:1, lk_connectionbase_modifiedonbehalfby
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("lk_connectionbase_modifiedonbehalfby")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("modifiedonbehalfby")]
		public Xrm.SystemUser lk_connectionbase_modifiedonbehalfby
		{
			get
			{
				return this.GetRelatedEntity<Xrm.SystemUser>("lk_connectionbase_modifiedonbehalfby", null);
			}
		}
		
		/// <summary>
		/// N:1, modifiedby_connection
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("modifiedby_connection")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("modifiedby")]
		public Xrm.SystemUser modifiedby_connection
		{
			get
			{
				return this.GetRelatedEntity<Xrm.SystemUser>("modifiedby_connection", null);
			}
		}
		
		/// <summary>
		/// N:1, opportunity_connections1
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("opportunity_connections1")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("record1id")]
		public Xrm.Opportunity opportunity_connections1
		{
			get
			{
				return this.GetRelatedEntity<Xrm.Opportunity>("opportunity_connections1", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.Opportunity>("opportunity_connections1", "opportunity_connections1", null, value);
			}
		}
		
		/// <summary>
		/// N:1, opportunity_connections2
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("opportunity_connections2")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("record2id")]
		public Xrm.Opportunity opportunity_connections2
		{
			get
			{
				return this.GetRelatedEntity<Xrm.Opportunity>("opportunity_connections2", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.Opportunity>("opportunity_connections2", "opportunity_connections2", null, value);
			}
		}
		
		/// <summary>
		/// N:1, phonecall_connections1
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("phonecall_connections1")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("record1id")]
		public Xrm.PhoneCall phonecall_connections1
		{
			get
			{
				return this.GetRelatedEntity<Xrm.PhoneCall>("phonecall_connections1", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.PhoneCall>("phonecall_connections1", "phonecall_connections1", null, value);
			}
		}
		
		/// <summary>
		/// N:1, phonecall_connections2
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("phonecall_connections2")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("record2id")]
		public Xrm.PhoneCall phonecall_connections2
		{
			get
			{
				return this.GetRelatedEntity<Xrm.PhoneCall>("phonecall_connections2", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.PhoneCall>("phonecall_connections2", "phonecall_connections2", null, value);
			}
		}
		
		/// <summary>
		/// N:1, processsession_connections1
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("processsession_connections1")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("record1id")]
		public Xrm.ProcessSession processsession_connections1
		{
			get
			{
				return this.GetRelatedEntity<Xrm.ProcessSession>("processsession_connections1", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.ProcessSession>("processsession_connections1", "processsession_connections1", null, value);
			}
		}
		
		/// <summary>
		/// N:1, processsession_connections2
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("processsession_connections2")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("record2id")]
		public Xrm.ProcessSession processsession_connections2
		{
			get
			{
				return this.GetRelatedEntity<Xrm.ProcessSession>("processsession_connections2", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.ProcessSession>("processsession_connections2", "processsession_connections2", null, value);
			}
		}
		
		/// <summary>
		/// N:1, quote_connections1
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("quote_connections1")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("record1id")]
		public Xrm.Quote quote_connections1
		{
			get
			{
				return this.GetRelatedEntity<Xrm.Quote>("quote_connections1", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.Quote>("quote_connections1", "quote_connections1", null, value);
			}
		}
		
		/// <summary>
		/// N:1, quote_connections2
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("quote_connections2")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("record2id")]
		public Xrm.Quote quote_connections2
		{
			get
			{
				return this.GetRelatedEntity<Xrm.Quote>("quote_connections2", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.Quote>("quote_connections2", "quote_connections2", null, value);
			}
		}
		
		/// <summary>
		/// N:1, recurringappointmentmaster_connections1
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("recurringappointmentmaster_connections1")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("record1id")]
		public Xrm.RecurringAppointmentMaster recurringappointmentmaster_connections1
		{
			get
			{
				return this.GetRelatedEntity<Xrm.RecurringAppointmentMaster>("recurringappointmentmaster_connections1", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.RecurringAppointmentMaster>("recurringappointmentmaster_connections1", "recurringappointmentmaster_connections1", null, value);
			}
		}
		
		/// <summary>
		/// N:1, recurringappointmentmaster_connections2
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("recurringappointmentmaster_connections2")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("record2id")]
		public Xrm.RecurringAppointmentMaster recurringappointmentmaster_connections2
		{
			get
			{
				return this.GetRelatedEntity<Xrm.RecurringAppointmentMaster>("recurringappointmentmaster_connections2", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.RecurringAppointmentMaster>("recurringappointmentmaster_connections2", "recurringappointmentmaster_connections2", null, value);
			}
		}
		
		/// <summary>
		/// N:1, resourcegroup_connections1
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("resourcegroup_connections1")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("record1id")]
		public Xrm.ResourceGroup resourcegroup_connections1
		{
			get
			{
				return this.GetRelatedEntity<Xrm.ResourceGroup>("resourcegroup_connections1", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.ResourceGroup>("resourcegroup_connections1", "resourcegroup_connections1", null, value);
			}
		}
		
		/// <summary>
		/// N:1, resourcegroup_connections2
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("resourcegroup_connections2")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("record2id")]
		public Xrm.ResourceGroup resourcegroup_connections2
		{
			get
			{
				return this.GetRelatedEntity<Xrm.ResourceGroup>("resourcegroup_connections2", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.ResourceGroup>("resourcegroup_connections2", "resourcegroup_connections2", null, value);
			}
		}
		
		/// <summary>
		/// N:1, salesorder_connections1
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("salesorder_connections1")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("record1id")]
		public Xrm.SalesOrder salesorder_connections1
		{
			get
			{
				return this.GetRelatedEntity<Xrm.SalesOrder>("salesorder_connections1", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.SalesOrder>("salesorder_connections1", "salesorder_connections1", null, value);
			}
		}
		
		/// <summary>
		/// N:1, salesorder_connections2
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("salesorder_connections2")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("record2id")]
		public Xrm.SalesOrder salesorder_connections2
		{
			get
			{
				return this.GetRelatedEntity<Xrm.SalesOrder>("salesorder_connections2", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.SalesOrder>("salesorder_connections2", "salesorder_connections2", null, value);
			}
		}
		
		/// <summary>
		/// N:1, serviceappointment_connections1
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("serviceappointment_connections1")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("record1id")]
		public Xrm.ServiceAppointment serviceappointment_connections1
		{
			get
			{
				return this.GetRelatedEntity<Xrm.ServiceAppointment>("serviceappointment_connections1", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.ServiceAppointment>("serviceappointment_connections1", "serviceappointment_connections1", null, value);
			}
		}
		
		/// <summary>
		/// N:1, serviceappointment_connections2
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("serviceappointment_connections2")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("record2id")]
		public Xrm.ServiceAppointment serviceappointment_connections2
		{
			get
			{
				return this.GetRelatedEntity<Xrm.ServiceAppointment>("serviceappointment_connections2", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.ServiceAppointment>("serviceappointment_connections2", "serviceappointment_connections2", null, value);
			}
		}
		
		/// <summary>
		/// N:1, systemuser_connections1
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("systemuser_connections1")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("record1id")]
		public Xrm.SystemUser systemuser_connections1
		{
			get
			{
				return this.GetRelatedEntity<Xrm.SystemUser>("systemuser_connections1", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.SystemUser>("systemuser_connections1", "systemuser_connections1", null, value);
			}
		}
		
		/// <summary>
		/// N:1, systemuser_connections2
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("systemuser_connections2")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("record2id")]
		public Xrm.SystemUser systemuser_connections2
		{
			get
			{
				return this.GetRelatedEntity<Xrm.SystemUser>("systemuser_connections2", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.SystemUser>("systemuser_connections2", "systemuser_connections2", null, value);
			}
		}
		
		/// <summary>
		/// N:1, task_connections1
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("task_connections1")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("record1id")]
		public Xrm.Task task_connections1
		{
			get
			{
				return this.GetRelatedEntity<Xrm.Task>("task_connections1", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.Task>("task_connections1", "task_connections1", null, value);
			}
		}
		
		/// <summary>
		/// N:1, task_connections2
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("task_connections2")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("record2id")]
		public Xrm.Task task_connections2
		{
			get
			{
				return this.GetRelatedEntity<Xrm.Task>("task_connections2", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.Task>("task_connections2", "task_connections2", null, value);
			}
		}
		
		/// <summary>
		/// N:1, team_connections1
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("team_connections1")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("record1id")]
		public Xrm.Team team_connections1
		{
			get
			{
				return this.GetRelatedEntity<Xrm.Team>("team_connections1", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.Team>("team_connections1", "team_connections1", null, value);
			}
		}
		
		/// <summary>
		/// N:1, team_connections2
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("team_connections2")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("record2id")]
		public Xrm.Team team_connections2
		{
			get
			{
				return this.GetRelatedEntity<Xrm.Team>("team_connections2", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.Team>("team_connections2", "team_connections2", null, value);
			}
		}
		
		/// <summary>
		/// N:1, TransactionCurrency_Connection
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("TransactionCurrency_Connection")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("transactioncurrencyid")]
		public Xrm.TransactionCurrency TransactionCurrency_Connection
		{
			get
			{
				return this.GetRelatedEntity<Xrm.TransactionCurrency>("TransactionCurrency_Connection", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.TransactionCurrency>("TransactionCurrency_Connection", "TransactionCurrency_Connection", null, value);
			}
		}
		#endregion
	}
}
#pragma warning restore CS1591
