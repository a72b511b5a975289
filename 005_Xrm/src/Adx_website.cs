namespace Xrm
{
	/// <summary>
	/// 'adx_website'.<br />
	/// 
	/// </summary>
	[Microsoft.Xrm.Sdk.Client.EntityLogicalName("adx_website")]
	[Microsoft.Xrm.Client.Metadata.Entity("Adx_websiteSet")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "5.0.9688.583")]
	[System.Data.Services.Common.DataServiceKeyAttribute("Id")]
	[System.Data.Services.IgnorePropertiesAttribute("Item", "Attributes", "EntityState", "FormattedValues", "RelatedEntities", "ExtensionData")]
	[System.Runtime.Serialization.DataContractAttribute()]
	public class Adx_website : Microsoft.Xrm.Client.CrmEntity
	{
		public const string EntityLogicalName = "adx_website";

		public const int EntityTypeCode = 10010;

		public Adx_website() : 
				base(EntityLogicalName)
		{
		}
		
		[Microsoft.Xrm.Sdk.AttributeLogicalName("adx_invalidatecacheurl")]
		public string Adx_invalidatecacheurl
		{
			get
			{
				return this.GetAttributeValue<string>("adx_invalidatecacheurl");
			}
			set
			{
				this.SetAttributeValue<string>("Adx_invalidatecacheurl", "adx_invalidatecacheurl", value);
			}
		}
		
		[Microsoft.Xrm.Sdk.AttributeLogicalName("adx_name")]
		public string Adx_name
		{
			get
			{
				return this.GetAttributeValue<string>("adx_name");
			}
			set
			{
				this.SetAttributeValue<string>("Adx_name", "adx_name", value);
			}
		}
		
		[Microsoft.Xrm.Sdk.AttributeLogicalName("adx_websiteid")]
		public System.Nullable<System.Guid> Adx_websiteId
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<System.Guid>>("adx_websiteid");
			}
			set
			{
				this.SetPrimaryIdAttributeValue<System.Nullable<System.Guid>>("Adx_websiteId", "adx_websiteid", value);
			}
		}
		
		[Microsoft.Xrm.Sdk.AttributeLogicalName("adx_websiteid")]
		public override System.Guid Id
		{
			get
			{
				return base.Id;
			}
			set
			{
				Adx_websiteId = value;
			}
		}
		
		[Microsoft.Xrm.Sdk.AttributeLogicalName("createdby")]
		public Microsoft.Xrm.Client.CrmEntityReference CreatedBy
		{
			get
			{
				return ((Microsoft.Xrm.Client.CrmEntityReference)(this.GetAttributeValue<Microsoft.Xrm.Sdk.EntityReference>("createdby")));
			}
		}
		
		[Microsoft.Xrm.Sdk.AttributeLogicalName("createdon")]
		public System.Nullable<System.DateTime> CreatedOn
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<System.DateTime>>("createdon");
			}
		}
		
		[Microsoft.Xrm.Sdk.AttributeLogicalName("createdonbehalfby")]
		public Microsoft.Xrm.Client.CrmEntityReference CreatedOnBehalfBy
		{
			get
			{
				return ((Microsoft.Xrm.Client.CrmEntityReference)(this.GetAttributeValue<Microsoft.Xrm.Sdk.EntityReference>("createdonbehalfby")));
			}
		}
		
		[Microsoft.Xrm.Sdk.AttributeLogicalName("importsequencenumber")]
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
		
		[Microsoft.Xrm.Sdk.AttributeLogicalName("modifiedby")]
		public Microsoft.Xrm.Client.CrmEntityReference ModifiedBy
		{
			get
			{
				return ((Microsoft.Xrm.Client.CrmEntityReference)(this.GetAttributeValue<Microsoft.Xrm.Sdk.EntityReference>("modifiedby")));
			}
		}
		
		[Microsoft.Xrm.Sdk.AttributeLogicalName("modifiedon")]
		public System.Nullable<System.DateTime> ModifiedOn
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<System.DateTime>>("modifiedon");
			}
		}
		
		[Microsoft.Xrm.Sdk.AttributeLogicalName("modifiedonbehalfby")]
		public Microsoft.Xrm.Client.CrmEntityReference ModifiedOnBehalfBy
		{
			get
			{
				return ((Microsoft.Xrm.Client.CrmEntityReference)(this.GetAttributeValue<Microsoft.Xrm.Sdk.EntityReference>("modifiedonbehalfby")));
			}
		}
		
		[Microsoft.Xrm.Sdk.AttributeLogicalName("overriddencreatedon")]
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
		
		[Microsoft.Xrm.Sdk.AttributeLogicalName("ownerid")]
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
		
		[Microsoft.Xrm.Sdk.AttributeLogicalName("owningbusinessunit")]
		public Microsoft.Xrm.Client.CrmEntityReference OwningBusinessUnit
		{
			get
			{
				return ((Microsoft.Xrm.Client.CrmEntityReference)(this.GetAttributeValue<Microsoft.Xrm.Sdk.EntityReference>("owningbusinessunit")));
			}
		}
		
		[Microsoft.Xrm.Sdk.AttributeLogicalName("owningteam")]
		public Microsoft.Xrm.Client.CrmEntityReference OwningTeam
		{
			get
			{
				return ((Microsoft.Xrm.Client.CrmEntityReference)(this.GetAttributeValue<Microsoft.Xrm.Sdk.EntityReference>("owningteam")));
			}
		}
		
		[Microsoft.Xrm.Sdk.AttributeLogicalName("owninguser")]
		public Microsoft.Xrm.Client.CrmEntityReference OwningUser
		{
			get
			{
				return ((Microsoft.Xrm.Client.CrmEntityReference)(this.GetAttributeValue<Microsoft.Xrm.Sdk.EntityReference>("owninguser")));
			}
		}
		
		[Microsoft.Xrm.Sdk.AttributeLogicalName("statecode")]
		public System.Nullable<int> statecode
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<int>>("statecode");
			}
		}
		
		[Microsoft.Xrm.Sdk.AttributeLogicalName("statuscode")]
		public System.Nullable<int> statuscode
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<int>>("statuscode");
			}
			set
			{
				this.SetAttributeValue<Microsoft.Xrm.Sdk.OptionSetValue>("statuscode", "statuscode", value);
			}
		}
		
		[Microsoft.Xrm.Sdk.AttributeLogicalName("timezoneruleversionnumber")]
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
		
		[Microsoft.Xrm.Sdk.AttributeLogicalName("utcconversiontimezonecode")]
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
		
		[Microsoft.Xrm.Sdk.AttributeLogicalName("versionnumber")]
		public System.Nullable<long> VersionNumber
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<long>>("versionnumber");
			}
		}
		
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("adx_website_ActivityPointers")]
		public System.Collections.Generic.IEnumerable<Xrm.ActivityPointer> adx_website_ActivityPointers
		{
			get
			{
				return this.GetRelatedEntities<Xrm.ActivityPointer>("adx_website_ActivityPointers", null);
			}
			set
			{
				this.SetRelatedEntities<Xrm.ActivityPointer>("adx_website_ActivityPointers", "adx_website_ActivityPointers", null, value);
			}
		}
		
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("adx_website_Annotations")]
		public System.Collections.Generic.IEnumerable<Xrm.Annotation> adx_website_Annotations
		{
			get
			{
				return this.GetRelatedEntities<Xrm.Annotation>("adx_website_Annotations", null);
			}
			set
			{
				this.SetRelatedEntities<Xrm.Annotation>("adx_website_Annotations", "adx_website_Annotations", null, value);
			}
		}
		
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("adx_website_Appointments")]
		public System.Collections.Generic.IEnumerable<Xrm.Appointment> adx_website_Appointments
		{
			get
			{
				return this.GetRelatedEntities<Xrm.Appointment>("adx_website_Appointments", null);
			}
			set
			{
				this.SetRelatedEntities<Xrm.Appointment>("adx_website_Appointments", "adx_website_Appointments", null, value);
			}
		}
		
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("adx_website_AsyncOperations")]
		public System.Collections.Generic.IEnumerable<Xrm.AsyncOperation> adx_website_AsyncOperations
		{
			get
			{
				return this.GetRelatedEntities<Xrm.AsyncOperation>("adx_website_AsyncOperations", null);
			}
			set
			{
				this.SetRelatedEntities<Xrm.AsyncOperation>("adx_website_AsyncOperations", "adx_website_AsyncOperations", null, value);
			}
		}
		
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("adx_website_BulkDeleteFailures")]
		public System.Collections.Generic.IEnumerable<Xrm.BulkDeleteFailure> adx_website_BulkDeleteFailures
		{
			get
			{
				return this.GetRelatedEntities<Xrm.BulkDeleteFailure>("adx_website_BulkDeleteFailures", null);
			}
			set
			{
				this.SetRelatedEntities<Xrm.BulkDeleteFailure>("adx_website_BulkDeleteFailures", "adx_website_BulkDeleteFailures", null, value);
			}
		}
		
		/// <summary>
		/// 1:N, 'adx_website_contentsnippet'
		/// </summary
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("adx_website_contentsnippet")]
		public System.Collections.Generic.IEnumerable<Xrm.Adx_contentsnippet> adx_website_contentsnippet
		{
			get
			{
				return this.GetRelatedEntities<Xrm.Adx_contentsnippet>("adx_website_contentsnippet", null);
			}
			set
			{
				this.SetRelatedEntities<Xrm.Adx_contentsnippet>("adx_website_contentsnippet", "adx_website_contentsnippet", null, value);
			}
		}
		
		/// <summary>
		/// 1:N, 'adx_website_DuplicateBaseRecord'
		/// </summary
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("adx_website_DuplicateBaseRecord")]
		public System.Collections.Generic.IEnumerable<Xrm.DuplicateRecord> adx_website_DuplicateBaseRecord
		{
			get
			{
				return this.GetRelatedEntities<Xrm.DuplicateRecord>("adx_website_DuplicateBaseRecord", null);
			}
			set
			{
				this.SetRelatedEntities<Xrm.DuplicateRecord>("adx_website_DuplicateBaseRecord", "adx_website_DuplicateBaseRecord", null, value);
			}
		}
		
		/// <summary>
		/// 1:N, 'adx_website_DuplicateMatchingRecord'
		/// </summary
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("adx_website_DuplicateMatchingRecord")]
		public System.Collections.Generic.IEnumerable<Xrm.DuplicateRecord> adx_website_DuplicateMatchingRecord
		{
			get
			{
				return this.GetRelatedEntities<Xrm.DuplicateRecord>("adx_website_DuplicateMatchingRecord", null);
			}
			set
			{
				this.SetRelatedEntities<Xrm.DuplicateRecord>("adx_website_DuplicateMatchingRecord", "adx_website_DuplicateMatchingRecord", null, value);
			}
		}
		
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("adx_website_Emails")]
		public System.Collections.Generic.IEnumerable<Xrm.Email> adx_website_Emails
		{
			get
			{
				return this.GetRelatedEntities<Xrm.Email>("adx_website_Emails", null);
			}
			set
			{
				this.SetRelatedEntities<Xrm.Email>("adx_website_Emails", "adx_website_Emails", null, value);
			}
		}
		
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("adx_website_Faxes")]
		public System.Collections.Generic.IEnumerable<Xrm.Fax> adx_website_Faxes
		{
			get
			{
				return this.GetRelatedEntities<Xrm.Fax>("adx_website_Faxes", null);
			}
			set
			{
				this.SetRelatedEntities<Xrm.Fax>("adx_website_Faxes", "adx_website_Faxes", null, value);
			}
		}
		
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("adx_website_Letters")]
		public System.Collections.Generic.IEnumerable<Xrm.Letter> adx_website_Letters
		{
			get
			{
				return this.GetRelatedEntities<Xrm.Letter>("adx_website_Letters", null);
			}
			set
			{
				this.SetRelatedEntities<Xrm.Letter>("adx_website_Letters", "adx_website_Letters", null, value);
			}
		}
		
		/// <summary>
		/// 1:N, 'adx_website_pagetemplate'
		/// </summary
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("adx_website_pagetemplate")]
		public System.Collections.Generic.IEnumerable<Xrm.Adx_pagetemplate> adx_website_pagetemplate
		{
			get
			{
				return this.GetRelatedEntities<Xrm.Adx_pagetemplate>("adx_website_pagetemplate", null);
			}
			set
			{
				this.SetRelatedEntities<Xrm.Adx_pagetemplate>("adx_website_pagetemplate", "adx_website_pagetemplate", null, value);
			}
		}
		
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("adx_website_PhoneCalls")]
		public System.Collections.Generic.IEnumerable<Xrm.PhoneCall> adx_website_PhoneCalls
		{
			get
			{
				return this.GetRelatedEntities<Xrm.PhoneCall>("adx_website_PhoneCalls", null);
			}
			set
			{
				this.SetRelatedEntities<Xrm.PhoneCall>("adx_website_PhoneCalls", "adx_website_PhoneCalls", null, value);
			}
		}
		
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("adx_website_PrincipalObjectAttributeAccesses")]
		public System.Collections.Generic.IEnumerable<Xrm.PrincipalObjectAttributeAccess> adx_website_PrincipalObjectAttributeAccesses
		{
			get
			{
				return this.GetRelatedEntities<Xrm.PrincipalObjectAttributeAccess>("adx_website_PrincipalObjectAttributeAccesses", null);
			}
			set
			{
				this.SetRelatedEntities<Xrm.PrincipalObjectAttributeAccess>("adx_website_PrincipalObjectAttributeAccesses", "adx_website_PrincipalObjectAttributeAccesses", null, value);
			}
		}
		
		/// <summary>
		/// 1:N, 'adx_website_ProcessSession'
		/// </summary
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("adx_website_ProcessSession")]
		public System.Collections.Generic.IEnumerable<Xrm.ProcessSession> adx_website_ProcessSession
		{
			get
			{
				return this.GetRelatedEntities<Xrm.ProcessSession>("adx_website_ProcessSession", null);
			}
			set
			{
				this.SetRelatedEntities<Xrm.ProcessSession>("adx_website_ProcessSession", "adx_website_ProcessSession", null, value);
			}
		}
		
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("adx_website_RecurringAppointmentMasters")]
		public System.Collections.Generic.IEnumerable<Xrm.RecurringAppointmentMaster> adx_website_RecurringAppointmentMasters
		{
			get
			{
				return this.GetRelatedEntities<Xrm.RecurringAppointmentMaster>("adx_website_RecurringAppointmentMasters", null);
			}
			set
			{
				this.SetRelatedEntities<Xrm.RecurringAppointmentMaster>("adx_website_RecurringAppointmentMasters", "adx_website_RecurringAppointmentMasters", null, value);
			}
		}
		
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("adx_website_ServiceAppointments")]
		public System.Collections.Generic.IEnumerable<Xrm.ServiceAppointment> adx_website_ServiceAppointments
		{
			get
			{
				return this.GetRelatedEntities<Xrm.ServiceAppointment>("adx_website_ServiceAppointments", null);
			}
			set
			{
				this.SetRelatedEntities<Xrm.ServiceAppointment>("adx_website_ServiceAppointments", "adx_website_ServiceAppointments", null, value);
			}
		}
		
		/// <summary>
		/// 1:N, 'adx_website_sitemarker'
		/// </summary
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("adx_website_sitemarker")]
		public System.Collections.Generic.IEnumerable<Xrm.Adx_sitemarker> adx_website_sitemarker
		{
			get
			{
				return this.GetRelatedEntities<Xrm.Adx_sitemarker>("adx_website_sitemarker", null);
			}
			set
			{
				this.SetRelatedEntities<Xrm.Adx_sitemarker>("adx_website_sitemarker", "adx_website_sitemarker", null, value);
			}
		}
		
		/// <summary>
		/// 1:N, 'adx_website_sitesetting'
		/// </summary
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("adx_website_sitesetting")]
		public System.Collections.Generic.IEnumerable<Xrm.Adx_sitesetting> adx_website_sitesetting
		{
			get
			{
				return this.GetRelatedEntities<Xrm.Adx_sitesetting>("adx_website_sitesetting", null);
			}
			set
			{
				this.SetRelatedEntities<Xrm.Adx_sitesetting>("adx_website_sitesetting", "adx_website_sitesetting", null, value);
			}
		}
		
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("adx_website_Tasks")]
		public System.Collections.Generic.IEnumerable<Xrm.Task> adx_website_Tasks
		{
			get
			{
				return this.GetRelatedEntities<Xrm.Task>("adx_website_Tasks", null);
			}
			set
			{
				this.SetRelatedEntities<Xrm.Task>("adx_website_Tasks", "adx_website_Tasks", null, value);
			}
		}
		
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("adx_website_UserEntityInstanceDatas")]
		public System.Collections.Generic.IEnumerable<Xrm.UserEntityInstanceData> adx_website_UserEntityInstanceDatas
		{
			get
			{
				return this.GetRelatedEntities<Xrm.UserEntityInstanceData>("adx_website_UserEntityInstanceDatas", null);
			}
			set
			{
				this.SetRelatedEntities<Xrm.UserEntityInstanceData>("adx_website_UserEntityInstanceDatas", "adx_website_UserEntityInstanceDatas", null, value);
			}
		}
		
		/// <summary>
		/// 1:N, 'adx_website_webfile'
		/// </summary
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("adx_website_webfile")]
		public System.Collections.Generic.IEnumerable<Xrm.Adx_webfile> adx_website_webfile
		{
			get
			{
				return this.GetRelatedEntities<Xrm.Adx_webfile>("adx_website_webfile", null);
			}
			set
			{
				this.SetRelatedEntities<Xrm.Adx_webfile>("adx_website_webfile", "adx_website_webfile", null, value);
			}
		}
		
		/// <summary>
		/// 1:N, 'adx_website_weblinkset'
		/// </summary
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("adx_website_weblinkset")]
		public System.Collections.Generic.IEnumerable<Xrm.Adx_weblinkset> adx_website_weblinkset
		{
			get
			{
				return this.GetRelatedEntities<Xrm.Adx_weblinkset>("adx_website_weblinkset", null);
			}
			set
			{
				this.SetRelatedEntities<Xrm.Adx_weblinkset>("adx_website_weblinkset", "adx_website_weblinkset", null, value);
			}
		}
		
		/// <summary>
		/// 1:N, 'adx_website_webpage'
		/// </summary
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("adx_website_webpage")]
		public System.Collections.Generic.IEnumerable<Xrm.Adx_webpage> adx_website_webpage
		{
			get
			{
				return this.GetRelatedEntities<Xrm.Adx_webpage>("adx_website_webpage", null);
			}
			set
			{
				this.SetRelatedEntities<Xrm.Adx_webpage>("adx_website_webpage", "adx_website_webpage", null, value);
			}
		}
		
		/// <summary>
		/// 1:N, 'adx_website_webrole'
		/// </summary
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("adx_website_webrole")]
		public System.Collections.Generic.IEnumerable<Xrm.Adx_webrole> adx_website_webrole
		{
			get
			{
				return this.GetRelatedEntities<Xrm.Adx_webrole>("adx_website_webrole", null);
			}
			set
			{
				this.SetRelatedEntities<Xrm.Adx_webrole>("adx_website_webrole", "adx_website_webrole", null, value);
			}
		}
		
		/// <summary>
		/// N:N, 'adx_website_list'
		/// </summary
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("adx_website_list")]
		public System.Collections.Generic.IEnumerable<Xrm.List> adx_website_list
		{
			get
			{
				return this.GetRelatedEntities<Xrm.List>("adx_website_list", null);
			}
			set
			{
				this.SetRelatedEntities<Xrm.List>("adx_website_list", "adx_website_list", null, value);
			}
		}
		
		/// <summary>
		/// 1:N, 'adx_website_sponsor'
		/// </summary
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("adx_website_sponsor")]
		public System.Collections.Generic.IEnumerable<Xrm.Account> adx_website_sponsor
		{
			get
			{
				return this.GetRelatedEntities<Xrm.Account>("adx_website_sponsor", null);
			}
			set
			{
				this.SetRelatedEntities<Xrm.Account>("adx_website_sponsor", "adx_website_sponsor", null, value);
			}
		}
		
		/// <summary>
		/// N:1, 'business_unit_adx_website'
		/// </summary
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("business_unit_adx_website"), Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("owningbusinessunit")]
		public Xrm.BusinessUnit business_unit_adx_website
		{
			get
			{
				return this.GetRelatedEntity<Xrm.BusinessUnit>("business_unit_adx_website", null);
			}
		}
		
		/// <summary>
		/// N:1, 'lk_adx_website_createdby'
		/// </summary
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("lk_adx_website_createdby"), Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("createdby")]
		public Xrm.SystemUser lk_adx_website_createdby
		{
			get
			{
				return this.GetRelatedEntity<Xrm.SystemUser>("lk_adx_website_createdby", null);
			}
		}
		
		/// <summary>
		/// N:1, 'lk_adx_website_createdonbehalfby'
		/// </summary
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("lk_adx_website_createdonbehalfby"), Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("createdonbehalfby")]
		public Xrm.SystemUser lk_adx_website_createdonbehalfby
		{
			get
			{
				return this.GetRelatedEntity<Xrm.SystemUser>("lk_adx_website_createdonbehalfby", null);
			}
		}
		
		/// <summary>
		/// N:1, 'lk_adx_website_modifiedby'
		/// </summary
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("lk_adx_website_modifiedby"), Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("modifiedby")]
		public Xrm.SystemUser lk_adx_website_modifiedby
		{
			get
			{
				return this.GetRelatedEntity<Xrm.SystemUser>("lk_adx_website_modifiedby", null);
			}
		}
		
		/// <summary>
		/// N:1, 'lk_adx_website_modifiedonbehalfby'
		/// </summary
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("lk_adx_website_modifiedonbehalfby"), Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("modifiedonbehalfby")]
		public Xrm.SystemUser lk_adx_website_modifiedonbehalfby
		{
			get
			{
				return this.GetRelatedEntity<Xrm.SystemUser>("lk_adx_website_modifiedonbehalfby", null);
			}
		}
		
		/// <summary>
		/// N:1, 'team_adx_website'
		/// </summary
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("team_adx_website"), Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("owningteam")]
		public Xrm.Team team_adx_website
		{
			get
			{
				return this.GetRelatedEntity<Xrm.Team>("team_adx_website", null);
			}
		}
		
		/// <summary>
		/// N:1, 'user_adx_website'
		/// </summary
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("user_adx_website"), Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("owninguser")]
		public Xrm.SystemUser user_adx_website
		{
			get
			{
				return this.GetRelatedEntity<Xrm.SystemUser>("user_adx_website", null);
			}
		}
	}
}
