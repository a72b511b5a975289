using System;
using System.Collections.Generic;
using System.Data.Services;
using System.Data.Services.Common;
using Microsoft.Xrm.Client;
using Microsoft.Xrm.Sdk;
using Microsoft.Xrm.Sdk.Client;
using Microsoft.Xrm.Sdk.Messages;
using Microsoft.Xrm.Sdk.Query;

#pragma warning disable 1591
namespace Xrm
{	
	[Microsoft.Xrm.Sdk.Client.EntityLogicalName("adx_webpage")]
	[DataServiceKey("Id")]
	[System.Data.Services.IgnorePropertiesAttribute(new string[] {
			"Item",
			"Attributes",
			"EntityState",
			"FormattedValues",
			"RelatedEntities",
			"ExtensionData" })]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "5.0.9688.583")]
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Client.Metadata.Entity("Adx_webpageSet")]
	public class Adx_webpage : CrmEntity
	{
		public const string EntityLogicalName = "adx_webpage";
		
		public const int EntityTypeCode = 10008;
    	
		public Adx_webpage() : 
				base(EntityLogicalName)
		{
		}
		
		[AttributeLogicalName("adx_authorid")]
		public CrmEntityReference adx_authorid
		{
			get
			{
				return (CrmEntityReference)this.GetAttributeValue<EntityReference>("adx_authorid");
			}
			set
			{
				this.SetAttributeValue<EntityReference>("adx_authorid", "adx_authorid", value);
			}
		}
		
		[AttributeLogicalName("adx_category")]
		public int? Adx_Category
		{
			get
			{
				return this.GetAttributeValue<int?>("adx_category");
			}
			set
			{
				this.SetAttributeValue<OptionSetValue>("Adx_Category", "adx_category", value);
			}
		}
		
		[AttributeLogicalName("adx_copy")]
		public string Adx_Copy
		{
			get
			{
				return this.GetAttributeValue<string>("adx_copy");
			}
			set
			{
				this.SetAttributeValue<string>("Adx_Copy", "adx_copy", value);
			}
		}
		
		[AttributeLogicalName("adx_createdbyipaddress")]
		public string Adx_createdbyipaddress
		{
			get
			{
				return this.GetAttributeValue<string>("adx_createdbyipaddress");
			}
			set
			{
				this.SetAttributeValue<string>("Adx_createdbyipaddress", "adx_createdbyipaddress", value);
			}
		}
		
		[AttributeLogicalName("adx_createdbyusername")]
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
		
		[AttributeLogicalName("adx_displaydate")]
		public System.DateTime? Adx_DisplayDate
		{
			get
			{
				return this.GetAttributeValue<DateTime?>("adx_displaydate");
			}
			set
			{
				this.SetAttributeValue<DateTime?>("Adx_DisplayDate", "adx_displaydate", value);
			}
		}
		
		[AttributeLogicalName("adx_displayorder")]
		public int? Adx_DisplayOrder
		{
			get
			{
				return this.GetAttributeValue<int?>("adx_displayorder");
			}
			set
			{
				this.SetAttributeValue<int?>("Adx_DisplayOrder", "adx_displayorder", value);
			}
		}
		
		[AttributeLogicalName("adx_hiddenfromsitemap")]
		public bool? Adx_HiddenFromSitemap
		{
			get
			{
				return this.GetAttributeValue<bool?>("adx_hiddenfromsitemap");
			}
			set
			{
				this.SetAttributeValue<bool?>("Adx_HiddenFromSitemap", "adx_hiddenfromsitemap", value);
			}
		}
		
		[AttributeLogicalName("adx_modifiedbyipaddress")]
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
		
		[AttributeLogicalName("adx_modifiedbyusername")]
		public string Adx_ModifiedByUsername
		{
			get
			{
				return this.GetAttributeValue<string>("adx_modifiedbyusername");
			}
			set
			{
				this.SetAttributeValue<string>("Adx_ModifiedByUsername", "adx_modifiedbyusername", value);
			}
		}
		
		[AttributeLogicalName("adx_name")]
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
		
		[AttributeLogicalName("adx_pagetemplateid")]
		public CrmEntityReference adx_pagetemplateid
		{
			get
			{
				return (CrmEntityReference)this.GetAttributeValue<EntityReference>("adx_pagetemplateid");
			}
			set
			{
				this.SetAttributeValue<EntityReference>("adx_pagetemplateid", "adx_pagetemplateid", value);
			}
		}
		
		[AttributeLogicalName("adx_parentpageid")]
		public CrmEntityReference adx_parentpageid
		{
			get
			{
				return (CrmEntityReference)this.GetAttributeValue<EntityReference>("adx_parentpageid");
			}
			set
			{
				this.SetAttributeValue<EntityReference>("adx_parentpageid", "adx_parentpageid", value);
			}
		}
		
		[AttributeLogicalName("adx_partialurl")]
		public string Adx_PartialUrl
		{
			get
			{
				return this.GetAttributeValue<string>("adx_partialurl");
			}
			set
			{
				this.SetAttributeValue<string>("Adx_PartialUrl", "adx_partialurl", value);
			}
		}
		
		[AttributeLogicalName("adx_subjectid")]
		public CrmEntityReference adx_subjectid
		{
			get
			{
				return (CrmEntityReference)this.GetAttributeValue<EntityReference>("adx_subjectid");
			}
			set
			{
				this.SetAttributeValue<EntityReference>("adx_subjectid", "adx_subjectid", value);
			}
		}
		
		[AttributeLogicalName("adx_summary")]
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
		
		[AttributeLogicalName("adx_title")]
		public string Adx_Title
		{
			get
			{
				return this.GetAttributeValue<string>("adx_title");
			}
			set
			{
				this.SetAttributeValue<string>("Adx_Title", "adx_title", value);
			}
		}
		
		[AttributeLogicalName("adx_webpageid")]
		public System.Guid? Adx_webpageId
		{
			get
			{
				return this.GetAttributeValue<Guid?>("adx_webpageid");
			}
			set
			{
				this.SetPrimaryIdAttributeValue<Guid?>("Adx_webpageId", "adx_webpageid", value);
			}
		}
		
		[AttributeLogicalName("adx_webpageid")]
		public override System.Guid Id
		{
			get
			{
				return base.Id;
			}
			set
			{
				Adx_webpageId = value;
			}
		}
		
		[AttributeLogicalName("adx_websiteid")]
		public CrmEntityReference adx_websiteid
		{
			get
			{
				return (CrmEntityReference)this.GetAttributeValue<EntityReference>("adx_websiteid");
			}
			set
			{
				this.SetAttributeValue<EntityReference>("adx_websiteid", "adx_websiteid", value);
			}
		}
		
		[AttributeLogicalName("createdby")]
		public CrmEntityReference CreatedBy
		{
			get
			{
				return (CrmEntityReference)this.GetAttributeValue<EntityReference>("createdby");
			}
		}
		
		[AttributeLogicalName("createdon")]
		public System.DateTime? CreatedOn
		{
			get
			{
				return this.GetAttributeValue<DateTime?>("createdon");
			}
		}
		
		[AttributeLogicalName("createdonbehalfby")]
		public CrmEntityReference CreatedOnBehalfBy
		{
			get
			{
				return (CrmEntityReference)this.GetAttributeValue<EntityReference>("createdonbehalfby");
			}
		}
		
		[AttributeLogicalName("importsequencenumber")]
		public int? ImportSequenceNumber
		{
			get
			{
				return this.GetAttributeValue<int?>("importsequencenumber");
			}
			set
			{
				this.SetAttributeValue<int?>("ImportSequenceNumber", "importsequencenumber", value);
			}
		}
		
		[AttributeLogicalName("modifiedby")]
		public CrmEntityReference ModifiedBy
		{
			get
			{
				return (CrmEntityReference)this.GetAttributeValue<EntityReference>("modifiedby");
			}
		}
		
		[AttributeLogicalName("modifiedon")]
		public System.DateTime? ModifiedOn
		{
			get
			{
				return this.GetAttributeValue<DateTime?>("modifiedon");
			}
		}
		
		[AttributeLogicalName("modifiedonbehalfby")]
		public CrmEntityReference ModifiedOnBehalfBy
		{
			get
			{
				return (CrmEntityReference)this.GetAttributeValue<EntityReference>("modifiedonbehalfby");
			}
		}

		[AttributeLogicalName("overriddencreatedon")]
		public System.DateTime? OverriddenCreatedOn
		{
			get
			{
				return this.GetAttributeValue<DateTime?>("overriddencreatedon");
			}
			set
			{
				this.SetAttributeValue<DateTime?>("OverriddenCreatedOn", "overriddencreatedon", value);
			}
		}
		
		[AttributeLogicalName("ownerid")]
		public CrmEntityReference OwnerId
		{
			get
			{
				return (CrmEntityReference)this.GetAttributeValue<EntityReference>("ownerid");
			}
			set
			{
				this.SetAttributeValue<EntityReference>("OwnerId", "ownerid", value);
			}
		}
		
		[AttributeLogicalName("owningbusinessunit")]
		public CrmEntityReference OwningBusinessUnit
		{
			get
			{
				return (CrmEntityReference)this.GetAttributeValue<EntityReference>("owningbusinessunit");
			}
		}
		
		[AttributeLogicalName("owningteam")]
		public CrmEntityReference OwningTeam
		{
			get
			{
				return (CrmEntityReference)this.GetAttributeValue<EntityReference>("owningteam");
			}
		}
		
		[AttributeLogicalName("owninguser")]
		public CrmEntityReference OwningUser
		{
			get
			{
				return (CrmEntityReference)this.GetAttributeValue<EntityReference>("owninguser");
			}
		}
		
		[AttributeLogicalName("statecode")]
		public int? statecode
		{
			get
			{
				return this.GetAttributeValue<int?>("statecode");
			}
		}
		
		[AttributeLogicalName("statuscode")]
		public int? statuscode
		{
			get
			{
				return this.GetAttributeValue<int?>("statuscode");
			}
			set
			{
				this.SetAttributeValue<OptionSetValue>("statuscode", "statuscode", value);
			}
		}
		
		[AttributeLogicalName("timezoneruleversionnumber")]
		public int? TimeZoneRuleVersionNumber
		{
			get
			{
				return this.GetAttributeValue<int?>("timezoneruleversionnumber");
			}
			set
			{
				this.SetAttributeValue<int?>("TimeZoneRuleVersionNumber", "timezoneruleversionnumber", value);
			}
		}
		
		[AttributeLogicalName("utcconversiontimezonecode")]
		public int? UTCConversionTimeZoneCode
		{
			get
			{
				return this.GetAttributeValue<int?>("utcconversiontimezonecode");
			}
			set
			{
				this.SetAttributeValue<int?>("UTCConversionTimeZoneCode", "utcconversiontimezonecode", value);
			}
		}

		[AttributeLogicalName("versionnumber")]
		public long? VersionNumber
		{
			get
			{
				return this.GetAttributeValue<long?>("versionnumber");
			}
		}
		
		[RelationshipSchemaName("adx_webpage_ActivityPointers")]
		public System.Collections.Generic.IEnumerable<ActivityPointer> adx_webpage_ActivityPointers
		{
			get
			{
				return this.GetRelatedEntities<ActivityPointer>("adx_webpage_ActivityPointers", null);
			}
			set
			{
				this.SetRelatedEntities<ActivityPointer>("adx_webpage_ActivityPointers", "adx_webpage_ActivityPointers", null, value);
			}
		}
		
		[RelationshipSchemaName("adx_webpage_Annotations")]
		public System.Collections.Generic.IEnumerable<Annotation> adx_webpage_Annotations
		{
			get
			{
				return this.GetRelatedEntities<Annotation>("adx_webpage_Annotations", null);
			}
			set
			{
				this.SetRelatedEntities<Annotation>("adx_webpage_Annotations", "adx_webpage_Annotations", null, value);
			}
		}
		
		[RelationshipSchemaName("adx_webpage_Appointments")]
		public System.Collections.Generic.IEnumerable<Appointment> adx_webpage_Appointments
		{
			get
			{
				return this.GetRelatedEntities<Appointment>("adx_webpage_Appointments", null);
			}
			set
			{
				this.SetRelatedEntities<Appointment>("adx_webpage_Appointments", "adx_webpage_Appointments", null, value);
			}
		}
		
		[RelationshipSchemaName("adx_webpage_AsyncOperations")]
		public System.Collections.Generic.IEnumerable<AsyncOperation> adx_webpage_AsyncOperations
		{
			get
			{
				return this.GetRelatedEntities<AsyncOperation>("adx_webpage_AsyncOperations", null);
			}
			set
			{
				this.SetRelatedEntities<AsyncOperation>("adx_webpage_AsyncOperations", "adx_webpage_AsyncOperations", null, value);
			}
		}
		
		[RelationshipSchemaName("adx_webpage_BulkDeleteFailures")]
		public System.Collections.Generic.IEnumerable<BulkDeleteFailure> adx_webpage_BulkDeleteFailures
		{
			get
			{
				return this.GetRelatedEntities<BulkDeleteFailure>("adx_webpage_BulkDeleteFailures", null);
			}
			set
			{
				this.SetRelatedEntities<BulkDeleteFailure>("adx_webpage_BulkDeleteFailures", "adx_webpage_BulkDeleteFailures", null, value);
			}
		}
		
		[RelationshipSchemaName("adx_webpage_Emails")]
		public System.Collections.Generic.IEnumerable<Email> adx_webpage_Emails
		{
			get
			{
				return this.GetRelatedEntities<Email>("adx_webpage_Emails", null);
			}
			set
			{
				this.SetRelatedEntities<Email>("adx_webpage_Emails", "adx_webpage_Emails", null, value);
			}
		}
		
		[RelationshipSchemaName("adx_webpage_Faxes")]
		public System.Collections.Generic.IEnumerable<Fax> adx_webpage_Faxes
		{
			get
			{
				return this.GetRelatedEntities<Fax>("adx_webpage_Faxes", null);
			}
			set
			{
				this.SetRelatedEntities<Fax>("adx_webpage_Faxes", "adx_webpage_Faxes", null, value);
			}
		}
		
		[RelationshipSchemaName("adx_webpage_Letters")]
		public System.Collections.Generic.IEnumerable<Letter> adx_webpage_Letters
		{
			get
			{
				return this.GetRelatedEntities<Letter>("adx_webpage_Letters", null);
			}
			set
			{
				this.SetRelatedEntities<Letter>("adx_webpage_Letters", "adx_webpage_Letters", null, value);
			}
		}
		
		[RelationshipSchemaName("adx_webpage_PhoneCalls")]
		public System.Collections.Generic.IEnumerable<PhoneCall> adx_webpage_PhoneCalls
		{
			get
			{
				return this.GetRelatedEntities<PhoneCall>("adx_webpage_PhoneCalls", null);
			}
			set
			{
				this.SetRelatedEntities<PhoneCall>("adx_webpage_PhoneCalls", "adx_webpage_PhoneCalls", null, value);
			}
		}
		
		[RelationshipSchemaName("adx_webpage_PrincipalObjectAttributeAccesses")]
		public System.Collections.Generic.IEnumerable<PrincipalObjectAttributeAccess> adx_webpage_PrincipalObjectAttributeAccesses
		{
			get
			{
				return this.GetRelatedEntities<PrincipalObjectAttributeAccess>("adx_webpage_PrincipalObjectAttributeAccesses", null);
			}
			set
			{
				this.SetRelatedEntities<PrincipalObjectAttributeAccess>("adx_webpage_PrincipalObjectAttributeAccesses", "adx_webpage_PrincipalObjectAttributeAccesses", null, value);
			}
		}
		
		[RelationshipSchemaName("adx_webpage_ProcessSession")]
		public System.Collections.Generic.IEnumerable<ProcessSession> adx_webpage_ProcessSession
		{
			get
			{
				return this.GetRelatedEntities<ProcessSession>("adx_webpage_ProcessSession", null);
			}
			set
			{
				this.SetRelatedEntities<ProcessSession>("adx_webpage_ProcessSession", "adx_webpage_ProcessSession", null, value);
			}
		}
		
		[RelationshipSchemaName("adx_webpage_RecurringAppointmentMasters")]
		public System.Collections.Generic.IEnumerable<RecurringAppointmentMaster> adx_webpage_RecurringAppointmentMasters
		{
			get
			{
				return this.GetRelatedEntities<RecurringAppointmentMaster>("adx_webpage_RecurringAppointmentMasters", null);
			}
			set
			{
				this.SetRelatedEntities<RecurringAppointmentMaster>("adx_webpage_RecurringAppointmentMasters", "adx_webpage_RecurringAppointmentMasters", null, value);
			}
		}
		
		[RelationshipSchemaName("adx_webpage_ServiceAppointments")]
		public System.Collections.Generic.IEnumerable<ServiceAppointment> adx_webpage_ServiceAppointments
		{
			get
			{
				return this.GetRelatedEntities<ServiceAppointment>("adx_webpage_ServiceAppointments", null);
			}
			set
			{
				this.SetRelatedEntities<ServiceAppointment>("adx_webpage_ServiceAppointments", "adx_webpage_ServiceAppointments", null, value);
			}
		}
		
		[RelationshipSchemaName("adx_webpage_sitemarker")]
		public System.Collections.Generic.IEnumerable<Adx_sitemarker> adx_webpage_sitemarker
		{
			get
			{
				return this.GetRelatedEntities<Adx_sitemarker>("adx_webpage_sitemarker", null);
			}
			set
			{
				this.SetRelatedEntities<Adx_sitemarker>("adx_webpage_sitemarker", "adx_webpage_sitemarker", null, value);
			}
		}
		
		[RelationshipSchemaName("adx_webpage_Tasks")]
		public System.Collections.Generic.IEnumerable<Task> adx_webpage_Tasks
		{
			get
			{
				return this.GetRelatedEntities<Task>("adx_webpage_Tasks", null);
			}
			set
			{
				this.SetRelatedEntities<Task>("adx_webpage_Tasks", "adx_webpage_Tasks", null, value);
			}
		}
		
		[RelationshipSchemaName("adx_webpage_UserEntityInstanceDatas")]
		public System.Collections.Generic.IEnumerable<UserEntityInstanceData> adx_webpage_UserEntityInstanceDatas
		{
			get
			{
				return this.GetRelatedEntities<UserEntityInstanceData>("adx_webpage_UserEntityInstanceDatas", null);
			}
			set
			{
				this.SetRelatedEntities<UserEntityInstanceData>("adx_webpage_UserEntityInstanceDatas", "adx_webpage_UserEntityInstanceDatas", null, value);
			}
		}
		
		[RelationshipSchemaName("adx_webpage_webfile")]
		public System.Collections.Generic.IEnumerable<Adx_webfile> adx_webpage_webfile
		{
			get
			{
				return this.GetRelatedEntities<Adx_webfile>("adx_webpage_webfile", null);
			}
			set
			{
				this.SetRelatedEntities<Adx_webfile>("adx_webpage_webfile", "adx_webpage_webfile", null, value);
			}
		}
		
		[RelationshipSchemaName("adx_webpage_weblink")]
		public System.Collections.Generic.IEnumerable<Adx_weblink> adx_webpage_weblink
		{
			get
			{
				return this.GetRelatedEntities<Adx_weblink>("adx_webpage_weblink", null);
			}
			set
			{
				this.SetRelatedEntities<Adx_weblink>("adx_webpage_weblink", "adx_webpage_weblink", null, value);
			}
		}
		
		[RelationshipSchemaName("adx_webpage_webpage", EntityRole.Referenced)]
		public System.Collections.Generic.IEnumerable<Xrm.Adx_webpage> Referencedadx_webpage_webpage
		{
			get
			{
				return this.GetRelatedEntities<Xrm.Adx_webpage>("adx_webpage_webpage", EntityRole.Referenced);
			}
			set
			{
				this.SetRelatedEntities<Xrm.Adx_webpage>("Referencedadx_webpage_webpage", "adx_webpage_webpage", EntityRole.Referenced, value);
			}
		}
		
		[AttributeLogicalName("adx_authorid"), RelationshipSchemaName("adx_contact_webpage")]
		public Xrm.Contact adx_contact_webpage
		{
			get
			{
				return this.GetRelatedEntity<Xrm.Contact>("adx_contact_webpage", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.Contact>("adx_contact_webpage", "adx_contact_webpage", null, value);
			}
		}
		
		[AttributeLogicalName("adx_pagetemplateid"), RelationshipSchemaName("adx_pagetemplate_webpage")]
		public Xrm.Adx_pagetemplate adx_pagetemplate_webpage
		{
			get
			{
				return this.GetRelatedEntity<Xrm.Adx_pagetemplate>("adx_pagetemplate_webpage", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.Adx_pagetemplate>("adx_pagetemplate_webpage", "adx_pagetemplate_webpage", null, value);
			}
		}
		
		[AttributeLogicalName("adx_subjectid"), RelationshipSchemaName("adx_subject_webpage")]
		public Xrm.Subject adx_subject_webpage
		{
			get
			{
				return this.GetRelatedEntity<Xrm.Subject>("adx_subject_webpage", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.Subject>("adx_subject_webpage", "adx_subject_webpage", null, value);
			}
		}
		
		[AttributeLogicalName("adx_parentpageid"), RelationshipSchemaName("adx_webpage_webpage", EntityRole.Referencing)]
		public Xrm.Adx_webpage Referencingadx_webpage_webpage
		{
			get
			{
				return this.GetRelatedEntity<Xrm.Adx_webpage>("adx_webpage_webpage", EntityRole.Referencing);
			}
			set
			{
				this.SetRelatedEntity<Xrm.Adx_webpage>("Referencingadx_webpage_webpage", "adx_webpage_webpage", EntityRole.Referencing, value);
			}
		}
		
		[AttributeLogicalName("adx_websiteid"), RelationshipSchemaName("adx_website_webpage")]
		public Xrm.Adx_website adx_website_webpage
		{
			get
			{
				return this.GetRelatedEntity<Xrm.Adx_website>("adx_website_webpage", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.Adx_website>("adx_website_webpage", "adx_website_webpage", null, value);
			}
		}
		
		[AttributeLogicalName("owningbusinessunit"), RelationshipSchemaName("business_unit_adx_webpage")]
		public Xrm.BusinessUnit business_unit_adx_webpage
		{
			get
			{
				return this.GetRelatedEntity<Xrm.BusinessUnit>("business_unit_adx_webpage", null);
			}
		}
		
		[AttributeLogicalName("createdby"), RelationshipSchemaName("lk_adx_webpage_createdby")]
		public Xrm.SystemUser lk_adx_webpage_createdby
		{
			get
			{
				return this.GetRelatedEntity<Xrm.SystemUser>("lk_adx_webpage_createdby", null);
			}
		}
		
		[AttributeLogicalName("createdonbehalfby"), RelationshipSchemaName("lk_adx_webpage_createdonbehalfby")]
		public Xrm.SystemUser lk_adx_webpage_createdonbehalfby
		{
			get
			{
				return this.GetRelatedEntity<Xrm.SystemUser>("lk_adx_webpage_createdonbehalfby", null);
			}
		}
		
		[AttributeLogicalName("modifiedby"), RelationshipSchemaName("lk_adx_webpage_modifiedby")]
		public Xrm.SystemUser lk_adx_webpage_modifiedby
		{
			get
			{
				return this.GetRelatedEntity<Xrm.SystemUser>("lk_adx_webpage_modifiedby", null);
			}
		}
		
		[AttributeLogicalName("modifiedonbehalfby"), RelationshipSchemaName("lk_adx_webpage_modifiedonbehalfby")]
		public Xrm.SystemUser lk_adx_webpage_modifiedonbehalfby
		{
			get
			{
				return this.GetRelatedEntity<Xrm.SystemUser>("lk_adx_webpage_modifiedonbehalfby", null);
			}
		}
		
		[AttributeLogicalName("owningteam"), RelationshipSchemaName("team_adx_webpage")]
		public Xrm.Team team_adx_webpage
		{
			get
			{
				return this.GetRelatedEntity<Xrm.Team>("team_adx_webpage", null);
			}
		}
		
		[AttributeLogicalName("owninguser"), RelationshipSchemaName("user_adx_webpage")]
		public Xrm.SystemUser user_adx_webpage
		{
			get
			{
				return this.GetRelatedEntity<Xrm.SystemUser>("user_adx_webpage", null);
			}
		}
	}
}
#pragma warning restore 1591
