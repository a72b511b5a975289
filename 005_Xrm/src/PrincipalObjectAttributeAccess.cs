using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.CodeDom.Compiler;
using System.Data.Services;
using System.Data.Services.Client;
using System.Data.Services.Common;
using Microsoft.Xrm.Sdk;
using Microsoft.Xrm.Sdk.Client;
using Microsoft.Xrm.Sdk.Messages;
using Microsoft.Xrm.Sdk.Query;
namespace Xrm
{
	#region Entities

	#region PrincipalObjectAttributeAccess

	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("principalobjectattributeaccess")]
	[DataServiceKeyAttribute("Id")]
	[DataContractAttribute()]
	[GeneratedCodeAttribute("CrmSvcUtil", "5.0.9688.583")]
	[Microsoft.Xrm.Client.Metadata.Entity("PrincipalObjectAttributeAccessSet")]
	[IgnoreProperties("Item", "Attributes", "EntityState", "FormattedValues", "RelatedEntities", "ExtensionData")]
	public class PrincipalObjectAttributeAccess : Microsoft.Xrm.Client.CrmEntity
	{

		public PrincipalObjectAttributeAccess():
				base(EntityLogicalName)
		{
		}

		public const string EntityLogicalName = "principalobjectattributeaccess";
		public const int EntityTypeCode = 44;

		[AttributeLogicalNameAttribute("attributeid")]
		public System.Nullable<System.Guid> AttributeId
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<System.Guid>>("attributeid");
			}
			set
			{
				this.SetAttributeValue<System.Nullable<System.Guid>>("AttributeId", "attributeid", value);
			}
		}

		[AttributeLogicalNameAttribute("objectid")]
		public Microsoft.Xrm.Client.CrmEntityReference ObjectId
		{
			get
			{
				return ((Microsoft.Xrm.Client.CrmEntityReference)(this.GetAttributeValue<Microsoft.Xrm.Sdk.EntityReference>("objectid")));
			}
			set
			{
				this.SetAttributeValue<Microsoft.Xrm.Sdk.EntityReference>("ObjectId", "objectid", value);
			}
		}

		[AttributeLogicalNameAttribute("organizationid")]
		public Microsoft.Xrm.Client.CrmEntityReference OrganizationId
		{
			get
			{
				return ((Microsoft.Xrm.Client.CrmEntityReference)(this.GetAttributeValue<Microsoft.Xrm.Sdk.EntityReference>("organizationid")));
			}
		}

		[AttributeLogicalNameAttribute("principalid")]
		public Microsoft.Xrm.Client.CrmEntityReference PrincipalId
		{
			get
			{
				return ((Microsoft.Xrm.Client.CrmEntityReference)(this.GetAttributeValue<Microsoft.Xrm.Sdk.EntityReference>("principalid")));
			}
			set
			{
				this.SetAttributeValue<Microsoft.Xrm.Sdk.EntityReference>("PrincipalId", "principalid", value);
			}
		}

		[AttributeLogicalNameAttribute("principalobjectattributeaccessid")]
		public System.Nullable<System.Guid> PrincipalObjectAttributeAccessId
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<System.Guid>>("principalobjectattributeaccessid");
			}
			set
			{
				this.SetPrimaryIdAttributeValue<System.Nullable<System.Guid>>("PrincipalObjectAttributeAccessId", "principalobjectattributeaccessid", value);
			}
		}
		/// <summary>
		/// Unique identifier of the entity instance
		/// </summary>
		[AttributeLogicalNameAttribute("principalobjectattributeaccessid")]
		public override System.Guid Id
		{
			get
			{
				return base.Id;
			}
			set
			{
				this.PrincipalObjectAttributeAccessId = value;
			}
		}

		[AttributeLogicalNameAttribute("readaccess")]
		public System.Nullable<bool> ReadAccess
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<bool>>("readaccess");
			}
			set
			{
				this.SetAttributeValue<System.Nullable<bool>>("ReadAccess", "readaccess", value);
			}
		}

		[AttributeLogicalNameAttribute("updateaccess")]
		public System.Nullable<bool> UpdateAccess
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<bool>>("updateaccess");
			}
			set
			{
				this.SetAttributeValue<System.Nullable<bool>>("UpdateAccess", "updateaccess", value);
			}
		}

		[AttributeLogicalNameAttribute("versionnumber")]
		public System.Nullable<long> VersionNumber
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<long>>("versionnumber");
			}
		}

		/// <summary>
		/// 1:N, userentityinstancedata_principalobjectattributeaccess
		/// </summary>
		[RelationshipSchemaNameAttribute("userentityinstancedata_principalobjectattributeaccess")]
		public System.Collections.Generic.IEnumerable<Xrm.UserEntityInstanceData> userentityinstancedata_principalobjectattributeaccess
		{
			get
			{
				return this.GetRelatedEntities<Xrm.UserEntityInstanceData>("userentityinstancedata_principalobjectattributeaccess", null);
			}
			set
			{
				this.SetRelatedEntities<Xrm.UserEntityInstanceData>("userentityinstancedata_principalobjectattributeaccess", "userentityinstancedata_principalobjectattributeaccess", null, value);
			}
		}
		
		/// <summary>
		/// N:1, account_principalobjectattributeaccess
		/// </summary>
		[RelationshipSchemaNameAttribute("account_principalobjectattributeaccess"), AttributeLogicalNameAttribute("objectid")]
		public Xrm.Account account_principalobjectattributeaccess
		{
			get
			{
				return this.GetRelatedEntity<Xrm.Account>("account_principalobjectattributeaccess", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.Account>("account_principalobjectattributeaccess", "account_principalobjectattributeaccess", null, value);
			}
		}
		
		/// <summary>
		/// N:1, adx_contentsnippet_PrincipalObjectAttributeAccesses
		/// </summary>
		[RelationshipSchemaNameAttribute("adx_contentsnippet_PrincipalObjectAttributeAccesses"), AttributeLogicalNameAttribute("objectid")]
		public Xrm.Adx_contentsnippet adx_contentsnippet_PrincipalObjectAttributeAccesses
		{
			get
			{
				return this.GetRelatedEntity<Xrm.Adx_contentsnippet>("adx_contentsnippet_PrincipalObjectAttributeAccesses", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.Adx_contentsnippet>("adx_contentsnippet_PrincipalObjectAttributeAccesses", "adx_contentsnippet_PrincipalObjectAttributeAccesses", null, value);
			}
		}
		
		/// <summary>
		/// N:1, adx_pagetemplate_PrincipalObjectAttributeAccesses
		/// </summary>
		[RelationshipSchemaNameAttribute("adx_pagetemplate_PrincipalObjectAttributeAccesses"), AttributeLogicalNameAttribute("objectid")]
		public Xrm.Adx_pagetemplate adx_pagetemplate_PrincipalObjectAttributeAccesses
		{
			get
			{
				return this.GetRelatedEntity<Xrm.Adx_pagetemplate>("adx_pagetemplate_PrincipalObjectAttributeAccesses", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.Adx_pagetemplate>("adx_pagetemplate_PrincipalObjectAttributeAccesses", "adx_pagetemplate_PrincipalObjectAttributeAccesses", null, value);
			}
		}
		
		/// <summary>
		/// N:1, adx_sitemarker_PrincipalObjectAttributeAccesses
		/// </summary>
		[RelationshipSchemaNameAttribute("adx_sitemarker_PrincipalObjectAttributeAccesses"), AttributeLogicalNameAttribute("objectid")]
		public Xrm.Adx_sitemarker adx_sitemarker_PrincipalObjectAttributeAccesses
		{
			get
			{
				return this.GetRelatedEntity<Xrm.Adx_sitemarker>("adx_sitemarker_PrincipalObjectAttributeAccesses", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.Adx_sitemarker>("adx_sitemarker_PrincipalObjectAttributeAccesses", "adx_sitemarker_PrincipalObjectAttributeAccesses", null, value);
			}
		}
		
		/// <summary>
		/// N:1, adx_sitesetting_PrincipalObjectAttributeAccesses
		/// </summary>
		[RelationshipSchemaNameAttribute("adx_sitesetting_PrincipalObjectAttributeAccesses"), AttributeLogicalNameAttribute("objectid")]
		public Xrm.Adx_sitesetting adx_sitesetting_PrincipalObjectAttributeAccesses
		{
			get
			{
				return this.GetRelatedEntity<Xrm.Adx_sitesetting>("adx_sitesetting_PrincipalObjectAttributeAccesses", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.Adx_sitesetting>("adx_sitesetting_PrincipalObjectAttributeAccesses", "adx_sitesetting_PrincipalObjectAttributeAccesses", null, value);
			}
		}
		
		/// <summary>
		/// N:1, adx_webfile_PrincipalObjectAttributeAccesses
		/// </summary>
		[RelationshipSchemaNameAttribute("adx_webfile_PrincipalObjectAttributeAccesses"), AttributeLogicalNameAttribute("objectid")]
		public Xrm.Adx_webfile adx_webfile_PrincipalObjectAttributeAccesses
		{
			get
			{
				return this.GetRelatedEntity<Xrm.Adx_webfile>("adx_webfile_PrincipalObjectAttributeAccesses", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.Adx_webfile>("adx_webfile_PrincipalObjectAttributeAccesses", "adx_webfile_PrincipalObjectAttributeAccesses", null, value);
			}
		}
		
		/// <summary>
		/// N:1, adx_weblink_PrincipalObjectAttributeAccesses
		/// </summary>
		[RelationshipSchemaNameAttribute("adx_weblink_PrincipalObjectAttributeAccesses"), AttributeLogicalNameAttribute("objectid")]
		public Xrm.Adx_weblink adx_weblink_PrincipalObjectAttributeAccesses
		{
			get
			{
				return this.GetRelatedEntity<Xrm.Adx_weblink>("adx_weblink_PrincipalObjectAttributeAccesses", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.Adx_weblink>("adx_weblink_PrincipalObjectAttributeAccesses", "adx_weblink_PrincipalObjectAttributeAccesses", null, value);
			}
		}
		
		/// <summary>
		/// N:1, adx_weblinkset_PrincipalObjectAttributeAccesses
		/// </summary>
		[RelationshipSchemaNameAttribute("adx_weblinkset_PrincipalObjectAttributeAccesses"), AttributeLogicalNameAttribute("objectid")]
		public Xrm.Adx_weblinkset adx_weblinkset_PrincipalObjectAttributeAccesses
		{
			get
			{
				return this.GetRelatedEntity<Xrm.Adx_weblinkset>("adx_weblinkset_PrincipalObjectAttributeAccesses", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.Adx_weblinkset>("adx_weblinkset_PrincipalObjectAttributeAccesses", "adx_weblinkset_PrincipalObjectAttributeAccesses", null, value);
			}
		}
		
		/// <summary>
		/// N:1, adx_webnotificationurl_PrincipalObjectAttributeAccesses
		/// </summary>
		[RelationshipSchemaNameAttribute("adx_webnotificationurl_PrincipalObjectAttributeAccesses"), AttributeLogicalNameAttribute("objectid")]
		public Xrm.adx_webnotificationurl adx_webnotificationurl_PrincipalObjectAttributeAccesses
		{
			get
			{
				return this.GetRelatedEntity<Xrm.adx_webnotificationurl>("adx_webnotificationurl_PrincipalObjectAttributeAccesses", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.adx_webnotificationurl>("adx_webnotificationurl_PrincipalObjectAttributeAccesses", "adx_webnotificationurl_PrincipalObjectAttributeAccesses", null, value);
			}
		}
		
		/// <summary>
		/// N:1, adx_webpage_PrincipalObjectAttributeAccesses
		/// </summary>
		[RelationshipSchemaNameAttribute("adx_webpage_PrincipalObjectAttributeAccesses"), AttributeLogicalNameAttribute("objectid")]
		public Xrm.Adx_webpage adx_webpage_PrincipalObjectAttributeAccesses
		{
			get
			{
				return this.GetRelatedEntity<Xrm.Adx_webpage>("adx_webpage_PrincipalObjectAttributeAccesses", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.Adx_webpage>("adx_webpage_PrincipalObjectAttributeAccesses", "adx_webpage_PrincipalObjectAttributeAccesses", null, value);
			}
		}
		
		/// <summary>
		/// N:1, adx_webrole_PrincipalObjectAttributeAccesses
		/// </summary>
		[RelationshipSchemaNameAttribute("adx_webrole_PrincipalObjectAttributeAccesses"), AttributeLogicalNameAttribute("objectid")]
		public Xrm.Adx_webrole adx_webrole_PrincipalObjectAttributeAccesses
		{
			get
			{
				return this.GetRelatedEntity<Xrm.Adx_webrole>("adx_webrole_PrincipalObjectAttributeAccesses", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.Adx_webrole>("adx_webrole_PrincipalObjectAttributeAccesses", "adx_webrole_PrincipalObjectAttributeAccesses", null, value);
			}
		}
		
		/// <summary>
		/// N:1, adx_website_PrincipalObjectAttributeAccesses
		/// </summary>
		[RelationshipSchemaNameAttribute("adx_website_PrincipalObjectAttributeAccesses"), AttributeLogicalNameAttribute("objectid")]
		public Xrm.Adx_website adx_website_PrincipalObjectAttributeAccesses
		{
			get
			{
				return this.GetRelatedEntity<Xrm.Adx_website>("adx_website_PrincipalObjectAttributeAccesses", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.Adx_website>("adx_website_PrincipalObjectAttributeAccesses", "adx_website_PrincipalObjectAttributeAccesses", null, value);
			}
		}
		
		/// <summary>
		/// N:1, appointment_principalobjectattributeaccess
		/// </summary>
		[RelationshipSchemaNameAttribute("appointment_principalobjectattributeaccess"), AttributeLogicalNameAttribute("objectid")]
		public Xrm.Appointment appointment_principalobjectattributeaccess
		{
			get
			{
				return this.GetRelatedEntity<Xrm.Appointment>("appointment_principalobjectattributeaccess", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.Appointment>("appointment_principalobjectattributeaccess", "appointment_principalobjectattributeaccess", null, value);
			}
		}
		
		/// <summary>
		/// N:1, businessunit_principalobjectattributeaccess
		/// </summary>
		[RelationshipSchemaNameAttribute("businessunit_principalobjectattributeaccess"), AttributeLogicalNameAttribute("objectid")]
		public Xrm.BusinessUnit businessunit_principalobjectattributeaccess
		{
			get
			{
				return this.GetRelatedEntity<Xrm.BusinessUnit>("businessunit_principalobjectattributeaccess", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.BusinessUnit>("businessunit_principalobjectattributeaccess", "businessunit_principalobjectattributeaccess", null, value);
			}
		}
		
		/// <summary>
		/// N:1, campaign_principalobjectattributeaccess
		/// </summary>
		[RelationshipSchemaNameAttribute("campaign_principalobjectattributeaccess"), AttributeLogicalNameAttribute("objectid")]
		public Xrm.Campaign campaign_principalobjectattributeaccess
		{
			get
			{
				return this.GetRelatedEntity<Xrm.Campaign>("campaign_principalobjectattributeaccess", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.Campaign>("campaign_principalobjectattributeaccess", "campaign_principalobjectattributeaccess", null, value);
			}
		}
		
		/// <summary>
		/// N:1, campaignactivity_principalobjectattributeaccess
		/// </summary>
		[RelationshipSchemaNameAttribute("campaignactivity_principalobjectattributeaccess"), AttributeLogicalNameAttribute("objectid")]
		public Xrm.CampaignActivity campaignactivity_principalobjectattributeaccess
		{
			get
			{
				return this.GetRelatedEntity<Xrm.CampaignActivity>("campaignactivity_principalobjectattributeaccess", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.CampaignActivity>("campaignactivity_principalobjectattributeaccess", "campaignactivity_principalobjectattributeaccess", null, value);
			}
		}
		
		/// <summary>
		/// N:1, campaignresponse_principalobjectattributeaccess
		/// </summary>
		[RelationshipSchemaNameAttribute("campaignresponse_principalobjectattributeaccess"), AttributeLogicalNameAttribute("objectid")]
		public Xrm.CampaignResponse campaignresponse_principalobjectattributeaccess
		{
			get
			{
				return this.GetRelatedEntity<Xrm.CampaignResponse>("campaignresponse_principalobjectattributeaccess", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.CampaignResponse>("campaignresponse_principalobjectattributeaccess", "campaignresponse_principalobjectattributeaccess", null, value);
			}
		}
		
		/// <summary>
		/// N:1, competitor_principalobjectattributeaccess
		/// </summary>
		[RelationshipSchemaNameAttribute("competitor_principalobjectattributeaccess"), AttributeLogicalNameAttribute("objectid")]
		public Xrm.Competitor competitor_principalobjectattributeaccess
		{
			get
			{
				return this.GetRelatedEntity<Xrm.Competitor>("competitor_principalobjectattributeaccess", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.Competitor>("competitor_principalobjectattributeaccess", "competitor_principalobjectattributeaccess", null, value);
			}
		}
		
		/// <summary>
		/// N:1, connection_principalobjectattributeaccess
		/// </summary>
		[RelationshipSchemaNameAttribute("connection_principalobjectattributeaccess"), AttributeLogicalNameAttribute("objectid")]
		public Xrm.Connection connection_principalobjectattributeaccess
		{
			get
			{
				return this.GetRelatedEntity<Xrm.Connection>("connection_principalobjectattributeaccess", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.Connection>("connection_principalobjectattributeaccess", "connection_principalobjectattributeaccess", null, value);
			}
		}
		
		/// <summary>
		/// N:1, contact_principalobjectattributeaccess
		/// </summary>
		[RelationshipSchemaNameAttribute("contact_principalobjectattributeaccess"), AttributeLogicalNameAttribute("objectid")]
		public Xrm.Contact contact_principalobjectattributeaccess
		{
			get
			{
				return this.GetRelatedEntity<Xrm.Contact>("contact_principalobjectattributeaccess", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.Contact>("contact_principalobjectattributeaccess", "contact_principalobjectattributeaccess", null, value);
			}
		}
		
		/// <summary>
		/// N:1, contract_principalobjectattributeaccess
		/// </summary>
		[RelationshipSchemaNameAttribute("contract_principalobjectattributeaccess"), AttributeLogicalNameAttribute("objectid")]
		public Xrm.Contract contract_principalobjectattributeaccess
		{
			get
			{
				return this.GetRelatedEntity<Xrm.Contract>("contract_principalobjectattributeaccess", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.Contract>("contract_principalobjectattributeaccess", "contract_principalobjectattributeaccess", null, value);
			}
		}
		
		/// <summary>
		/// N:1, contractdetail_principalobjectattributeaccess
		/// </summary>
		[RelationshipSchemaNameAttribute("contractdetail_principalobjectattributeaccess"), AttributeLogicalNameAttribute("objectid")]
		public Xrm.ContractDetail contractdetail_principalobjectattributeaccess
		{
			get
			{
				return this.GetRelatedEntity<Xrm.ContractDetail>("contractdetail_principalobjectattributeaccess", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.ContractDetail>("contractdetail_principalobjectattributeaccess", "contractdetail_principalobjectattributeaccess", null, value);
			}
		}
		
		/// <summary>
		/// N:1, customeraddress_principalobjectattributeaccess
		/// </summary>
		[RelationshipSchemaNameAttribute("customeraddress_principalobjectattributeaccess"), AttributeLogicalNameAttribute("objectid")]
		public Xrm.CustomerAddress customeraddress_principalobjectattributeaccess
		{
			get
			{
				return this.GetRelatedEntity<Xrm.CustomerAddress>("customeraddress_principalobjectattributeaccess", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.CustomerAddress>("customeraddress_principalobjectattributeaccess", "customeraddress_principalobjectattributeaccess", null, value);
			}
		}
		
		/// <summary>
		/// N:1, email_principalobjectattributeaccess
		/// </summary>
		[RelationshipSchemaNameAttribute("email_principalobjectattributeaccess"), AttributeLogicalNameAttribute("objectid")]
		public Xrm.Email email_principalobjectattributeaccess
		{
			get
			{
				return this.GetRelatedEntity<Xrm.Email>("email_principalobjectattributeaccess", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.Email>("email_principalobjectattributeaccess", "email_principalobjectattributeaccess", null, value);
			}
		}
		
		/// <summary>
		/// N:1, equipment_principalobjectattributeaccess
		/// </summary>
		[RelationshipSchemaNameAttribute("equipment_principalobjectattributeaccess"), AttributeLogicalNameAttribute("objectid")]
		public Xrm.Equipment equipment_principalobjectattributeaccess
		{
			get
			{
				return this.GetRelatedEntity<Xrm.Equipment>("equipment_principalobjectattributeaccess", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.Equipment>("equipment_principalobjectattributeaccess", "equipment_principalobjectattributeaccess", null, value);
			}
		}
		
		/// <summary>
		/// N:1, fax_principalobjectattributeaccess
		/// </summary>
		[RelationshipSchemaNameAttribute("fax_principalobjectattributeaccess"), AttributeLogicalNameAttribute("objectid")]
		public Xrm.Fax fax_principalobjectattributeaccess
		{
			get
			{
				return this.GetRelatedEntity<Xrm.Fax>("fax_principalobjectattributeaccess", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.Fax>("fax_principalobjectattributeaccess", "fax_principalobjectattributeaccess", null, value);
			}
		}
		
		/// <summary>
		/// N:1, goal_principalobjectattributeaccess
		/// </summary>
		[RelationshipSchemaNameAttribute("goal_principalobjectattributeaccess"), AttributeLogicalNameAttribute("objectid")]
		public Xrm.Goal goal_principalobjectattributeaccess
		{
			get
			{
				return this.GetRelatedEntity<Xrm.Goal>("goal_principalobjectattributeaccess", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.Goal>("goal_principalobjectattributeaccess", "goal_principalobjectattributeaccess", null, value);
			}
		}
		
		/// <summary>
		/// N:1, incident_principalobjectattributeaccess
		/// </summary>
		[RelationshipSchemaNameAttribute("incident_principalobjectattributeaccess"), AttributeLogicalNameAttribute("objectid")]
		public Xrm.Incident incident_principalobjectattributeaccess
		{
			get
			{
				return this.GetRelatedEntity<Xrm.Incident>("incident_principalobjectattributeaccess", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.Incident>("incident_principalobjectattributeaccess", "incident_principalobjectattributeaccess", null, value);
			}
		}
		
		/// <summary>
		/// N:1, invoice_principalobjectattributeaccess
		/// </summary>
		[RelationshipSchemaNameAttribute("invoice_principalobjectattributeaccess"), AttributeLogicalNameAttribute("objectid")]
		public Xrm.Invoice invoice_principalobjectattributeaccess
		{
			get
			{
				return this.GetRelatedEntity<Xrm.Invoice>("invoice_principalobjectattributeaccess", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.Invoice>("invoice_principalobjectattributeaccess", "invoice_principalobjectattributeaccess", null, value);
			}
		}
		
		/// <summary>
		/// N:1, invoicedetail_principalobjectattributeaccess
		/// </summary>
		[RelationshipSchemaNameAttribute("invoicedetail_principalobjectattributeaccess"), AttributeLogicalNameAttribute("objectid")]
		public Xrm.InvoiceDetail invoicedetail_principalobjectattributeaccess
		{
			get
			{
				return this.GetRelatedEntity<Xrm.InvoiceDetail>("invoicedetail_principalobjectattributeaccess", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.InvoiceDetail>("invoicedetail_principalobjectattributeaccess", "invoicedetail_principalobjectattributeaccess", null, value);
			}
		}
		
		/// <summary>
		/// N:1, kbarticle_principalobjectattributeaccess
		/// </summary>
		[RelationshipSchemaNameAttribute("kbarticle_principalobjectattributeaccess"), AttributeLogicalNameAttribute("objectid")]
		public Xrm.KbArticle kbarticle_principalobjectattributeaccess
		{
			get
			{
				return this.GetRelatedEntity<Xrm.KbArticle>("kbarticle_principalobjectattributeaccess", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.KbArticle>("kbarticle_principalobjectattributeaccess", "kbarticle_principalobjectattributeaccess", null, value);
			}
		}
		
		/// <summary>
		/// N:1, lead_principalobjectattributeaccess
		/// </summary>
		[RelationshipSchemaNameAttribute("lead_principalobjectattributeaccess"), AttributeLogicalNameAttribute("objectid")]
		public Xrm.Lead lead_principalobjectattributeaccess
		{
			get
			{
				return this.GetRelatedEntity<Xrm.Lead>("lead_principalobjectattributeaccess", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.Lead>("lead_principalobjectattributeaccess", "lead_principalobjectattributeaccess", null, value);
			}
		}
		
		/// <summary>
		/// N:1, letter_principalobjectattributeaccess
		/// </summary>
		[RelationshipSchemaNameAttribute("letter_principalobjectattributeaccess"), AttributeLogicalNameAttribute("objectid")]
		public Xrm.Letter letter_principalobjectattributeaccess
		{
			get
			{
				return this.GetRelatedEntity<Xrm.Letter>("letter_principalobjectattributeaccess", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.Letter>("letter_principalobjectattributeaccess", "letter_principalobjectattributeaccess", null, value);
			}
		}
		
		/// <summary>
		/// N:1, list_principalobjectattributeaccess
		/// </summary>
		[RelationshipSchemaNameAttribute("list_principalobjectattributeaccess"), AttributeLogicalNameAttribute("objectid")]
		public Xrm.List list_principalobjectattributeaccess
		{
			get
			{
				return this.GetRelatedEntity<Xrm.List>("list_principalobjectattributeaccess", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.List>("list_principalobjectattributeaccess", "list_principalobjectattributeaccess", null, value);
			}
		}
		
		/// <summary>
		/// N:1, lk_principalobjectattributeaccess_organizationid
		/// </summary>
		[RelationshipSchemaNameAttribute("lk_principalobjectattributeaccess_organizationid"), AttributeLogicalNameAttribute("organizationid")]
		public Xrm.Organization lk_principalobjectattributeaccess_organizationid
		{
			get
			{
				return this.GetRelatedEntity<Xrm.Organization>("lk_principalobjectattributeaccess_organizationid", null);
			}
		}
		
		/// <summary>
		/// N:1, mailmergetemplate_principalobjectattributeaccess
		/// </summary>
		[RelationshipSchemaNameAttribute("mailmergetemplate_principalobjectattributeaccess"), AttributeLogicalNameAttribute("objectid")]
		public Xrm.MailMergeTemplate mailmergetemplate_principalobjectattributeaccess
		{
			get
			{
				return this.GetRelatedEntity<Xrm.MailMergeTemplate>("mailmergetemplate_principalobjectattributeaccess", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.MailMergeTemplate>("mailmergetemplate_principalobjectattributeaccess", "mailmergetemplate_principalobjectattributeaccess", null, value);
			}
		}
		
		/// <summary>
		/// N:1, opportunity_principalobjectattributeaccess
		/// </summary>
		[RelationshipSchemaNameAttribute("opportunity_principalobjectattributeaccess"), AttributeLogicalNameAttribute("objectid")]
		public Xrm.Opportunity opportunity_principalobjectattributeaccess
		{
			get
			{
				return this.GetRelatedEntity<Xrm.Opportunity>("opportunity_principalobjectattributeaccess", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.Opportunity>("opportunity_principalobjectattributeaccess", "opportunity_principalobjectattributeaccess", null, value);
			}
		}
		
		/// <summary>
		/// N:1, opportunityproduct_principalobjectattributeaccess
		/// </summary>
		[RelationshipSchemaNameAttribute("opportunityproduct_principalobjectattributeaccess"), AttributeLogicalNameAttribute("objectid")]
		public Xrm.OpportunityProduct opportunityproduct_principalobjectattributeaccess
		{
			get
			{
				return this.GetRelatedEntity<Xrm.OpportunityProduct>("opportunityproduct_principalobjectattributeaccess", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.OpportunityProduct>("opportunityproduct_principalobjectattributeaccess", "opportunityproduct_principalobjectattributeaccess", null, value);
			}
		}
		
		/// <summary>
		/// N:1, phonecall_principalobjectattributeaccess
		/// </summary>
		[RelationshipSchemaNameAttribute("phonecall_principalobjectattributeaccess"), AttributeLogicalNameAttribute("objectid")]
		public Xrm.PhoneCall phonecall_principalobjectattributeaccess
		{
			get
			{
				return this.GetRelatedEntity<Xrm.PhoneCall>("phonecall_principalobjectattributeaccess", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.PhoneCall>("phonecall_principalobjectattributeaccess", "phonecall_principalobjectattributeaccess", null, value);
			}
		}
		
		/// <summary>
		/// N:1, pricelevel_principalobjectattributeaccess
		/// </summary>
		[RelationshipSchemaNameAttribute("pricelevel_principalobjectattributeaccess"), AttributeLogicalNameAttribute("objectid")]
		public Xrm.PriceLevel pricelevel_principalobjectattributeaccess
		{
			get
			{
				return this.GetRelatedEntity<Xrm.PriceLevel>("pricelevel_principalobjectattributeaccess", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.PriceLevel>("pricelevel_principalobjectattributeaccess", "pricelevel_principalobjectattributeaccess", null, value);
			}
		}
		
		/// <summary>
		/// N:1, product_principalobjectattributeaccess
		/// </summary>
		[RelationshipSchemaNameAttribute("product_principalobjectattributeaccess"), AttributeLogicalNameAttribute("objectid")]
		public Xrm.Product product_principalobjectattributeaccess
		{
			get
			{
				return this.GetRelatedEntity<Xrm.Product>("product_principalobjectattributeaccess", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.Product>("product_principalobjectattributeaccess", "product_principalobjectattributeaccess", null, value);
			}
		}
		
		/// <summary>
		/// N:1, queue_principalobjectattributeaccess
		/// </summary>
		[RelationshipSchemaNameAttribute("queue_principalobjectattributeaccess"), AttributeLogicalNameAttribute("objectid")]
		public Xrm.Queue queue_principalobjectattributeaccess
		{
			get
			{
				return this.GetRelatedEntity<Xrm.Queue>("queue_principalobjectattributeaccess", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.Queue>("queue_principalobjectattributeaccess", "queue_principalobjectattributeaccess", null, value);
			}
		}
		
		/// <summary>
		/// N:1, queueitem_principalobjectattributeaccess
		/// </summary>
		[RelationshipSchemaNameAttribute("queueitem_principalobjectattributeaccess"), AttributeLogicalNameAttribute("objectid")]
		public Xrm.QueueItem queueitem_principalobjectattributeaccess
		{
			get
			{
				return this.GetRelatedEntity<Xrm.QueueItem>("queueitem_principalobjectattributeaccess", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.QueueItem>("queueitem_principalobjectattributeaccess", "queueitem_principalobjectattributeaccess", null, value);
			}
		}
		
		/// <summary>
		/// N:1, quote_principalobjectattributeaccess
		/// </summary>
		[RelationshipSchemaNameAttribute("quote_principalobjectattributeaccess"), AttributeLogicalNameAttribute("objectid")]
		public Xrm.Quote quote_principalobjectattributeaccess
		{
			get
			{
				return this.GetRelatedEntity<Xrm.Quote>("quote_principalobjectattributeaccess", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.Quote>("quote_principalobjectattributeaccess", "quote_principalobjectattributeaccess", null, value);
			}
		}
		
		/// <summary>
		/// N:1, quotedetail_principalobjectattributeaccess
		/// </summary>
		[RelationshipSchemaNameAttribute("quotedetail_principalobjectattributeaccess"), AttributeLogicalNameAttribute("objectid")]
		public Xrm.QuoteDetail quotedetail_principalobjectattributeaccess
		{
			get
			{
				return this.GetRelatedEntity<Xrm.QuoteDetail>("quotedetail_principalobjectattributeaccess", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.QuoteDetail>("quotedetail_principalobjectattributeaccess", "quotedetail_principalobjectattributeaccess", null, value);
			}
		}
		
		/// <summary>
		/// N:1, recurringappointmentmaster_principalobjectattributeaccess
		/// </summary>
		[RelationshipSchemaNameAttribute("recurringappointmentmaster_principalobjectattributeaccess"), AttributeLogicalNameAttribute("objectid")]
		public Xrm.RecurringAppointmentMaster recurringappointmentmaster_principalobjectattributeaccess
		{
			get
			{
				return this.GetRelatedEntity<Xrm.RecurringAppointmentMaster>("recurringappointmentmaster_principalobjectattributeaccess", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.RecurringAppointmentMaster>("recurringappointmentmaster_principalobjectattributeaccess", "recurringappointmentmaster_principalobjectattributeaccess", null, value);
			}
		}
		
		/// <summary>
		/// N:1, reportcategory_principalobjectattributeaccess
		/// </summary>
		[RelationshipSchemaNameAttribute("reportcategory_principalobjectattributeaccess"), AttributeLogicalNameAttribute("objectid")]
		public Xrm.ReportCategory reportcategory_principalobjectattributeaccess
		{
			get
			{
				return this.GetRelatedEntity<Xrm.ReportCategory>("reportcategory_principalobjectattributeaccess", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.ReportCategory>("reportcategory_principalobjectattributeaccess", "reportcategory_principalobjectattributeaccess", null, value);
			}
		}
		
		/// <summary>
		/// N:1, salesliterature_principalobjectattributeaccess
		/// </summary>
		[RelationshipSchemaNameAttribute("salesliterature_principalobjectattributeaccess"), AttributeLogicalNameAttribute("objectid")]
		public Xrm.SalesLiterature salesliterature_principalobjectattributeaccess
		{
			get
			{
				return this.GetRelatedEntity<Xrm.SalesLiterature>("salesliterature_principalobjectattributeaccess", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.SalesLiterature>("salesliterature_principalobjectattributeaccess", "salesliterature_principalobjectattributeaccess", null, value);
			}
		}
		
		/// <summary>
		/// N:1, salesorder_principalobjectattributeaccess
		/// </summary>
		[RelationshipSchemaNameAttribute("salesorder_principalobjectattributeaccess"), AttributeLogicalNameAttribute("objectid")]
		public Xrm.SalesOrder salesorder_principalobjectattributeaccess
		{
			get
			{
				return this.GetRelatedEntity<Xrm.SalesOrder>("salesorder_principalobjectattributeaccess", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.SalesOrder>("salesorder_principalobjectattributeaccess", "salesorder_principalobjectattributeaccess", null, value);
			}
		}
		
		/// <summary>
		/// N:1, salesorderdetail_principalobjectattributeaccess
		/// </summary>
		[RelationshipSchemaNameAttribute("salesorderdetail_principalobjectattributeaccess"), AttributeLogicalNameAttribute("objectid")]
		public Xrm.SalesOrderDetail salesorderdetail_principalobjectattributeaccess
		{
			get
			{
				return this.GetRelatedEntity<Xrm.SalesOrderDetail>("salesorderdetail_principalobjectattributeaccess", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.SalesOrderDetail>("salesorderdetail_principalobjectattributeaccess", "salesorderdetail_principalobjectattributeaccess", null, value);
			}
		}
		
		/// <summary>
		/// N:1, serviceappointment_principalobjectattributeaccess
		/// </summary>
		[RelationshipSchemaNameAttribute("serviceappointment_principalobjectattributeaccess"), AttributeLogicalNameAttribute("objectid")]
		public Xrm.ServiceAppointment serviceappointment_principalobjectattributeaccess
		{
			get
			{
				return this.GetRelatedEntity<Xrm.ServiceAppointment>("serviceappointment_principalobjectattributeaccess", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.ServiceAppointment>("serviceappointment_principalobjectattributeaccess", "serviceappointment_principalobjectattributeaccess", null, value);
			}
		}
		
		/// <summary>
		/// N:1, sharepointdocumentlocation_principalobjectattributeaccess
		/// </summary>
		[RelationshipSchemaNameAttribute("sharepointdocumentlocation_principalobjectattributeaccess"), AttributeLogicalNameAttribute("objectid")]
		public Xrm.SharePointDocumentLocation sharepointdocumentlocation_principalobjectattributeaccess
		{
			get
			{
				return this.GetRelatedEntity<Xrm.SharePointDocumentLocation>("sharepointdocumentlocation_principalobjectattributeaccess", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.SharePointDocumentLocation>("sharepointdocumentlocation_principalobjectattributeaccess", "sharepointdocumentlocation_principalobjectattributeaccess", null, value);
			}
		}
		
		/// <summary>
		/// N:1, sharepointsite_principalobjectattributeaccess
		/// </summary>
		[RelationshipSchemaNameAttribute("sharepointsite_principalobjectattributeaccess"), AttributeLogicalNameAttribute("objectid")]
		public Xrm.SharePointSite sharepointsite_principalobjectattributeaccess
		{
			get
			{
				return this.GetRelatedEntity<Xrm.SharePointSite>("sharepointsite_principalobjectattributeaccess", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.SharePointSite>("sharepointsite_principalobjectattributeaccess", "sharepointsite_principalobjectattributeaccess", null, value);
			}
		}
		
		/// <summary>
		/// N:1, systemuser_principalobjectattributeaccess
		/// </summary>
		[RelationshipSchemaNameAttribute("systemuser_principalobjectattributeaccess"), AttributeLogicalNameAttribute("objectid")]
		public Xrm.SystemUser systemuser_principalobjectattributeaccess
		{
			get
			{
				return this.GetRelatedEntity<Xrm.SystemUser>("systemuser_principalobjectattributeaccess", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.SystemUser>("systemuser_principalobjectattributeaccess", "systemuser_principalobjectattributeaccess", null, value);
			}
		}
		
		/// <summary>
		/// N:1, systemuser_principalobjectattributeaccess_principalid
		/// </summary>
		[RelationshipSchemaNameAttribute("systemuser_principalobjectattributeaccess_principalid"), AttributeLogicalNameAttribute("principalid")]
		public Xrm.SystemUser systemuser_principalobjectattributeaccess_principalid
		{
			get
			{
				return this.GetRelatedEntity<Xrm.SystemUser>("systemuser_principalobjectattributeaccess_principalid", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.SystemUser>("systemuser_principalobjectattributeaccess_principalid", "systemuser_principalobjectattributeaccess_principalid", null, value);
			}
		}
		
		/// <summary>
		/// N:1, task_principalobjectattributeaccess
		/// </summary>
		[RelationshipSchemaNameAttribute("task_principalobjectattributeaccess"), AttributeLogicalNameAttribute("objectid")]
		public Xrm.Task task_principalobjectattributeaccess
		{
			get
			{
				return this.GetRelatedEntity<Xrm.Task>("task_principalobjectattributeaccess", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.Task>("task_principalobjectattributeaccess", "task_principalobjectattributeaccess", null, value);
			}
		}
		
		/// <summary>
		/// N:1, team_principalobjectattributeaccess
		/// </summary>
		[RelationshipSchemaNameAttribute("team_principalobjectattributeaccess"), AttributeLogicalNameAttribute("objectid")]
		public Xrm.Team team_principalobjectattributeaccess
		{
			get
			{
				return this.GetRelatedEntity<Xrm.Team>("team_principalobjectattributeaccess", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.Team>("team_principalobjectattributeaccess", "team_principalobjectattributeaccess", null, value);
			}
		}
		
		/// <summary>
		/// N:1, team_principalobjectattributeaccess_principalid
		/// </summary>
		[RelationshipSchemaNameAttribute("team_principalobjectattributeaccess_principalid"), AttributeLogicalNameAttribute("principalid")]
		public Xrm.Team team_principalobjectattributeaccess_principalid
		{
			get
			{
				return this.GetRelatedEntity<Xrm.Team>("team_principalobjectattributeaccess_principalid", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.Team>("team_principalobjectattributeaccess_principalid", "team_principalobjectattributeaccess_principalid", null, value);
			}
		}
		
		/// <summary>
		/// N:1, territory_principalobjectattributeaccess
		/// </summary>
		[RelationshipSchemaNameAttribute("territory_principalobjectattributeaccess"), AttributeLogicalNameAttribute("objectid")]
		public Xrm.Territory territory_principalobjectattributeaccess
		{
			get
			{
				return this.GetRelatedEntity<Xrm.Territory>("territory_principalobjectattributeaccess", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.Territory>("territory_principalobjectattributeaccess", "territory_principalobjectattributeaccess", null, value);
			}
		}
	}
	#endregion

	#endregion
}
