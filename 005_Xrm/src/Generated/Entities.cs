// Generated for this repository from the entity and set names the data service and the entity classes use
// (logical name = lower-case class name, set name = class name + "Set"); only the members those callers need.
namespace Xrm
{
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("account")]
	[System.Data.Services.Common.DataServiceKeyAttribute("Id")]
	[System.Data.Services.IgnorePropertiesAttribute("Item", "Attributes", "EntityState", "FormattedValues", "RelatedEntities", "ExtensionData")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "5.0.9688.583")]
	[Microsoft.Xrm.Client.Metadata.EntityAttribute("AccountSet")]
	[System.Runtime.Serialization.DataContractAttribute()]
	public partial class Account : Microsoft.Xrm.Client.CrmEntity
	{
		public const string EntityLogicalName = "account";
		
		public Account() : 
				base(EntityLogicalName)
		{
		}
	}
	
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("accountleads")]
	[System.Data.Services.Common.DataServiceKeyAttribute("Id")]
	[System.Data.Services.IgnorePropertiesAttribute("Item", "Attributes", "EntityState", "FormattedValues", "RelatedEntities", "ExtensionData")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "5.0.9688.583")]
	[Microsoft.Xrm.Client.Metadata.EntityAttribute("AccountLeadsSet")]
	[System.Runtime.Serialization.DataContractAttribute()]
	public partial class AccountLeads : Microsoft.Xrm.Client.CrmEntity
	{
		public const string EntityLogicalName = "accountleads";
		
		public AccountLeads() : 
				base(EntityLogicalName)
		{
		}
	}
	
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("activitymimeattachment")]
	[System.Data.Services.Common.DataServiceKeyAttribute("Id")]
	[System.Data.Services.IgnorePropertiesAttribute("Item", "Attributes", "EntityState", "FormattedValues", "RelatedEntities", "ExtensionData")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "5.0.9688.583")]
	[Microsoft.Xrm.Client.Metadata.EntityAttribute("ActivityMimeAttachmentSet")]
	[System.Runtime.Serialization.DataContractAttribute()]
	public partial class ActivityMimeAttachment : Microsoft.Xrm.Client.CrmEntity
	{
		public const string EntityLogicalName = "activitymimeattachment";
		
		public ActivityMimeAttachment() : 
				base(EntityLogicalName)
		{
		}
	}
	
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("activitypointer")]
	[System.Data.Services.Common.DataServiceKeyAttribute("Id")]
	[System.Data.Services.IgnorePropertiesAttribute("Item", "Attributes", "EntityState", "FormattedValues", "RelatedEntities", "ExtensionData")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "5.0.9688.583")]
	[Microsoft.Xrm.Client.Metadata.EntityAttribute("ActivityPointerSet")]
	[System.Runtime.Serialization.DataContractAttribute()]
	public partial class ActivityPointer : Microsoft.Xrm.Client.CrmEntity
	{
		public const string EntityLogicalName = "activitypointer";
		
		public ActivityPointer() : 
				base(EntityLogicalName)
		{
		}
	}
	
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("adx_contentsnippet")]
	[System.Data.Services.Common.DataServiceKeyAttribute("Id")]
	[System.Data.Services.IgnorePropertiesAttribute("Item", "Attributes", "EntityState", "FormattedValues", "RelatedEntities", "ExtensionData")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "5.0.9688.583")]
	[Microsoft.Xrm.Client.Metadata.EntityAttribute("Adx_contentsnippetSet")]
	[System.Runtime.Serialization.DataContractAttribute()]
	public partial class Adx_contentsnippet : Microsoft.Xrm.Client.CrmEntity
	{
		public const string EntityLogicalName = "adx_contentsnippet";
		
		public Adx_contentsnippet() : 
				base(EntityLogicalName)
		{
		}
	}
	
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("adx_pagetemplate")]
	[System.Data.Services.Common.DataServiceKeyAttribute("Id")]
	[System.Data.Services.IgnorePropertiesAttribute("Item", "Attributes", "EntityState", "FormattedValues", "RelatedEntities", "ExtensionData")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "5.0.9688.583")]
	[Microsoft.Xrm.Client.Metadata.EntityAttribute("Adx_pagetemplateSet")]
	[System.Runtime.Serialization.DataContractAttribute()]
	public partial class Adx_pagetemplate : Microsoft.Xrm.Client.CrmEntity
	{
		public const string EntityLogicalName = "adx_pagetemplate";
		
		public Adx_pagetemplate() : 
				base(EntityLogicalName)
		{
		}
	}
	
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("adx_sitemarker")]
	[System.Data.Services.Common.DataServiceKeyAttribute("Id")]
	[System.Data.Services.IgnorePropertiesAttribute("Item", "Attributes", "EntityState", "FormattedValues", "RelatedEntities", "ExtensionData")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "5.0.9688.583")]
	[Microsoft.Xrm.Client.Metadata.EntityAttribute("Adx_sitemarkerSet")]
	[System.Runtime.Serialization.DataContractAttribute()]
	public partial class Adx_sitemarker : Microsoft.Xrm.Client.CrmEntity
	{
		public const string EntityLogicalName = "adx_sitemarker";
		
		public Adx_sitemarker() : 
				base(EntityLogicalName)
		{
		}
	}
	
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("adx_sitesetting")]
	[System.Data.Services.Common.DataServiceKeyAttribute("Id")]
	[System.Data.Services.IgnorePropertiesAttribute("Item", "Attributes", "EntityState", "FormattedValues", "RelatedEntities", "ExtensionData")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "5.0.9688.583")]
	[Microsoft.Xrm.Client.Metadata.EntityAttribute("Adx_sitesettingSet")]
	[System.Runtime.Serialization.DataContractAttribute()]
	public partial class Adx_sitesetting : Microsoft.Xrm.Client.CrmEntity
	{
		public const string EntityLogicalName = "adx_sitesetting";
		
		public Adx_sitesetting() : 
				base(EntityLogicalName)
		{
		}
	}
	
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("adx_weblink")]
	[System.Data.Services.Common.DataServiceKeyAttribute("Id")]
	[System.Data.Services.IgnorePropertiesAttribute("Item", "Attributes", "EntityState", "FormattedValues", "RelatedEntities", "ExtensionData")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "5.0.9688.583")]
	[Microsoft.Xrm.Client.Metadata.EntityAttribute("Adx_weblinkSet")]
	[System.Runtime.Serialization.DataContractAttribute()]
	public partial class Adx_weblink : Microsoft.Xrm.Client.CrmEntity
	{
		public const string EntityLogicalName = "adx_weblink";
		
		public Adx_weblink() : 
				base(EntityLogicalName)
		{
		}
	}
	
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("adx_weblinkset")]
	[System.Data.Services.Common.DataServiceKeyAttribute("Id")]
	[System.Data.Services.IgnorePropertiesAttribute("Item", "Attributes", "EntityState", "FormattedValues", "RelatedEntities", "ExtensionData")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "5.0.9688.583")]
	[Microsoft.Xrm.Client.Metadata.EntityAttribute("Adx_weblinksetSet")]
	[System.Runtime.Serialization.DataContractAttribute()]
	public partial class Adx_weblinkset : Microsoft.Xrm.Client.CrmEntity
	{
		public const string EntityLogicalName = "adx_weblinkset";
		
		public Adx_weblinkset() : 
				base(EntityLogicalName)
		{
		}
	}
	
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("adx_webnotificationurl")]
	[System.Data.Services.Common.DataServiceKeyAttribute("Id")]
	[System.Data.Services.IgnorePropertiesAttribute("Item", "Attributes", "EntityState", "FormattedValues", "RelatedEntities", "ExtensionData")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "5.0.9688.583")]
	[Microsoft.Xrm.Client.Metadata.EntityAttribute("adx_webnotificationurlSet")]
	[System.Runtime.Serialization.DataContractAttribute()]
	public partial class adx_webnotificationurl : Microsoft.Xrm.Client.CrmEntity
	{
		public const string EntityLogicalName = "adx_webnotificationurl";
		
		public adx_webnotificationurl() : 
				base(EntityLogicalName)
		{
		}
	}
	
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("adx_webrole")]
	[System.Data.Services.Common.DataServiceKeyAttribute("Id")]
	[System.Data.Services.IgnorePropertiesAttribute("Item", "Attributes", "EntityState", "FormattedValues", "RelatedEntities", "ExtensionData")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "5.0.9688.583")]
	[Microsoft.Xrm.Client.Metadata.EntityAttribute("Adx_webroleSet")]
	[System.Runtime.Serialization.DataContractAttribute()]
	public partial class Adx_webrole : Microsoft.Xrm.Client.CrmEntity
	{
		public const string EntityLogicalName = "adx_webrole";
		
		public Adx_webrole() : 
				base(EntityLogicalName)
		{
		}
	}
	
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("adx_webrole_contact")]
	[System.Data.Services.Common.DataServiceKeyAttribute("Id")]
	[System.Data.Services.IgnorePropertiesAttribute("Item", "Attributes", "EntityState", "FormattedValues", "RelatedEntities", "ExtensionData")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "5.0.9688.583")]
	[Microsoft.Xrm.Client.Metadata.EntityAttribute("adx_webrole_contactSet")]
	[System.Runtime.Serialization.DataContractAttribute()]
	public partial class adx_webrole_contact : Microsoft.Xrm.Client.CrmEntity
	{
		public const string EntityLogicalName = "adx_webrole_contact";
		
		public adx_webrole_contact() : 
				base(EntityLogicalName)
		{
		}
	}
	
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("adx_website_sponsor")]
	[System.Data.Services.Common.DataServiceKeyAttribute("Id")]
	[System.Data.Services.IgnorePropertiesAttribute("Item", "Attributes", "EntityState", "FormattedValues", "RelatedEntities", "ExtensionData")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "5.0.9688.583")]
	[Microsoft.Xrm.Client.Metadata.EntityAttribute("adx_website_sponsorSet")]
	[System.Runtime.Serialization.DataContractAttribute()]
	public partial class adx_website_sponsor : Microsoft.Xrm.Client.CrmEntity
	{
		public const string EntityLogicalName = "adx_website_sponsor";
		
		public adx_website_sponsor() : 
				base(EntityLogicalName)
		{
		}
	}
	
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("annotation")]
	[System.Data.Services.Common.DataServiceKeyAttribute("Id")]
	[System.Data.Services.IgnorePropertiesAttribute("Item", "Attributes", "EntityState", "FormattedValues", "RelatedEntities", "ExtensionData")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "5.0.9688.583")]
	[Microsoft.Xrm.Client.Metadata.EntityAttribute("AnnotationSet")]
	[System.Runtime.Serialization.DataContractAttribute()]
	public partial class Annotation : Microsoft.Xrm.Client.CrmEntity
	{
		public const string EntityLogicalName = "annotation";
		
		public Annotation() : 
				base(EntityLogicalName)
		{
		}
	}
	
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("appointment")]
	[System.Data.Services.Common.DataServiceKeyAttribute("Id")]
	[System.Data.Services.IgnorePropertiesAttribute("Item", "Attributes", "EntityState", "FormattedValues", "RelatedEntities", "ExtensionData")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "5.0.9688.583")]
	[Microsoft.Xrm.Client.Metadata.EntityAttribute("AppointmentSet")]
	[System.Runtime.Serialization.DataContractAttribute()]
	public partial class Appointment : Microsoft.Xrm.Client.CrmEntity
	{
		public const string EntityLogicalName = "appointment";
		
		public Appointment() : 
				base(EntityLogicalName)
		{
		}
	}
	
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("attributemap")]
	[System.Data.Services.Common.DataServiceKeyAttribute("Id")]
	[System.Data.Services.IgnorePropertiesAttribute("Item", "Attributes", "EntityState", "FormattedValues", "RelatedEntities", "ExtensionData")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "5.0.9688.583")]
	[Microsoft.Xrm.Client.Metadata.EntityAttribute("AttributeMapSet")]
	[System.Runtime.Serialization.DataContractAttribute()]
	public partial class AttributeMap : Microsoft.Xrm.Client.CrmEntity
	{
		public const string EntityLogicalName = "attributemap";
		
		public AttributeMap() : 
				base(EntityLogicalName)
		{
		}
	}
	
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("audit")]
	[System.Data.Services.Common.DataServiceKeyAttribute("Id")]
	[System.Data.Services.IgnorePropertiesAttribute("Item", "Attributes", "EntityState", "FormattedValues", "RelatedEntities", "ExtensionData")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "5.0.9688.583")]
	[Microsoft.Xrm.Client.Metadata.EntityAttribute("AuditSet")]
	[System.Runtime.Serialization.DataContractAttribute()]
	public partial class Audit : Microsoft.Xrm.Client.CrmEntity
	{
		public const string EntityLogicalName = "audit";
		
		public Audit() : 
				base(EntityLogicalName)
		{
		}
	}
	
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("bulkdeleteoperation")]
	[System.Data.Services.Common.DataServiceKeyAttribute("Id")]
	[System.Data.Services.IgnorePropertiesAttribute("Item", "Attributes", "EntityState", "FormattedValues", "RelatedEntities", "ExtensionData")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "5.0.9688.583")]
	[Microsoft.Xrm.Client.Metadata.EntityAttribute("BulkDeleteOperationSet")]
	[System.Runtime.Serialization.DataContractAttribute()]
	public partial class BulkDeleteOperation : Microsoft.Xrm.Client.CrmEntity
	{
		public const string EntityLogicalName = "bulkdeleteoperation";
		
		public BulkDeleteOperation() : 
				base(EntityLogicalName)
		{
		}
	}
	
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("bulkoperation")]
	[System.Data.Services.Common.DataServiceKeyAttribute("Id")]
	[System.Data.Services.IgnorePropertiesAttribute("Item", "Attributes", "EntityState", "FormattedValues", "RelatedEntities", "ExtensionData")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "5.0.9688.583")]
	[Microsoft.Xrm.Client.Metadata.EntityAttribute("BulkOperationSet")]
	[System.Runtime.Serialization.DataContractAttribute()]
	public partial class BulkOperation : Microsoft.Xrm.Client.CrmEntity
	{
		public const string EntityLogicalName = "bulkoperation";
		
		public BulkOperation() : 
				base(EntityLogicalName)
		{
		}
	}
	
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("bulkoperationlog")]
	[System.Data.Services.Common.DataServiceKeyAttribute("Id")]
	[System.Data.Services.IgnorePropertiesAttribute("Item", "Attributes", "EntityState", "FormattedValues", "RelatedEntities", "ExtensionData")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "5.0.9688.583")]
	[Microsoft.Xrm.Client.Metadata.EntityAttribute("BulkOperationLogSet")]
	[System.Runtime.Serialization.DataContractAttribute()]
	public partial class BulkOperationLog : Microsoft.Xrm.Client.CrmEntity
	{
		public const string EntityLogicalName = "bulkoperationlog";
		
		public BulkOperationLog() : 
				base(EntityLogicalName)
		{
		}
	}
	
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("businessunit")]
	[System.Data.Services.Common.DataServiceKeyAttribute("Id")]
	[System.Data.Services.IgnorePropertiesAttribute("Item", "Attributes", "EntityState", "FormattedValues", "RelatedEntities", "ExtensionData")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "5.0.9688.583")]
	[Microsoft.Xrm.Client.Metadata.EntityAttribute("BusinessUnitSet")]
	[System.Runtime.Serialization.DataContractAttribute()]
	public partial class BusinessUnit : Microsoft.Xrm.Client.CrmEntity
	{
		public const string EntityLogicalName = "businessunit";
		
		public BusinessUnit() : 
				base(EntityLogicalName)
		{
		}
	}
	
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("businessunitnewsarticle")]
	[System.Data.Services.Common.DataServiceKeyAttribute("Id")]
	[System.Data.Services.IgnorePropertiesAttribute("Item", "Attributes", "EntityState", "FormattedValues", "RelatedEntities", "ExtensionData")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "5.0.9688.583")]
	[Microsoft.Xrm.Client.Metadata.EntityAttribute("BusinessUnitNewsArticleSet")]
	[System.Runtime.Serialization.DataContractAttribute()]
	public partial class BusinessUnitNewsArticle : Microsoft.Xrm.Client.CrmEntity
	{
		public const string EntityLogicalName = "businessunitnewsarticle";
		
		public BusinessUnitNewsArticle() : 
				base(EntityLogicalName)
		{
		}
	}
	
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("calendar")]
	[System.Data.Services.Common.DataServiceKeyAttribute("Id")]
	[System.Data.Services.IgnorePropertiesAttribute("Item", "Attributes", "EntityState", "FormattedValues", "RelatedEntities", "ExtensionData")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "5.0.9688.583")]
	[Microsoft.Xrm.Client.Metadata.EntityAttribute("CalendarSet")]
	[System.Runtime.Serialization.DataContractAttribute()]
	public partial class Calendar : Microsoft.Xrm.Client.CrmEntity
	{
		public const string EntityLogicalName = "calendar";
		
		public Calendar() : 
				base(EntityLogicalName)
		{
		}
	}
	
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("campaign")]
	[System.Data.Services.Common.DataServiceKeyAttribute("Id")]
	[System.Data.Services.IgnorePropertiesAttribute("Item", "Attributes", "EntityState", "FormattedValues", "RelatedEntities", "ExtensionData")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "5.0.9688.583")]
	[Microsoft.Xrm.Client.Metadata.EntityAttribute("CampaignSet")]
	[System.Runtime.Serialization.DataContractAttribute()]
	public partial class Campaign : Microsoft.Xrm.Client.CrmEntity
	{
		public const string EntityLogicalName = "campaign";
		
		public Campaign() : 
				base(EntityLogicalName)
		{
		}
	}
	
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("campaignactivity")]
	[System.Data.Services.Common.DataServiceKeyAttribute("Id")]
	[System.Data.Services.IgnorePropertiesAttribute("Item", "Attributes", "EntityState", "FormattedValues", "RelatedEntities", "ExtensionData")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "5.0.9688.583")]
	[Microsoft.Xrm.Client.Metadata.EntityAttribute("CampaignActivitySet")]
	[System.Runtime.Serialization.DataContractAttribute()]
	public partial class CampaignActivity : Microsoft.Xrm.Client.CrmEntity
	{
		public const string EntityLogicalName = "campaignactivity";
		
		public CampaignActivity() : 
				base(EntityLogicalName)
		{
		}
	}
	
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("campaignactivityitem")]
	[System.Data.Services.Common.DataServiceKeyAttribute("Id")]
	[System.Data.Services.IgnorePropertiesAttribute("Item", "Attributes", "EntityState", "FormattedValues", "RelatedEntities", "ExtensionData")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "5.0.9688.583")]
	[Microsoft.Xrm.Client.Metadata.EntityAttribute("CampaignActivityItemSet")]
	[System.Runtime.Serialization.DataContractAttribute()]
	public partial class CampaignActivityItem : Microsoft.Xrm.Client.CrmEntity
	{
		public const string EntityLogicalName = "campaignactivityitem";
		
		public CampaignActivityItem() : 
				base(EntityLogicalName)
		{
		}
	}
	
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("campaignitem")]
	[System.Data.Services.Common.DataServiceKeyAttribute("Id")]
	[System.Data.Services.IgnorePropertiesAttribute("Item", "Attributes", "EntityState", "FormattedValues", "RelatedEntities", "ExtensionData")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "5.0.9688.583")]
	[Microsoft.Xrm.Client.Metadata.EntityAttribute("CampaignItemSet")]
	[System.Runtime.Serialization.DataContractAttribute()]
	public partial class CampaignItem : Microsoft.Xrm.Client.CrmEntity
	{
		public const string EntityLogicalName = "campaignitem";
		
		public CampaignItem() : 
				base(EntityLogicalName)
		{
		}
	}
	
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("campaignresponse")]
	[System.Data.Services.Common.DataServiceKeyAttribute("Id")]
	[System.Data.Services.IgnorePropertiesAttribute("Item", "Attributes", "EntityState", "FormattedValues", "RelatedEntities", "ExtensionData")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "5.0.9688.583")]
	[Microsoft.Xrm.Client.Metadata.EntityAttribute("CampaignResponseSet")]
	[System.Runtime.Serialization.DataContractAttribute()]
	public partial class CampaignResponse : Microsoft.Xrm.Client.CrmEntity
	{
		public const string EntityLogicalName = "campaignresponse";
		
		public CampaignResponse() : 
				base(EntityLogicalName)
		{
		}
	}
	
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("columnmapping")]
	[System.Data.Services.Common.DataServiceKeyAttribute("Id")]
	[System.Data.Services.IgnorePropertiesAttribute("Item", "Attributes", "EntityState", "FormattedValues", "RelatedEntities", "ExtensionData")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "5.0.9688.583")]
	[Microsoft.Xrm.Client.Metadata.EntityAttribute("ColumnMappingSet")]
	[System.Runtime.Serialization.DataContractAttribute()]
	public partial class ColumnMapping : Microsoft.Xrm.Client.CrmEntity
	{
		public const string EntityLogicalName = "columnmapping";
		
		public ColumnMapping() : 
				base(EntityLogicalName)
		{
		}
	}
	
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("competitor")]
	[System.Data.Services.Common.DataServiceKeyAttribute("Id")]
	[System.Data.Services.IgnorePropertiesAttribute("Item", "Attributes", "EntityState", "FormattedValues", "RelatedEntities", "ExtensionData")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "5.0.9688.583")]
	[Microsoft.Xrm.Client.Metadata.EntityAttribute("CompetitorSet")]
	[System.Runtime.Serialization.DataContractAttribute()]
	public partial class Competitor : Microsoft.Xrm.Client.CrmEntity
	{
		public const string EntityLogicalName = "competitor";
		
		public Competitor() : 
				base(EntityLogicalName)
		{
		}
	}
	
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("competitorproduct")]
	[System.Data.Services.Common.DataServiceKeyAttribute("Id")]
	[System.Data.Services.IgnorePropertiesAttribute("Item", "Attributes", "EntityState", "FormattedValues", "RelatedEntities", "ExtensionData")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "5.0.9688.583")]
	[Microsoft.Xrm.Client.Metadata.EntityAttribute("CompetitorProductSet")]
	[System.Runtime.Serialization.DataContractAttribute()]
	public partial class CompetitorProduct : Microsoft.Xrm.Client.CrmEntity
	{
		public const string EntityLogicalName = "competitorproduct";
		
		public CompetitorProduct() : 
				base(EntityLogicalName)
		{
		}
	}
	
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("competitorsalesliterature")]
	[System.Data.Services.Common.DataServiceKeyAttribute("Id")]
	[System.Data.Services.IgnorePropertiesAttribute("Item", "Attributes", "EntityState", "FormattedValues", "RelatedEntities", "ExtensionData")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "5.0.9688.583")]
	[Microsoft.Xrm.Client.Metadata.EntityAttribute("CompetitorSalesLiteratureSet")]
	[System.Runtime.Serialization.DataContractAttribute()]
	public partial class CompetitorSalesLiterature : Microsoft.Xrm.Client.CrmEntity
	{
		public const string EntityLogicalName = "competitorsalesliterature";
		
		public CompetitorSalesLiterature() : 
				base(EntityLogicalName)
		{
		}
	}
	
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("connectionrole")]
	[System.Data.Services.Common.DataServiceKeyAttribute("Id")]
	[System.Data.Services.IgnorePropertiesAttribute("Item", "Attributes", "EntityState", "FormattedValues", "RelatedEntities", "ExtensionData")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "5.0.9688.583")]
	[Microsoft.Xrm.Client.Metadata.EntityAttribute("ConnectionRoleSet")]
	[System.Runtime.Serialization.DataContractAttribute()]
	public partial class ConnectionRole : Microsoft.Xrm.Client.CrmEntity
	{
		public const string EntityLogicalName = "connectionrole";
		
		public ConnectionRole() : 
				base(EntityLogicalName)
		{
		}
	}
	
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("connectionroleassociation")]
	[System.Data.Services.Common.DataServiceKeyAttribute("Id")]
	[System.Data.Services.IgnorePropertiesAttribute("Item", "Attributes", "EntityState", "FormattedValues", "RelatedEntities", "ExtensionData")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "5.0.9688.583")]
	[Microsoft.Xrm.Client.Metadata.EntityAttribute("ConnectionRoleAssociationSet")]
	[System.Runtime.Serialization.DataContractAttribute()]
	public partial class ConnectionRoleAssociation : Microsoft.Xrm.Client.CrmEntity
	{
		public const string EntityLogicalName = "connectionroleassociation";
		
		public ConnectionRoleAssociation() : 
				base(EntityLogicalName)
		{
		}
	}
	
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("connectionroleobjecttypecode")]
	[System.Data.Services.Common.DataServiceKeyAttribute("Id")]
	[System.Data.Services.IgnorePropertiesAttribute("Item", "Attributes", "EntityState", "FormattedValues", "RelatedEntities", "ExtensionData")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "5.0.9688.583")]
	[Microsoft.Xrm.Client.Metadata.EntityAttribute("ConnectionRoleObjectTypeCodeSet")]
	[System.Runtime.Serialization.DataContractAttribute()]
	public partial class ConnectionRoleObjectTypeCode : Microsoft.Xrm.Client.CrmEntity
	{
		public const string EntityLogicalName = "connectionroleobjecttypecode";
		
		public ConnectionRoleObjectTypeCode() : 
				base(EntityLogicalName)
		{
		}
	}
	
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("constraintbasedgroup")]
	[System.Data.Services.Common.DataServiceKeyAttribute("Id")]
	[System.Data.Services.IgnorePropertiesAttribute("Item", "Attributes", "EntityState", "FormattedValues", "RelatedEntities", "ExtensionData")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "5.0.9688.583")]
	[Microsoft.Xrm.Client.Metadata.EntityAttribute("ConstraintBasedGroupSet")]
	[System.Runtime.Serialization.DataContractAttribute()]
	public partial class ConstraintBasedGroup : Microsoft.Xrm.Client.CrmEntity
	{
		public const string EntityLogicalName = "constraintbasedgroup";
		
		public ConstraintBasedGroup() : 
				base(EntityLogicalName)
		{
		}
	}
	
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("contact")]
	[System.Data.Services.Common.DataServiceKeyAttribute("Id")]
	[System.Data.Services.IgnorePropertiesAttribute("Item", "Attributes", "EntityState", "FormattedValues", "RelatedEntities", "ExtensionData")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "5.0.9688.583")]
	[Microsoft.Xrm.Client.Metadata.EntityAttribute("ContactSet")]
	[System.Runtime.Serialization.DataContractAttribute()]
	public partial class Contact : Microsoft.Xrm.Client.CrmEntity
	{
		public const string EntityLogicalName = "contact";
		
		public Contact() : 
				base(EntityLogicalName)
		{
		}
	}
	
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("contactinvoices")]
	[System.Data.Services.Common.DataServiceKeyAttribute("Id")]
	[System.Data.Services.IgnorePropertiesAttribute("Item", "Attributes", "EntityState", "FormattedValues", "RelatedEntities", "ExtensionData")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "5.0.9688.583")]
	[Microsoft.Xrm.Client.Metadata.EntityAttribute("ContactInvoicesSet")]
	[System.Runtime.Serialization.DataContractAttribute()]
	public partial class ContactInvoices : Microsoft.Xrm.Client.CrmEntity
	{
		public const string EntityLogicalName = "contactinvoices";
		
		public ContactInvoices() : 
				base(EntityLogicalName)
		{
		}
	}
	
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("contactleads")]
	[System.Data.Services.Common.DataServiceKeyAttribute("Id")]
	[System.Data.Services.IgnorePropertiesAttribute("Item", "Attributes", "EntityState", "FormattedValues", "RelatedEntities", "ExtensionData")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "5.0.9688.583")]
	[Microsoft.Xrm.Client.Metadata.EntityAttribute("ContactLeadsSet")]
	[System.Runtime.Serialization.DataContractAttribute()]
	public partial class ContactLeads : Microsoft.Xrm.Client.CrmEntity
	{
		public const string EntityLogicalName = "contactleads";
		
		public ContactLeads() : 
				base(EntityLogicalName)
		{
		}
	}
	
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("contactorders")]
	[System.Data.Services.Common.DataServiceKeyAttribute("Id")]
	[System.Data.Services.IgnorePropertiesAttribute("Item", "Attributes", "EntityState", "FormattedValues", "RelatedEntities", "ExtensionData")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "5.0.9688.583")]
	[Microsoft.Xrm.Client.Metadata.EntityAttribute("ContactOrdersSet")]
	[System.Runtime.Serialization.DataContractAttribute()]
	public partial class ContactOrders : Microsoft.Xrm.Client.CrmEntity
	{
		public const string EntityLogicalName = "contactorders";
		
		public ContactOrders() : 
				base(EntityLogicalName)
		{
		}
	}
	
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("contactquotes")]
	[System.Data.Services.Common.DataServiceKeyAttribute("Id")]
	[System.Data.Services.IgnorePropertiesAttribute("Item", "Attributes", "EntityState", "FormattedValues", "RelatedEntities", "ExtensionData")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "5.0.9688.583")]
	[Microsoft.Xrm.Client.Metadata.EntityAttribute("ContactQuotesSet")]
	[System.Runtime.Serialization.DataContractAttribute()]
	public partial class ContactQuotes : Microsoft.Xrm.Client.CrmEntity
	{
		public const string EntityLogicalName = "contactquotes";
		
		public ContactQuotes() : 
				base(EntityLogicalName)
		{
		}
	}
	
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("contractdetail")]
	[System.Data.Services.Common.DataServiceKeyAttribute("Id")]
	[System.Data.Services.IgnorePropertiesAttribute("Item", "Attributes", "EntityState", "FormattedValues", "RelatedEntities", "ExtensionData")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "5.0.9688.583")]
	[Microsoft.Xrm.Client.Metadata.EntityAttribute("ContractDetailSet")]
	[System.Runtime.Serialization.DataContractAttribute()]
	public partial class ContractDetail : Microsoft.Xrm.Client.CrmEntity
	{
		public const string EntityLogicalName = "contractdetail";
		
		public ContractDetail() : 
				base(EntityLogicalName)
		{
		}
	}
	
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("contracttemplate")]
	[System.Data.Services.Common.DataServiceKeyAttribute("Id")]
	[System.Data.Services.IgnorePropertiesAttribute("Item", "Attributes", "EntityState", "FormattedValues", "RelatedEntities", "ExtensionData")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "5.0.9688.583")]
	[Microsoft.Xrm.Client.Metadata.EntityAttribute("ContractTemplateSet")]
	[System.Runtime.Serialization.DataContractAttribute()]
	public partial class ContractTemplate : Microsoft.Xrm.Client.CrmEntity
	{
		public const string EntityLogicalName = "contracttemplate";
		
		public ContractTemplate() : 
				base(EntityLogicalName)
		{
		}
	}
	
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("customeraddress")]
	[System.Data.Services.Common.DataServiceKeyAttribute("Id")]
	[System.Data.Services.IgnorePropertiesAttribute("Item", "Attributes", "EntityState", "FormattedValues", "RelatedEntities", "ExtensionData")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "5.0.9688.583")]
	[Microsoft.Xrm.Client.Metadata.EntityAttribute("CustomerAddressSet")]
	[System.Runtime.Serialization.DataContractAttribute()]
	public partial class CustomerAddress : Microsoft.Xrm.Client.CrmEntity
	{
		public const string EntityLogicalName = "customeraddress";
		
		public CustomerAddress() : 
				base(EntityLogicalName)
		{
		}
	}
	
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("customeropportunityrole")]
	[System.Data.Services.Common.DataServiceKeyAttribute("Id")]
	[System.Data.Services.IgnorePropertiesAttribute("Item", "Attributes", "EntityState", "FormattedValues", "RelatedEntities", "ExtensionData")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "5.0.9688.583")]
	[Microsoft.Xrm.Client.Metadata.EntityAttribute("CustomerOpportunityRoleSet")]
	[System.Runtime.Serialization.DataContractAttribute()]
	public partial class CustomerOpportunityRole : Microsoft.Xrm.Client.CrmEntity
	{
		public const string EntityLogicalName = "customeropportunityrole";
		
		public CustomerOpportunityRole() : 
				base(EntityLogicalName)
		{
		}
	}
	
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("customerrelationship")]
	[System.Data.Services.Common.DataServiceKeyAttribute("Id")]
	[System.Data.Services.IgnorePropertiesAttribute("Item", "Attributes", "EntityState", "FormattedValues", "RelatedEntities", "ExtensionData")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "5.0.9688.583")]
	[Microsoft.Xrm.Client.Metadata.EntityAttribute("CustomerRelationshipSet")]
	[System.Runtime.Serialization.DataContractAttribute()]
	public partial class CustomerRelationship : Microsoft.Xrm.Client.CrmEntity
	{
		public const string EntityLogicalName = "customerrelationship";
		
		public CustomerRelationship() : 
				base(EntityLogicalName)
		{
		}
	}
	
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("dependency")]
	[System.Data.Services.Common.DataServiceKeyAttribute("Id")]
	[System.Data.Services.IgnorePropertiesAttribute("Item", "Attributes", "EntityState", "FormattedValues", "RelatedEntities", "ExtensionData")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "5.0.9688.583")]
	[Microsoft.Xrm.Client.Metadata.EntityAttribute("DependencySet")]
	[System.Runtime.Serialization.DataContractAttribute()]
	public partial class Dependency : Microsoft.Xrm.Client.CrmEntity
	{
		public const string EntityLogicalName = "dependency";
		
		public Dependency() : 
				base(EntityLogicalName)
		{
		}
	}
	
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("discount")]
	[System.Data.Services.Common.DataServiceKeyAttribute("Id")]
	[System.Data.Services.IgnorePropertiesAttribute("Item", "Attributes", "EntityState", "FormattedValues", "RelatedEntities", "ExtensionData")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "5.0.9688.583")]
	[Microsoft.Xrm.Client.Metadata.EntityAttribute("DiscountSet")]
	[System.Runtime.Serialization.DataContractAttribute()]
	public partial class Discount : Microsoft.Xrm.Client.CrmEntity
	{
		public const string EntityLogicalName = "discount";
		
		public Discount() : 
				base(EntityLogicalName)
		{
		}
	}
	
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("discounttype")]
	[System.Data.Services.Common.DataServiceKeyAttribute("Id")]
	[System.Data.Services.IgnorePropertiesAttribute("Item", "Attributes", "EntityState", "FormattedValues", "RelatedEntities", "ExtensionData")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "5.0.9688.583")]
	[Microsoft.Xrm.Client.Metadata.EntityAttribute("DiscountTypeSet")]
	[System.Runtime.Serialization.DataContractAttribute()]
	public partial class DiscountType : Microsoft.Xrm.Client.CrmEntity
	{
		public const string EntityLogicalName = "discounttype";
		
		public DiscountType() : 
				base(EntityLogicalName)
		{
		}
	}
	
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("displaystring")]
	[System.Data.Services.Common.DataServiceKeyAttribute("Id")]
	[System.Data.Services.IgnorePropertiesAttribute("Item", "Attributes", "EntityState", "FormattedValues", "RelatedEntities", "ExtensionData")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "5.0.9688.583")]
	[Microsoft.Xrm.Client.Metadata.EntityAttribute("DisplayStringSet")]
	[System.Runtime.Serialization.DataContractAttribute()]
	public partial class DisplayString : Microsoft.Xrm.Client.CrmEntity
	{
		public const string EntityLogicalName = "displaystring";
		
		public DisplayString() : 
				base(EntityLogicalName)
		{
		}
	}
	
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("duplicaterecord")]
	[System.Data.Services.Common.DataServiceKeyAttribute("Id")]
	[System.Data.Services.IgnorePropertiesAttribute("Item", "Attributes", "EntityState", "FormattedValues", "RelatedEntities", "ExtensionData")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "5.0.9688.583")]
	[Microsoft.Xrm.Client.Metadata.EntityAttribute("DuplicateRecordSet")]
	[System.Runtime.Serialization.DataContractAttribute()]
	public partial class DuplicateRecord : Microsoft.Xrm.Client.CrmEntity
	{
		public const string EntityLogicalName = "duplicaterecord";
		
		public DuplicateRecord() : 
				base(EntityLogicalName)
		{
		}
	}
	
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("duplicaterule")]
	[System.Data.Services.Common.DataServiceKeyAttribute("Id")]
	[System.Data.Services.IgnorePropertiesAttribute("Item", "Attributes", "EntityState", "FormattedValues", "RelatedEntities", "ExtensionData")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "5.0.9688.583")]
	[Microsoft.Xrm.Client.Metadata.EntityAttribute("DuplicateRuleSet")]
	[System.Runtime.Serialization.DataContractAttribute()]
	public partial class DuplicateRule : Microsoft.Xrm.Client.CrmEntity
	{
		public const string EntityLogicalName = "duplicaterule";
		
		public DuplicateRule() : 
				base(EntityLogicalName)
		{
		}
	}
	
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("duplicaterulecondition")]
	[System.Data.Services.Common.DataServiceKeyAttribute("Id")]
	[System.Data.Services.IgnorePropertiesAttribute("Item", "Attributes", "EntityState", "FormattedValues", "RelatedEntities", "ExtensionData")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "5.0.9688.583")]
	[Microsoft.Xrm.Client.Metadata.EntityAttribute("DuplicateRuleConditionSet")]
	[System.Runtime.Serialization.DataContractAttribute()]
	public partial class DuplicateRuleCondition : Microsoft.Xrm.Client.CrmEntity
	{
		public const string EntityLogicalName = "duplicaterulecondition";
		
		public DuplicateRuleCondition() : 
				base(EntityLogicalName)
		{
		}
	}
	
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("email")]
	[System.Data.Services.Common.DataServiceKeyAttribute("Id")]
	[System.Data.Services.IgnorePropertiesAttribute("Item", "Attributes", "EntityState", "FormattedValues", "RelatedEntities", "ExtensionData")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "5.0.9688.583")]
	[Microsoft.Xrm.Client.Metadata.EntityAttribute("EmailSet")]
	[System.Runtime.Serialization.DataContractAttribute()]
	public partial class Email : Microsoft.Xrm.Client.CrmEntity
	{
		public const string EntityLogicalName = "email";
		
		public Email() : 
				base(EntityLogicalName)
		{
		}
	}
	
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("entitymap")]
	[System.Data.Services.Common.DataServiceKeyAttribute("Id")]
	[System.Data.Services.IgnorePropertiesAttribute("Item", "Attributes", "EntityState", "FormattedValues", "RelatedEntities", "ExtensionData")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "5.0.9688.583")]
	[Microsoft.Xrm.Client.Metadata.EntityAttribute("EntityMapSet")]
	[System.Runtime.Serialization.DataContractAttribute()]
	public partial class EntityMap : Microsoft.Xrm.Client.CrmEntity
	{
		public const string EntityLogicalName = "entitymap";
		
		public EntityMap() : 
				base(EntityLogicalName)
		{
		}
	}
	
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("equipment")]
	[System.Data.Services.Common.DataServiceKeyAttribute("Id")]
	[System.Data.Services.IgnorePropertiesAttribute("Item", "Attributes", "EntityState", "FormattedValues", "RelatedEntities", "ExtensionData")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "5.0.9688.583")]
	[Microsoft.Xrm.Client.Metadata.EntityAttribute("EquipmentSet")]
	[System.Runtime.Serialization.DataContractAttribute()]
	public partial class Equipment : Microsoft.Xrm.Client.CrmEntity
	{
		public const string EntityLogicalName = "equipment";
		
		public Equipment() : 
				base(EntityLogicalName)
		{
		}
	}
	
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("fax")]
	[System.Data.Services.Common.DataServiceKeyAttribute("Id")]
	[System.Data.Services.IgnorePropertiesAttribute("Item", "Attributes", "EntityState", "FormattedValues", "RelatedEntities", "ExtensionData")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "5.0.9688.583")]
	[Microsoft.Xrm.Client.Metadata.EntityAttribute("FaxSet")]
	[System.Runtime.Serialization.DataContractAttribute()]
	public partial class Fax : Microsoft.Xrm.Client.CrmEntity
	{
		public const string EntityLogicalName = "fax";
		
		public Fax() : 
				base(EntityLogicalName)
		{
		}
	}
	
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("fieldpermission")]
	[System.Data.Services.Common.DataServiceKeyAttribute("Id")]
	[System.Data.Services.IgnorePropertiesAttribute("Item", "Attributes", "EntityState", "FormattedValues", "RelatedEntities", "ExtensionData")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "5.0.9688.583")]
	[Microsoft.Xrm.Client.Metadata.EntityAttribute("FieldPermissionSet")]
	[System.Runtime.Serialization.DataContractAttribute()]
	public partial class FieldPermission : Microsoft.Xrm.Client.CrmEntity
	{
		public const string EntityLogicalName = "fieldpermission";
		
		public FieldPermission() : 
				base(EntityLogicalName)
		{
		}
	}
	
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("fieldsecurityprofile")]
	[System.Data.Services.Common.DataServiceKeyAttribute("Id")]
	[System.Data.Services.IgnorePropertiesAttribute("Item", "Attributes", "EntityState", "FormattedValues", "RelatedEntities", "ExtensionData")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "5.0.9688.583")]
	[Microsoft.Xrm.Client.Metadata.EntityAttribute("FieldSecurityProfileSet")]
	[System.Runtime.Serialization.DataContractAttribute()]
	public partial class FieldSecurityProfile : Microsoft.Xrm.Client.CrmEntity
	{
		public const string EntityLogicalName = "fieldsecurityprofile";
		
		public FieldSecurityProfile() : 
				base(EntityLogicalName)
		{
		}
	}
	
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("fixedmonthlyfiscalcalendar")]
	[System.Data.Services.Common.DataServiceKeyAttribute("Id")]
	[System.Data.Services.IgnorePropertiesAttribute("Item", "Attributes", "EntityState", "FormattedValues", "RelatedEntities", "ExtensionData")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "5.0.9688.583")]
	[Microsoft.Xrm.Client.Metadata.EntityAttribute("FixedMonthlyFiscalCalendarSet")]
	[System.Runtime.Serialization.DataContractAttribute()]
	public partial class FixedMonthlyFiscalCalendar : Microsoft.Xrm.Client.CrmEntity
	{
		public const string EntityLogicalName = "fixedmonthlyfiscalcalendar";
		
		public FixedMonthlyFiscalCalendar() : 
				base(EntityLogicalName)
		{
		}
	}
	
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("goal")]
	[System.Data.Services.Common.DataServiceKeyAttribute("Id")]
	[System.Data.Services.IgnorePropertiesAttribute("Item", "Attributes", "EntityState", "FormattedValues", "RelatedEntities", "ExtensionData")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "5.0.9688.583")]
	[Microsoft.Xrm.Client.Metadata.EntityAttribute("GoalSet")]
	[System.Runtime.Serialization.DataContractAttribute()]
	public partial class Goal : Microsoft.Xrm.Client.CrmEntity
	{
		public const string EntityLogicalName = "goal";
		
		public Goal() : 
				base(EntityLogicalName)
		{
		}
	}
	
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("goalrollupquery")]
	[System.Data.Services.Common.DataServiceKeyAttribute("Id")]
	[System.Data.Services.IgnorePropertiesAttribute("Item", "Attributes", "EntityState", "FormattedValues", "RelatedEntities", "ExtensionData")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "5.0.9688.583")]
	[Microsoft.Xrm.Client.Metadata.EntityAttribute("GoalRollupQuerySet")]
	[System.Runtime.Serialization.DataContractAttribute()]
	public partial class GoalRollupQuery : Microsoft.Xrm.Client.CrmEntity
	{
		public const string EntityLogicalName = "goalrollupquery";
		
		public GoalRollupQuery() : 
				base(EntityLogicalName)
		{
		}
	}
	
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("import")]
	[System.Data.Services.Common.DataServiceKeyAttribute("Id")]
	[System.Data.Services.IgnorePropertiesAttribute("Item", "Attributes", "EntityState", "FormattedValues", "RelatedEntities", "ExtensionData")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "5.0.9688.583")]
	[Microsoft.Xrm.Client.Metadata.EntityAttribute("ImportSet")]
	[System.Runtime.Serialization.DataContractAttribute()]
	public partial class Import : Microsoft.Xrm.Client.CrmEntity
	{
		public const string EntityLogicalName = "import";
		
		public Import() : 
				base(EntityLogicalName)
		{
		}
	}
	
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("importfile")]
	[System.Data.Services.Common.DataServiceKeyAttribute("Id")]
	[System.Data.Services.IgnorePropertiesAttribute("Item", "Attributes", "EntityState", "FormattedValues", "RelatedEntities", "ExtensionData")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "5.0.9688.583")]
	[Microsoft.Xrm.Client.Metadata.EntityAttribute("ImportFileSet")]
	[System.Runtime.Serialization.DataContractAttribute()]
	public partial class ImportFile : Microsoft.Xrm.Client.CrmEntity
	{
		public const string EntityLogicalName = "importfile";
		
		public ImportFile() : 
				base(EntityLogicalName)
		{
		}
	}
	
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("importjob")]
	[System.Data.Services.Common.DataServiceKeyAttribute("Id")]
	[System.Data.Services.IgnorePropertiesAttribute("Item", "Attributes", "EntityState", "FormattedValues", "RelatedEntities", "ExtensionData")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "5.0.9688.583")]
	[Microsoft.Xrm.Client.Metadata.EntityAttribute("ImportJobSet")]
	[System.Runtime.Serialization.DataContractAttribute()]
	public partial class ImportJob : Microsoft.Xrm.Client.CrmEntity
	{
		public const string EntityLogicalName = "importjob";
		
		public ImportJob() : 
				base(EntityLogicalName)
		{
		}
	}
	
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("importlog")]
	[System.Data.Services.Common.DataServiceKeyAttribute("Id")]
	[System.Data.Services.IgnorePropertiesAttribute("Item", "Attributes", "EntityState", "FormattedValues", "RelatedEntities", "ExtensionData")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "5.0.9688.583")]
	[Microsoft.Xrm.Client.Metadata.EntityAttribute("ImportLogSet")]
	[System.Runtime.Serialization.DataContractAttribute()]
	public partial class ImportLog : Microsoft.Xrm.Client.CrmEntity
	{
		public const string EntityLogicalName = "importlog";
		
		public ImportLog() : 
				base(EntityLogicalName)
		{
		}
	}
	
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("importmap")]
	[System.Data.Services.Common.DataServiceKeyAttribute("Id")]
	[System.Data.Services.IgnorePropertiesAttribute("Item", "Attributes", "EntityState", "FormattedValues", "RelatedEntities", "ExtensionData")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "5.0.9688.583")]
	[Microsoft.Xrm.Client.Metadata.EntityAttribute("ImportMapSet")]
	[System.Runtime.Serialization.DataContractAttribute()]
	public partial class ImportMap : Microsoft.Xrm.Client.CrmEntity
	{
		public const string EntityLogicalName = "importmap";
		
		public ImportMap() : 
				base(EntityLogicalName)
		{
		}
	}
	
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("incident")]
	[System.Data.Services.Common.DataServiceKeyAttribute("Id")]
	[System.Data.Services.IgnorePropertiesAttribute("Item", "Attributes", "EntityState", "FormattedValues", "RelatedEntities", "ExtensionData")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "5.0.9688.583")]
	[Microsoft.Xrm.Client.Metadata.EntityAttribute("IncidentSet")]
	[System.Runtime.Serialization.DataContractAttribute()]
	public partial class Incident : Microsoft.Xrm.Client.CrmEntity
	{
		public const string EntityLogicalName = "incident";
		
		public Incident() : 
				base(EntityLogicalName)
		{
		}
	}
	
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("incidentresolution")]
	[System.Data.Services.Common.DataServiceKeyAttribute("Id")]
	[System.Data.Services.IgnorePropertiesAttribute("Item", "Attributes", "EntityState", "FormattedValues", "RelatedEntities", "ExtensionData")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "5.0.9688.583")]
	[Microsoft.Xrm.Client.Metadata.EntityAttribute("IncidentResolutionSet")]
	[System.Runtime.Serialization.DataContractAttribute()]
	public partial class IncidentResolution : Microsoft.Xrm.Client.CrmEntity
	{
		public const string EntityLogicalName = "incidentresolution";
		
		public IncidentResolution() : 
				base(EntityLogicalName)
		{
		}
	}
	
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("invaliddependency")]
	[System.Data.Services.Common.DataServiceKeyAttribute("Id")]
	[System.Data.Services.IgnorePropertiesAttribute("Item", "Attributes", "EntityState", "FormattedValues", "RelatedEntities", "ExtensionData")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "5.0.9688.583")]
	[Microsoft.Xrm.Client.Metadata.EntityAttribute("InvalidDependencySet")]
	[System.Runtime.Serialization.DataContractAttribute()]
	public partial class InvalidDependency : Microsoft.Xrm.Client.CrmEntity
	{
		public const string EntityLogicalName = "invaliddependency";
		
		public InvalidDependency() : 
				base(EntityLogicalName)
		{
		}
	}
	
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("invoicedetail")]
	[System.Data.Services.Common.DataServiceKeyAttribute("Id")]
	[System.Data.Services.IgnorePropertiesAttribute("Item", "Attributes", "EntityState", "FormattedValues", "RelatedEntities", "ExtensionData")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "5.0.9688.583")]
	[Microsoft.Xrm.Client.Metadata.EntityAttribute("InvoiceDetailSet")]
	[System.Runtime.Serialization.DataContractAttribute()]
	public partial class InvoiceDetail : Microsoft.Xrm.Client.CrmEntity
	{
		public const string EntityLogicalName = "invoicedetail";
		
		public InvoiceDetail() : 
				base(EntityLogicalName)
		{
		}
	}
	
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("isvconfig")]
	[System.Data.Services.Common.DataServiceKeyAttribute("Id")]
	[System.Data.Services.IgnorePropertiesAttribute("Item", "Attributes", "EntityState", "FormattedValues", "RelatedEntities", "ExtensionData")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "5.0.9688.583")]
	[Microsoft.Xrm.Client.Metadata.EntityAttribute("IsvConfigSet")]
	[System.Runtime.Serialization.DataContractAttribute()]
	public partial class IsvConfig : Microsoft.Xrm.Client.CrmEntity
	{
		public const string EntityLogicalName = "isvconfig";
		
		public IsvConfig() : 
				base(EntityLogicalName)
		{
		}
	}
	
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("kbarticle")]
	[System.Data.Services.Common.DataServiceKeyAttribute("Id")]
	[System.Data.Services.IgnorePropertiesAttribute("Item", "Attributes", "EntityState", "FormattedValues", "RelatedEntities", "ExtensionData")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "5.0.9688.583")]
	[Microsoft.Xrm.Client.Metadata.EntityAttribute("KbArticleSet")]
	[System.Runtime.Serialization.DataContractAttribute()]
	public partial class KbArticle : Microsoft.Xrm.Client.CrmEntity
	{
		public const string EntityLogicalName = "kbarticle";
		
		public KbArticle() : 
				base(EntityLogicalName)
		{
		}
	}
	
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("kbarticlecomment")]
	[System.Data.Services.Common.DataServiceKeyAttribute("Id")]
	[System.Data.Services.IgnorePropertiesAttribute("Item", "Attributes", "EntityState", "FormattedValues", "RelatedEntities", "ExtensionData")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "5.0.9688.583")]
	[Microsoft.Xrm.Client.Metadata.EntityAttribute("KbArticleCommentSet")]
	[System.Runtime.Serialization.DataContractAttribute()]
	public partial class KbArticleComment : Microsoft.Xrm.Client.CrmEntity
	{
		public const string EntityLogicalName = "kbarticlecomment";
		
		public KbArticleComment() : 
				base(EntityLogicalName)
		{
		}
	}
	
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("kbarticletemplate")]
	[System.Data.Services.Common.DataServiceKeyAttribute("Id")]
	[System.Data.Services.IgnorePropertiesAttribute("Item", "Attributes", "EntityState", "FormattedValues", "RelatedEntities", "ExtensionData")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "5.0.9688.583")]
	[Microsoft.Xrm.Client.Metadata.EntityAttribute("KbArticleTemplateSet")]
	[System.Runtime.Serialization.DataContractAttribute()]
	public partial class KbArticleTemplate : Microsoft.Xrm.Client.CrmEntity
	{
		public const string EntityLogicalName = "kbarticletemplate";
		
		public KbArticleTemplate() : 
				base(EntityLogicalName)
		{
		}
	}
	
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("lead")]
	[System.Data.Services.Common.DataServiceKeyAttribute("Id")]
	[System.Data.Services.IgnorePropertiesAttribute("Item", "Attributes", "EntityState", "FormattedValues", "RelatedEntities", "ExtensionData")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "5.0.9688.583")]
	[Microsoft.Xrm.Client.Metadata.EntityAttribute("LeadSet")]
	[System.Runtime.Serialization.DataContractAttribute()]
	public partial class Lead : Microsoft.Xrm.Client.CrmEntity
	{
		public const string EntityLogicalName = "lead";
		
		public Lead() : 
				base(EntityLogicalName)
		{
		}
	}
	
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("leadaddress")]
	[System.Data.Services.Common.DataServiceKeyAttribute("Id")]
	[System.Data.Services.IgnorePropertiesAttribute("Item", "Attributes", "EntityState", "FormattedValues", "RelatedEntities", "ExtensionData")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "5.0.9688.583")]
	[Microsoft.Xrm.Client.Metadata.EntityAttribute("LeadAddressSet")]
	[System.Runtime.Serialization.DataContractAttribute()]
	public partial class LeadAddress : Microsoft.Xrm.Client.CrmEntity
	{
		public const string EntityLogicalName = "leadaddress";
		
		public LeadAddress() : 
				base(EntityLogicalName)
		{
		}
	}
	
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("leadcompetitors")]
	[System.Data.Services.Common.DataServiceKeyAttribute("Id")]
	[System.Data.Services.IgnorePropertiesAttribute("Item", "Attributes", "EntityState", "FormattedValues", "RelatedEntities", "ExtensionData")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "5.0.9688.583")]
	[Microsoft.Xrm.Client.Metadata.EntityAttribute("LeadCompetitorsSet")]
	[System.Runtime.Serialization.DataContractAttribute()]
	public partial class LeadCompetitors : Microsoft.Xrm.Client.CrmEntity
	{
		public const string EntityLogicalName = "leadcompetitors";
		
		public LeadCompetitors() : 
				base(EntityLogicalName)
		{
		}
	}
	
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("leadproduct")]
	[System.Data.Services.Common.DataServiceKeyAttribute("Id")]
	[System.Data.Services.IgnorePropertiesAttribute("Item", "Attributes", "EntityState", "FormattedValues", "RelatedEntities", "ExtensionData")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "5.0.9688.583")]
	[Microsoft.Xrm.Client.Metadata.EntityAttribute("LeadProductSet")]
	[System.Runtime.Serialization.DataContractAttribute()]
	public partial class LeadProduct : Microsoft.Xrm.Client.CrmEntity
	{
		public const string EntityLogicalName = "leadproduct";
		
		public LeadProduct() : 
				base(EntityLogicalName)
		{
		}
	}
	
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("letter")]
	[System.Data.Services.Common.DataServiceKeyAttribute("Id")]
	[System.Data.Services.IgnorePropertiesAttribute("Item", "Attributes", "EntityState", "FormattedValues", "RelatedEntities", "ExtensionData")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "5.0.9688.583")]
	[Microsoft.Xrm.Client.Metadata.EntityAttribute("LetterSet")]
	[System.Runtime.Serialization.DataContractAttribute()]
	public partial class Letter : Microsoft.Xrm.Client.CrmEntity
	{
		public const string EntityLogicalName = "letter";
		
		public Letter() : 
				base(EntityLogicalName)
		{
		}
	}
	
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("license")]
	[System.Data.Services.Common.DataServiceKeyAttribute("Id")]
	[System.Data.Services.IgnorePropertiesAttribute("Item", "Attributes", "EntityState", "FormattedValues", "RelatedEntities", "ExtensionData")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "5.0.9688.583")]
	[Microsoft.Xrm.Client.Metadata.EntityAttribute("LicenseSet")]
	[System.Runtime.Serialization.DataContractAttribute()]
	public partial class License : Microsoft.Xrm.Client.CrmEntity
	{
		public const string EntityLogicalName = "license";
		
		public License() : 
				base(EntityLogicalName)
		{
		}
	}
	
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("list")]
	[System.Data.Services.Common.DataServiceKeyAttribute("Id")]
	[System.Data.Services.IgnorePropertiesAttribute("Item", "Attributes", "EntityState", "FormattedValues", "RelatedEntities", "ExtensionData")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "5.0.9688.583")]
	[Microsoft.Xrm.Client.Metadata.EntityAttribute("ListSet")]
	[System.Runtime.Serialization.DataContractAttribute()]
	public partial class List : Microsoft.Xrm.Client.CrmEntity
	{
		public const string EntityLogicalName = "list";
		
		public List() : 
				base(EntityLogicalName)
		{
		}
	}
	
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("listmember")]
	[System.Data.Services.Common.DataServiceKeyAttribute("Id")]
	[System.Data.Services.IgnorePropertiesAttribute("Item", "Attributes", "EntityState", "FormattedValues", "RelatedEntities", "ExtensionData")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "5.0.9688.583")]
	[Microsoft.Xrm.Client.Metadata.EntityAttribute("ListMemberSet")]
	[System.Runtime.Serialization.DataContractAttribute()]
	public partial class ListMember : Microsoft.Xrm.Client.CrmEntity
	{
		public const string EntityLogicalName = "listmember";
		
		public ListMember() : 
				base(EntityLogicalName)
		{
		}
	}
	
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("lookupmapping")]
	[System.Data.Services.Common.DataServiceKeyAttribute("Id")]
	[System.Data.Services.IgnorePropertiesAttribute("Item", "Attributes", "EntityState", "FormattedValues", "RelatedEntities", "ExtensionData")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "5.0.9688.583")]
	[Microsoft.Xrm.Client.Metadata.EntityAttribute("LookUpMappingSet")]
	[System.Runtime.Serialization.DataContractAttribute()]
	public partial class LookUpMapping : Microsoft.Xrm.Client.CrmEntity
	{
		public const string EntityLogicalName = "lookupmapping";
		
		public LookUpMapping() : 
				base(EntityLogicalName)
		{
		}
	}
	
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("mailmergetemplate")]
	[System.Data.Services.Common.DataServiceKeyAttribute("Id")]
	[System.Data.Services.IgnorePropertiesAttribute("Item", "Attributes", "EntityState", "FormattedValues", "RelatedEntities", "ExtensionData")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "5.0.9688.583")]
	[Microsoft.Xrm.Client.Metadata.EntityAttribute("MailMergeTemplateSet")]
	[System.Runtime.Serialization.DataContractAttribute()]
	public partial class MailMergeTemplate : Microsoft.Xrm.Client.CrmEntity
	{
		public const string EntityLogicalName = "mailmergetemplate";
		
		public MailMergeTemplate() : 
				base(EntityLogicalName)
		{
		}
	}
	
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("metric")]
	[System.Data.Services.Common.DataServiceKeyAttribute("Id")]
	[System.Data.Services.IgnorePropertiesAttribute("Item", "Attributes", "EntityState", "FormattedValues", "RelatedEntities", "ExtensionData")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "5.0.9688.583")]
	[Microsoft.Xrm.Client.Metadata.EntityAttribute("MetricSet")]
	[System.Runtime.Serialization.DataContractAttribute()]
	public partial class Metric : Microsoft.Xrm.Client.CrmEntity
	{
		public const string EntityLogicalName = "metric";
		
		public Metric() : 
				base(EntityLogicalName)
		{
		}
	}
	
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("opportunity")]
	[System.Data.Services.Common.DataServiceKeyAttribute("Id")]
	[System.Data.Services.IgnorePropertiesAttribute("Item", "Attributes", "EntityState", "FormattedValues", "RelatedEntities", "ExtensionData")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "5.0.9688.583")]
	[Microsoft.Xrm.Client.Metadata.EntityAttribute("OpportunitySet")]
	[System.Runtime.Serialization.DataContractAttribute()]
	public partial class Opportunity : Microsoft.Xrm.Client.CrmEntity
	{
		public const string EntityLogicalName = "opportunity";
		
		public Opportunity() : 
				base(EntityLogicalName)
		{
		}
	}
	
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("opportunityclose")]
	[System.Data.Services.Common.DataServiceKeyAttribute("Id")]
	[System.Data.Services.IgnorePropertiesAttribute("Item", "Attributes", "EntityState", "FormattedValues", "RelatedEntities", "ExtensionData")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "5.0.9688.583")]
	[Microsoft.Xrm.Client.Metadata.EntityAttribute("OpportunityCloseSet")]
	[System.Runtime.Serialization.DataContractAttribute()]
	public partial class OpportunityClose : Microsoft.Xrm.Client.CrmEntity
	{
		public const string EntityLogicalName = "opportunityclose";
		
		public OpportunityClose() : 
				base(EntityLogicalName)
		{
		}
	}
	
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("opportunitycompetitors")]
	[System.Data.Services.Common.DataServiceKeyAttribute("Id")]
	[System.Data.Services.IgnorePropertiesAttribute("Item", "Attributes", "EntityState", "FormattedValues", "RelatedEntities", "ExtensionData")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "5.0.9688.583")]
	[Microsoft.Xrm.Client.Metadata.EntityAttribute("OpportunityCompetitorsSet")]
	[System.Runtime.Serialization.DataContractAttribute()]
	public partial class OpportunityCompetitors : Microsoft.Xrm.Client.CrmEntity
	{
		public const string EntityLogicalName = "opportunitycompetitors";
		
		public OpportunityCompetitors() : 
				base(EntityLogicalName)
		{
		}
	}
	
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("opportunityproduct")]
	[System.Data.Services.Common.DataServiceKeyAttribute("Id")]
	[System.Data.Services.IgnorePropertiesAttribute("Item", "Attributes", "EntityState", "FormattedValues", "RelatedEntities", "ExtensionData")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "5.0.9688.583")]
	[Microsoft.Xrm.Client.Metadata.EntityAttribute("OpportunityProductSet")]
	[System.Runtime.Serialization.DataContractAttribute()]
	public partial class OpportunityProduct : Microsoft.Xrm.Client.CrmEntity
	{
		public const string EntityLogicalName = "opportunityproduct";
		
		public OpportunityProduct() : 
				base(EntityLogicalName)
		{
		}
	}
	
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("orderclose")]
	[System.Data.Services.Common.DataServiceKeyAttribute("Id")]
	[System.Data.Services.IgnorePropertiesAttribute("Item", "Attributes", "EntityState", "FormattedValues", "RelatedEntities", "ExtensionData")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "5.0.9688.583")]
	[Microsoft.Xrm.Client.Metadata.EntityAttribute("OrderCloseSet")]
	[System.Runtime.Serialization.DataContractAttribute()]
	public partial class OrderClose : Microsoft.Xrm.Client.CrmEntity
	{
		public const string EntityLogicalName = "orderclose";
		
		public OrderClose() : 
				base(EntityLogicalName)
		{
		}
	}
	
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("organization")]
	[System.Data.Services.Common.DataServiceKeyAttribute("Id")]
	[System.Data.Services.IgnorePropertiesAttribute("Item", "Attributes", "EntityState", "FormattedValues", "RelatedEntities", "ExtensionData")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "5.0.9688.583")]
	[Microsoft.Xrm.Client.Metadata.EntityAttribute("OrganizationSet")]
	[System.Runtime.Serialization.DataContractAttribute()]
	public partial class Organization : Microsoft.Xrm.Client.CrmEntity
	{
		public const string EntityLogicalName = "organization";
		
		public Organization() : 
				base(EntityLogicalName)
		{
		}
	}
	
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("organizationui")]
	[System.Data.Services.Common.DataServiceKeyAttribute("Id")]
	[System.Data.Services.IgnorePropertiesAttribute("Item", "Attributes", "EntityState", "FormattedValues", "RelatedEntities", "ExtensionData")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "5.0.9688.583")]
	[Microsoft.Xrm.Client.Metadata.EntityAttribute("OrganizationUISet")]
	[System.Runtime.Serialization.DataContractAttribute()]
	public partial class OrganizationUI : Microsoft.Xrm.Client.CrmEntity
	{
		public const string EntityLogicalName = "organizationui";
		
		public OrganizationUI() : 
				base(EntityLogicalName)
		{
		}
	}
	
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("ownermapping")]
	[System.Data.Services.Common.DataServiceKeyAttribute("Id")]
	[System.Data.Services.IgnorePropertiesAttribute("Item", "Attributes", "EntityState", "FormattedValues", "RelatedEntities", "ExtensionData")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "5.0.9688.583")]
	[Microsoft.Xrm.Client.Metadata.EntityAttribute("OwnerMappingSet")]
	[System.Runtime.Serialization.DataContractAttribute()]
	public partial class OwnerMapping : Microsoft.Xrm.Client.CrmEntity
	{
		public const string EntityLogicalName = "ownermapping";
		
		public OwnerMapping() : 
				base(EntityLogicalName)
		{
		}
	}
	
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("phonecall")]
	[System.Data.Services.Common.DataServiceKeyAttribute("Id")]
	[System.Data.Services.IgnorePropertiesAttribute("Item", "Attributes", "EntityState", "FormattedValues", "RelatedEntities", "ExtensionData")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "5.0.9688.583")]
	[Microsoft.Xrm.Client.Metadata.EntityAttribute("PhoneCallSet")]
	[System.Runtime.Serialization.DataContractAttribute()]
	public partial class PhoneCall : Microsoft.Xrm.Client.CrmEntity
	{
		public const string EntityLogicalName = "phonecall";
		
		public PhoneCall() : 
				base(EntityLogicalName)
		{
		}
	}
	
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("picklistmapping")]
	[System.Data.Services.Common.DataServiceKeyAttribute("Id")]
	[System.Data.Services.IgnorePropertiesAttribute("Item", "Attributes", "EntityState", "FormattedValues", "RelatedEntities", "ExtensionData")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "5.0.9688.583")]
	[Microsoft.Xrm.Client.Metadata.EntityAttribute("PickListMappingSet")]
	[System.Runtime.Serialization.DataContractAttribute()]
	public partial class PickListMapping : Microsoft.Xrm.Client.CrmEntity
	{
		public const string EntityLogicalName = "picklistmapping";
		
		public PickListMapping() : 
				base(EntityLogicalName)
		{
		}
	}
	
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("pluginassembly")]
	[System.Data.Services.Common.DataServiceKeyAttribute("Id")]
	[System.Data.Services.IgnorePropertiesAttribute("Item", "Attributes", "EntityState", "FormattedValues", "RelatedEntities", "ExtensionData")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "5.0.9688.583")]
	[Microsoft.Xrm.Client.Metadata.EntityAttribute("PluginAssemblySet")]
	[System.Runtime.Serialization.DataContractAttribute()]
	public partial class PluginAssembly : Microsoft.Xrm.Client.CrmEntity
	{
		public const string EntityLogicalName = "pluginassembly";
		
		public PluginAssembly() : 
				base(EntityLogicalName)
		{
		}
	}
	
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("plugintype")]
	[System.Data.Services.Common.DataServiceKeyAttribute("Id")]
	[System.Data.Services.IgnorePropertiesAttribute("Item", "Attributes", "EntityState", "FormattedValues", "RelatedEntities", "ExtensionData")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "5.0.9688.583")]
	[Microsoft.Xrm.Client.Metadata.EntityAttribute("PluginTypeSet")]
	[System.Runtime.Serialization.DataContractAttribute()]
	public partial class PluginType : Microsoft.Xrm.Client.CrmEntity
	{
		public const string EntityLogicalName = "plugintype";
		
		public PluginType() : 
				base(EntityLogicalName)
		{
		}
	}
	
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("plugintypestatistic")]
	[System.Data.Services.Common.DataServiceKeyAttribute("Id")]
	[System.Data.Services.IgnorePropertiesAttribute("Item", "Attributes", "EntityState", "FormattedValues", "RelatedEntities", "ExtensionData")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "5.0.9688.583")]
	[Microsoft.Xrm.Client.Metadata.EntityAttribute("PluginTypeStatisticSet")]
	[System.Runtime.Serialization.DataContractAttribute()]
	public partial class PluginTypeStatistic : Microsoft.Xrm.Client.CrmEntity
	{
		public const string EntityLogicalName = "plugintypestatistic";
		
		public PluginTypeStatistic() : 
				base(EntityLogicalName)
		{
		}
	}
	
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("pricelevel")]
	[System.Data.Services.Common.DataServiceKeyAttribute("Id")]
	[System.Data.Services.IgnorePropertiesAttribute("Item", "Attributes", "EntityState", "FormattedValues", "RelatedEntities", "ExtensionData")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "5.0.9688.583")]
	[Microsoft.Xrm.Client.Metadata.EntityAttribute("PriceLevelSet")]
	[System.Runtime.Serialization.DataContractAttribute()]
	public partial class PriceLevel : Microsoft.Xrm.Client.CrmEntity
	{
		public const string EntityLogicalName = "pricelevel";
		
		public PriceLevel() : 
				base(EntityLogicalName)
		{
		}
	}
	
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("principalentitymap")]
	[System.Data.Services.Common.DataServiceKeyAttribute("Id")]
	[System.Data.Services.IgnorePropertiesAttribute("Item", "Attributes", "EntityState", "FormattedValues", "RelatedEntities", "ExtensionData")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "5.0.9688.583")]
	[Microsoft.Xrm.Client.Metadata.EntityAttribute("PrincipalEntityMapSet")]
	[System.Runtime.Serialization.DataContractAttribute()]
	public partial class PrincipalEntityMap : Microsoft.Xrm.Client.CrmEntity
	{
		public const string EntityLogicalName = "principalentitymap";
		
		public PrincipalEntityMap() : 
				base(EntityLogicalName)
		{
		}
	}
	
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("privilege")]
	[System.Data.Services.Common.DataServiceKeyAttribute("Id")]
	[System.Data.Services.IgnorePropertiesAttribute("Item", "Attributes", "EntityState", "FormattedValues", "RelatedEntities", "ExtensionData")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "5.0.9688.583")]
	[Microsoft.Xrm.Client.Metadata.EntityAttribute("PrivilegeSet")]
	[System.Runtime.Serialization.DataContractAttribute()]
	public partial class Privilege : Microsoft.Xrm.Client.CrmEntity
	{
		public const string EntityLogicalName = "privilege";
		
		public Privilege() : 
				base(EntityLogicalName)
		{
		}
	}
	
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("productassociation")]
	[System.Data.Services.Common.DataServiceKeyAttribute("Id")]
	[System.Data.Services.IgnorePropertiesAttribute("Item", "Attributes", "EntityState", "FormattedValues", "RelatedEntities", "ExtensionData")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "5.0.9688.583")]
	[Microsoft.Xrm.Client.Metadata.EntityAttribute("ProductAssociationSet")]
	[System.Runtime.Serialization.DataContractAttribute()]
	public partial class ProductAssociation : Microsoft.Xrm.Client.CrmEntity
	{
		public const string EntityLogicalName = "productassociation";
		
		public ProductAssociation() : 
				base(EntityLogicalName)
		{
		}
	}
	
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("productpricelevel")]
	[System.Data.Services.Common.DataServiceKeyAttribute("Id")]
	[System.Data.Services.IgnorePropertiesAttribute("Item", "Attributes", "EntityState", "FormattedValues", "RelatedEntities", "ExtensionData")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "5.0.9688.583")]
	[Microsoft.Xrm.Client.Metadata.EntityAttribute("ProductPriceLevelSet")]
	[System.Runtime.Serialization.DataContractAttribute()]
	public partial class ProductPriceLevel : Microsoft.Xrm.Client.CrmEntity
	{
		public const string EntityLogicalName = "productpricelevel";
		
		public ProductPriceLevel() : 
				base(EntityLogicalName)
		{
		}
	}
	
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("productsalesliterature")]
	[System.Data.Services.Common.DataServiceKeyAttribute("Id")]
	[System.Data.Services.IgnorePropertiesAttribute("Item", "Attributes", "EntityState", "FormattedValues", "RelatedEntities", "ExtensionData")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "5.0.9688.583")]
	[Microsoft.Xrm.Client.Metadata.EntityAttribute("ProductSalesLiteratureSet")]
	[System.Runtime.Serialization.DataContractAttribute()]
	public partial class ProductSalesLiterature : Microsoft.Xrm.Client.CrmEntity
	{
		public const string EntityLogicalName = "productsalesliterature";
		
		public ProductSalesLiterature() : 
				base(EntityLogicalName)
		{
		}
	}
	
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("publisher")]
	[System.Data.Services.Common.DataServiceKeyAttribute("Id")]
	[System.Data.Services.IgnorePropertiesAttribute("Item", "Attributes", "EntityState", "FormattedValues", "RelatedEntities", "ExtensionData")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "5.0.9688.583")]
	[Microsoft.Xrm.Client.Metadata.EntityAttribute("PublisherSet")]
	[System.Runtime.Serialization.DataContractAttribute()]
	public partial class Publisher : Microsoft.Xrm.Client.CrmEntity
	{
		public const string EntityLogicalName = "publisher";
		
		public Publisher() : 
				base(EntityLogicalName)
		{
		}
	}
	
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("publisheraddress")]
	[System.Data.Services.Common.DataServiceKeyAttribute("Id")]
	[System.Data.Services.IgnorePropertiesAttribute("Item", "Attributes", "EntityState", "FormattedValues", "RelatedEntities", "ExtensionData")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "5.0.9688.583")]
	[Microsoft.Xrm.Client.Metadata.EntityAttribute("PublisherAddressSet")]
	[System.Runtime.Serialization.DataContractAttribute()]
	public partial class PublisherAddress : Microsoft.Xrm.Client.CrmEntity
	{
		public const string EntityLogicalName = "publisheraddress";
		
		public PublisherAddress() : 
				base(EntityLogicalName)
		{
		}
	}
	
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("quarterlyfiscalcalendar")]
	[System.Data.Services.Common.DataServiceKeyAttribute("Id")]
	[System.Data.Services.IgnorePropertiesAttribute("Item", "Attributes", "EntityState", "FormattedValues", "RelatedEntities", "ExtensionData")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "5.0.9688.583")]
	[Microsoft.Xrm.Client.Metadata.EntityAttribute("QuarterlyFiscalCalendarSet")]
	[System.Runtime.Serialization.DataContractAttribute()]
	public partial class QuarterlyFiscalCalendar : Microsoft.Xrm.Client.CrmEntity
	{
		public const string EntityLogicalName = "quarterlyfiscalcalendar";
		
		public QuarterlyFiscalCalendar() : 
				base(EntityLogicalName)
		{
		}
	}
	
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("queue")]
	[System.Data.Services.Common.DataServiceKeyAttribute("Id")]
	[System.Data.Services.IgnorePropertiesAttribute("Item", "Attributes", "EntityState", "FormattedValues", "RelatedEntities", "ExtensionData")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "5.0.9688.583")]
	[Microsoft.Xrm.Client.Metadata.EntityAttribute("QueueSet")]
	[System.Runtime.Serialization.DataContractAttribute()]
	public partial class Queue : Microsoft.Xrm.Client.CrmEntity
	{
		public const string EntityLogicalName = "queue";
		
		public Queue() : 
				base(EntityLogicalName)
		{
		}
	}
	
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("quote")]
	[System.Data.Services.Common.DataServiceKeyAttribute("Id")]
	[System.Data.Services.IgnorePropertiesAttribute("Item", "Attributes", "EntityState", "FormattedValues", "RelatedEntities", "ExtensionData")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "5.0.9688.583")]
	[Microsoft.Xrm.Client.Metadata.EntityAttribute("QuoteSet")]
	[System.Runtime.Serialization.DataContractAttribute()]
	public partial class Quote : Microsoft.Xrm.Client.CrmEntity
	{
		public const string EntityLogicalName = "quote";
		
		public Quote() : 
				base(EntityLogicalName)
		{
		}
	}
	
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("quoteclose")]
	[System.Data.Services.Common.DataServiceKeyAttribute("Id")]
	[System.Data.Services.IgnorePropertiesAttribute("Item", "Attributes", "EntityState", "FormattedValues", "RelatedEntities", "ExtensionData")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "5.0.9688.583")]
	[Microsoft.Xrm.Client.Metadata.EntityAttribute("QuoteCloseSet")]
	[System.Runtime.Serialization.DataContractAttribute()]
	public partial class QuoteClose : Microsoft.Xrm.Client.CrmEntity
	{
		public const string EntityLogicalName = "quoteclose";
		
		public QuoteClose() : 
				base(EntityLogicalName)
		{
		}
	}
	
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("quotedetail")]
	[System.Data.Services.Common.DataServiceKeyAttribute("Id")]
	[System.Data.Services.IgnorePropertiesAttribute("Item", "Attributes", "EntityState", "FormattedValues", "RelatedEntities", "ExtensionData")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "5.0.9688.583")]
	[Microsoft.Xrm.Client.Metadata.EntityAttribute("QuoteDetailSet")]
	[System.Runtime.Serialization.DataContractAttribute()]
	public partial class QuoteDetail : Microsoft.Xrm.Client.CrmEntity
	{
		public const string EntityLogicalName = "quotedetail";
		
		public QuoteDetail() : 
				base(EntityLogicalName)
		{
		}
	}
	
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("recurrencerule")]
	[System.Data.Services.Common.DataServiceKeyAttribute("Id")]
	[System.Data.Services.IgnorePropertiesAttribute("Item", "Attributes", "EntityState", "FormattedValues", "RelatedEntities", "ExtensionData")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "5.0.9688.583")]
	[Microsoft.Xrm.Client.Metadata.EntityAttribute("RecurrenceRuleSet")]
	[System.Runtime.Serialization.DataContractAttribute()]
	public partial class RecurrenceRule : Microsoft.Xrm.Client.CrmEntity
	{
		public const string EntityLogicalName = "recurrencerule";
		
		public RecurrenceRule() : 
				base(EntityLogicalName)
		{
		}
	}
	
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("recurringappointmentmaster")]
	[System.Data.Services.Common.DataServiceKeyAttribute("Id")]
	[System.Data.Services.IgnorePropertiesAttribute("Item", "Attributes", "EntityState", "FormattedValues", "RelatedEntities", "ExtensionData")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "5.0.9688.583")]
	[Microsoft.Xrm.Client.Metadata.EntityAttribute("RecurringAppointmentMasterSet")]
	[System.Runtime.Serialization.DataContractAttribute()]
	public partial class RecurringAppointmentMaster : Microsoft.Xrm.Client.CrmEntity
	{
		public const string EntityLogicalName = "recurringappointmentmaster";
		
		public RecurringAppointmentMaster() : 
				base(EntityLogicalName)
		{
		}
	}
	
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("relationshiprole")]
	[System.Data.Services.Common.DataServiceKeyAttribute("Id")]
	[System.Data.Services.IgnorePropertiesAttribute("Item", "Attributes", "EntityState", "FormattedValues", "RelatedEntities", "ExtensionData")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "5.0.9688.583")]
	[Microsoft.Xrm.Client.Metadata.EntityAttribute("RelationshipRoleSet")]
	[System.Runtime.Serialization.DataContractAttribute()]
	public partial class RelationshipRole : Microsoft.Xrm.Client.CrmEntity
	{
		public const string EntityLogicalName = "relationshiprole";
		
		public RelationshipRole() : 
				base(EntityLogicalName)
		{
		}
	}
	
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("relationshiprolemap")]
	[System.Data.Services.Common.DataServiceKeyAttribute("Id")]
	[System.Data.Services.IgnorePropertiesAttribute("Item", "Attributes", "EntityState", "FormattedValues", "RelatedEntities", "ExtensionData")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "5.0.9688.583")]
	[Microsoft.Xrm.Client.Metadata.EntityAttribute("RelationshipRoleMapSet")]
	[System.Runtime.Serialization.DataContractAttribute()]
	public partial class RelationshipRoleMap : Microsoft.Xrm.Client.CrmEntity
	{
		public const string EntityLogicalName = "relationshiprolemap";
		
		public RelationshipRoleMap() : 
				base(EntityLogicalName)
		{
		}
	}
	
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("report")]
	[System.Data.Services.Common.DataServiceKeyAttribute("Id")]
	[System.Data.Services.IgnorePropertiesAttribute("Item", "Attributes", "EntityState", "FormattedValues", "RelatedEntities", "ExtensionData")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "5.0.9688.583")]
	[Microsoft.Xrm.Client.Metadata.EntityAttribute("ReportSet")]
	[System.Runtime.Serialization.DataContractAttribute()]
	public partial class Report : Microsoft.Xrm.Client.CrmEntity
	{
		public const string EntityLogicalName = "report";
		
		public Report() : 
				base(EntityLogicalName)
		{
		}
	}
	
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("reportcategory")]
	[System.Data.Services.Common.DataServiceKeyAttribute("Id")]
	[System.Data.Services.IgnorePropertiesAttribute("Item", "Attributes", "EntityState", "FormattedValues", "RelatedEntities", "ExtensionData")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "5.0.9688.583")]
	[Microsoft.Xrm.Client.Metadata.EntityAttribute("ReportCategorySet")]
	[System.Runtime.Serialization.DataContractAttribute()]
	public partial class ReportCategory : Microsoft.Xrm.Client.CrmEntity
	{
		public const string EntityLogicalName = "reportcategory";
		
		public ReportCategory() : 
				base(EntityLogicalName)
		{
		}
	}
	
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("reportentity")]
	[System.Data.Services.Common.DataServiceKeyAttribute("Id")]
	[System.Data.Services.IgnorePropertiesAttribute("Item", "Attributes", "EntityState", "FormattedValues", "RelatedEntities", "ExtensionData")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "5.0.9688.583")]
	[Microsoft.Xrm.Client.Metadata.EntityAttribute("ReportEntitySet")]
	[System.Runtime.Serialization.DataContractAttribute()]
	public partial class ReportEntity : Microsoft.Xrm.Client.CrmEntity
	{
		public const string EntityLogicalName = "reportentity";
		
		public ReportEntity() : 
				base(EntityLogicalName)
		{
		}
	}
	
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("reportlink")]
	[System.Data.Services.Common.DataServiceKeyAttribute("Id")]
	[System.Data.Services.IgnorePropertiesAttribute("Item", "Attributes", "EntityState", "FormattedValues", "RelatedEntities", "ExtensionData")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "5.0.9688.583")]
	[Microsoft.Xrm.Client.Metadata.EntityAttribute("ReportLinkSet")]
	[System.Runtime.Serialization.DataContractAttribute()]
	public partial class ReportLink : Microsoft.Xrm.Client.CrmEntity
	{
		public const string EntityLogicalName = "reportlink";
		
		public ReportLink() : 
				base(EntityLogicalName)
		{
		}
	}
	
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("reportvisibility")]
	[System.Data.Services.Common.DataServiceKeyAttribute("Id")]
	[System.Data.Services.IgnorePropertiesAttribute("Item", "Attributes", "EntityState", "FormattedValues", "RelatedEntities", "ExtensionData")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "5.0.9688.583")]
	[Microsoft.Xrm.Client.Metadata.EntityAttribute("ReportVisibilitySet")]
	[System.Runtime.Serialization.DataContractAttribute()]
	public partial class ReportVisibility : Microsoft.Xrm.Client.CrmEntity
	{
		public const string EntityLogicalName = "reportvisibility";
		
		public ReportVisibility() : 
				base(EntityLogicalName)
		{
		}
	}
	
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("resource")]
	[System.Data.Services.Common.DataServiceKeyAttribute("Id")]
	[System.Data.Services.IgnorePropertiesAttribute("Item", "Attributes", "EntityState", "FormattedValues", "RelatedEntities", "ExtensionData")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "5.0.9688.583")]
	[Microsoft.Xrm.Client.Metadata.EntityAttribute("ResourceSet")]
	[System.Runtime.Serialization.DataContractAttribute()]
	public partial class Resource : Microsoft.Xrm.Client.CrmEntity
	{
		public const string EntityLogicalName = "resource";
		
		public Resource() : 
				base(EntityLogicalName)
		{
		}
	}
	
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("resourcegroup")]
	[System.Data.Services.Common.DataServiceKeyAttribute("Id")]
	[System.Data.Services.IgnorePropertiesAttribute("Item", "Attributes", "EntityState", "FormattedValues", "RelatedEntities", "ExtensionData")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "5.0.9688.583")]
	[Microsoft.Xrm.Client.Metadata.EntityAttribute("ResourceGroupSet")]
	[System.Runtime.Serialization.DataContractAttribute()]
	public partial class ResourceGroup : Microsoft.Xrm.Client.CrmEntity
	{
		public const string EntityLogicalName = "resourcegroup";
		
		public ResourceGroup() : 
				base(EntityLogicalName)
		{
		}
	}
	
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("resourcespec")]
	[System.Data.Services.Common.DataServiceKeyAttribute("Id")]
	[System.Data.Services.IgnorePropertiesAttribute("Item", "Attributes", "EntityState", "FormattedValues", "RelatedEntities", "ExtensionData")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "5.0.9688.583")]
	[Microsoft.Xrm.Client.Metadata.EntityAttribute("ResourceSpecSet")]
	[System.Runtime.Serialization.DataContractAttribute()]
	public partial class ResourceSpec : Microsoft.Xrm.Client.CrmEntity
	{
		public const string EntityLogicalName = "resourcespec";
		
		public ResourceSpec() : 
				base(EntityLogicalName)
		{
		}
	}
	
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("ribboncustomization")]
	[System.Data.Services.Common.DataServiceKeyAttribute("Id")]
	[System.Data.Services.IgnorePropertiesAttribute("Item", "Attributes", "EntityState", "FormattedValues", "RelatedEntities", "ExtensionData")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "5.0.9688.583")]
	[Microsoft.Xrm.Client.Metadata.EntityAttribute("RibbonCustomizationSet")]
	[System.Runtime.Serialization.DataContractAttribute()]
	public partial class RibbonCustomization : Microsoft.Xrm.Client.CrmEntity
	{
		public const string EntityLogicalName = "ribboncustomization";
		
		public RibbonCustomization() : 
				base(EntityLogicalName)
		{
		}
	}
	
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("role")]
	[System.Data.Services.Common.DataServiceKeyAttribute("Id")]
	[System.Data.Services.IgnorePropertiesAttribute("Item", "Attributes", "EntityState", "FormattedValues", "RelatedEntities", "ExtensionData")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "5.0.9688.583")]
	[Microsoft.Xrm.Client.Metadata.EntityAttribute("RoleSet")]
	[System.Runtime.Serialization.DataContractAttribute()]
	public partial class Role : Microsoft.Xrm.Client.CrmEntity
	{
		public const string EntityLogicalName = "role";
		
		public Role() : 
				base(EntityLogicalName)
		{
		}
	}
	
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("roleprivileges")]
	[System.Data.Services.Common.DataServiceKeyAttribute("Id")]
	[System.Data.Services.IgnorePropertiesAttribute("Item", "Attributes", "EntityState", "FormattedValues", "RelatedEntities", "ExtensionData")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "5.0.9688.583")]
	[Microsoft.Xrm.Client.Metadata.EntityAttribute("RolePrivilegesSet")]
	[System.Runtime.Serialization.DataContractAttribute()]
	public partial class RolePrivileges : Microsoft.Xrm.Client.CrmEntity
	{
		public const string EntityLogicalName = "roleprivileges";
		
		public RolePrivileges() : 
				base(EntityLogicalName)
		{
		}
	}
	
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("roletemplateprivileges")]
	[System.Data.Services.Common.DataServiceKeyAttribute("Id")]
	[System.Data.Services.IgnorePropertiesAttribute("Item", "Attributes", "EntityState", "FormattedValues", "RelatedEntities", "ExtensionData")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "5.0.9688.583")]
	[Microsoft.Xrm.Client.Metadata.EntityAttribute("RoleTemplatePrivilegesSet")]
	[System.Runtime.Serialization.DataContractAttribute()]
	public partial class RoleTemplatePrivileges : Microsoft.Xrm.Client.CrmEntity
	{
		public const string EntityLogicalName = "roletemplateprivileges";
		
		public RoleTemplatePrivileges() : 
				base(EntityLogicalName)
		{
		}
	}
	
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("rollupfield")]
	[System.Data.Services.Common.DataServiceKeyAttribute("Id")]
	[System.Data.Services.IgnorePropertiesAttribute("Item", "Attributes", "EntityState", "FormattedValues", "RelatedEntities", "ExtensionData")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "5.0.9688.583")]
	[Microsoft.Xrm.Client.Metadata.EntityAttribute("RollupFieldSet")]
	[System.Runtime.Serialization.DataContractAttribute()]
	public partial class RollupField : Microsoft.Xrm.Client.CrmEntity
	{
		public const string EntityLogicalName = "rollupfield";
		
		public RollupField() : 
				base(EntityLogicalName)
		{
		}
	}
	
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("salesliterature")]
	[System.Data.Services.Common.DataServiceKeyAttribute("Id")]
	[System.Data.Services.IgnorePropertiesAttribute("Item", "Attributes", "EntityState", "FormattedValues", "RelatedEntities", "ExtensionData")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "5.0.9688.583")]
	[Microsoft.Xrm.Client.Metadata.EntityAttribute("SalesLiteratureSet")]
	[System.Runtime.Serialization.DataContractAttribute()]
	public partial class SalesLiterature : Microsoft.Xrm.Client.CrmEntity
	{
		public const string EntityLogicalName = "salesliterature";
		
		public SalesLiterature() : 
				base(EntityLogicalName)
		{
		}
	}
	
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("salesliteratureitem")]
	[System.Data.Services.Common.DataServiceKeyAttribute("Id")]
	[System.Data.Services.IgnorePropertiesAttribute("Item", "Attributes", "EntityState", "FormattedValues", "RelatedEntities", "ExtensionData")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "5.0.9688.583")]
	[Microsoft.Xrm.Client.Metadata.EntityAttribute("SalesLiteratureItemSet")]
	[System.Runtime.Serialization.DataContractAttribute()]
	public partial class SalesLiteratureItem : Microsoft.Xrm.Client.CrmEntity
	{
		public const string EntityLogicalName = "salesliteratureitem";
		
		public SalesLiteratureItem() : 
				base(EntityLogicalName)
		{
		}
	}
	
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("salesorder")]
	[System.Data.Services.Common.DataServiceKeyAttribute("Id")]
	[System.Data.Services.IgnorePropertiesAttribute("Item", "Attributes", "EntityState", "FormattedValues", "RelatedEntities", "ExtensionData")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "5.0.9688.583")]
	[Microsoft.Xrm.Client.Metadata.EntityAttribute("SalesOrderSet")]
	[System.Runtime.Serialization.DataContractAttribute()]
	public partial class SalesOrder : Microsoft.Xrm.Client.CrmEntity
	{
		public const string EntityLogicalName = "salesorder";
		
		public SalesOrder() : 
				base(EntityLogicalName)
		{
		}
	}
	
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("salesorderdetail")]
	[System.Data.Services.Common.DataServiceKeyAttribute("Id")]
	[System.Data.Services.IgnorePropertiesAttribute("Item", "Attributes", "EntityState", "FormattedValues", "RelatedEntities", "ExtensionData")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "5.0.9688.583")]
	[Microsoft.Xrm.Client.Metadata.EntityAttribute("SalesOrderDetailSet")]
	[System.Runtime.Serialization.DataContractAttribute()]
	public partial class SalesOrderDetail : Microsoft.Xrm.Client.CrmEntity
	{
		public const string EntityLogicalName = "salesorderdetail";
		
		public SalesOrderDetail() : 
				base(EntityLogicalName)
		{
		}
	}
	
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("savedquery")]
	[System.Data.Services.Common.DataServiceKeyAttribute("Id")]
	[System.Data.Services.IgnorePropertiesAttribute("Item", "Attributes", "EntityState", "FormattedValues", "RelatedEntities", "ExtensionData")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "5.0.9688.583")]
	[Microsoft.Xrm.Client.Metadata.EntityAttribute("SavedQuerySet")]
	[System.Runtime.Serialization.DataContractAttribute()]
	public partial class SavedQuery : Microsoft.Xrm.Client.CrmEntity
	{
		public const string EntityLogicalName = "savedquery";
		
		public SavedQuery() : 
				base(EntityLogicalName)
		{
		}
	}
	
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("savedqueryvisualization")]
	[System.Data.Services.Common.DataServiceKeyAttribute("Id")]
	[System.Data.Services.IgnorePropertiesAttribute("Item", "Attributes", "EntityState", "FormattedValues", "RelatedEntities", "ExtensionData")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "5.0.9688.583")]
	[Microsoft.Xrm.Client.Metadata.EntityAttribute("SavedQueryVisualizationSet")]
	[System.Runtime.Serialization.DataContractAttribute()]
	public partial class SavedQueryVisualization : Microsoft.Xrm.Client.CrmEntity
	{
		public const string EntityLogicalName = "savedqueryvisualization";
		
		public SavedQueryVisualization() : 
				base(EntityLogicalName)
		{
		}
	}
	
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("sdkmessage")]
	[System.Data.Services.Common.DataServiceKeyAttribute("Id")]
	[System.Data.Services.IgnorePropertiesAttribute("Item", "Attributes", "EntityState", "FormattedValues", "RelatedEntities", "ExtensionData")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "5.0.9688.583")]
	[Microsoft.Xrm.Client.Metadata.EntityAttribute("SdkMessageSet")]
	[System.Runtime.Serialization.DataContractAttribute()]
	public partial class SdkMessage : Microsoft.Xrm.Client.CrmEntity
	{
		public const string EntityLogicalName = "sdkmessage";
		
		public SdkMessage() : 
				base(EntityLogicalName)
		{
		}
	}
	
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("sdkmessagefilter")]
	[System.Data.Services.Common.DataServiceKeyAttribute("Id")]
	[System.Data.Services.IgnorePropertiesAttribute("Item", "Attributes", "EntityState", "FormattedValues", "RelatedEntities", "ExtensionData")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "5.0.9688.583")]
	[Microsoft.Xrm.Client.Metadata.EntityAttribute("SdkMessageFilterSet")]
	[System.Runtime.Serialization.DataContractAttribute()]
	public partial class SdkMessageFilter : Microsoft.Xrm.Client.CrmEntity
	{
		public const string EntityLogicalName = "sdkmessagefilter";
		
		public SdkMessageFilter() : 
				base(EntityLogicalName)
		{
		}
	}
	
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("sdkmessagepair")]
	[System.Data.Services.Common.DataServiceKeyAttribute("Id")]
	[System.Data.Services.IgnorePropertiesAttribute("Item", "Attributes", "EntityState", "FormattedValues", "RelatedEntities", "ExtensionData")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "5.0.9688.583")]
	[Microsoft.Xrm.Client.Metadata.EntityAttribute("SdkMessagePairSet")]
	[System.Runtime.Serialization.DataContractAttribute()]
	public partial class SdkMessagePair : Microsoft.Xrm.Client.CrmEntity
	{
		public const string EntityLogicalName = "sdkmessagepair";
		
		public SdkMessagePair() : 
				base(EntityLogicalName)
		{
		}
	}
	
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("sdkmessageprocessingstep")]
	[System.Data.Services.Common.DataServiceKeyAttribute("Id")]
	[System.Data.Services.IgnorePropertiesAttribute("Item", "Attributes", "EntityState", "FormattedValues", "RelatedEntities", "ExtensionData")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "5.0.9688.583")]
	[Microsoft.Xrm.Client.Metadata.EntityAttribute("SdkMessageProcessingStepSet")]
	[System.Runtime.Serialization.DataContractAttribute()]
	public partial class SdkMessageProcessingStep : Microsoft.Xrm.Client.CrmEntity
	{
		public const string EntityLogicalName = "sdkmessageprocessingstep";
		
		public SdkMessageProcessingStep() : 
				base(EntityLogicalName)
		{
		}
	}
	
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("sdkmessageprocessingstepimage")]
	[System.Data.Services.Common.DataServiceKeyAttribute("Id")]
	[System.Data.Services.IgnorePropertiesAttribute("Item", "Attributes", "EntityState", "FormattedValues", "RelatedEntities", "ExtensionData")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "5.0.9688.583")]
	[Microsoft.Xrm.Client.Metadata.EntityAttribute("SdkMessageProcessingStepImageSet")]
	[System.Runtime.Serialization.DataContractAttribute()]
	public partial class SdkMessageProcessingStepImage : Microsoft.Xrm.Client.CrmEntity
	{
		public const string EntityLogicalName = "sdkmessageprocessingstepimage";
		
		public SdkMessageProcessingStepImage() : 
				base(EntityLogicalName)
		{
		}
	}
	
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("sdkmessageprocessingstepsecureconfig")]
	[System.Data.Services.Common.DataServiceKeyAttribute("Id")]
	[System.Data.Services.IgnorePropertiesAttribute("Item", "Attributes", "EntityState", "FormattedValues", "RelatedEntities", "ExtensionData")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "5.0.9688.583")]
	[Microsoft.Xrm.Client.Metadata.EntityAttribute("SdkMessageProcessingStepSecureConfigSet")]
	[System.Runtime.Serialization.DataContractAttribute()]
	public partial class SdkMessageProcessingStepSecureConfig : Microsoft.Xrm.Client.CrmEntity
	{
		public const string EntityLogicalName = "sdkmessageprocessingstepsecureconfig";
		
		public SdkMessageProcessingStepSecureConfig() : 
				base(EntityLogicalName)
		{
		}
	}
	
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("sdkmessagerequest")]
	[System.Data.Services.Common.DataServiceKeyAttribute("Id")]
	[System.Data.Services.IgnorePropertiesAttribute("Item", "Attributes", "EntityState", "FormattedValues", "RelatedEntities", "ExtensionData")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "5.0.9688.583")]
	[Microsoft.Xrm.Client.Metadata.EntityAttribute("SdkMessageRequestSet")]
	[System.Runtime.Serialization.DataContractAttribute()]
	public partial class SdkMessageRequest : Microsoft.Xrm.Client.CrmEntity
	{
		public const string EntityLogicalName = "sdkmessagerequest";
		
		public SdkMessageRequest() : 
				base(EntityLogicalName)
		{
		}
	}
	
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("sdkmessagerequestfield")]
	[System.Data.Services.Common.DataServiceKeyAttribute("Id")]
	[System.Data.Services.IgnorePropertiesAttribute("Item", "Attributes", "EntityState", "FormattedValues", "RelatedEntities", "ExtensionData")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "5.0.9688.583")]
	[Microsoft.Xrm.Client.Metadata.EntityAttribute("SdkMessageRequestFieldSet")]
	[System.Runtime.Serialization.DataContractAttribute()]
	public partial class SdkMessageRequestField : Microsoft.Xrm.Client.CrmEntity
	{
		public const string EntityLogicalName = "sdkmessagerequestfield";
		
		public SdkMessageRequestField() : 
				base(EntityLogicalName)
		{
		}
	}
	
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("sdkmessageresponse")]
	[System.Data.Services.Common.DataServiceKeyAttribute("Id")]
	[System.Data.Services.IgnorePropertiesAttribute("Item", "Attributes", "EntityState", "FormattedValues", "RelatedEntities", "ExtensionData")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "5.0.9688.583")]
	[Microsoft.Xrm.Client.Metadata.EntityAttribute("SdkMessageResponseSet")]
	[System.Runtime.Serialization.DataContractAttribute()]
	public partial class SdkMessageResponse : Microsoft.Xrm.Client.CrmEntity
	{
		public const string EntityLogicalName = "sdkmessageresponse";
		
		public SdkMessageResponse() : 
				base(EntityLogicalName)
		{
		}
	}
	
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("sdkmessageresponsefield")]
	[System.Data.Services.Common.DataServiceKeyAttribute("Id")]
	[System.Data.Services.IgnorePropertiesAttribute("Item", "Attributes", "EntityState", "FormattedValues", "RelatedEntities", "ExtensionData")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "5.0.9688.583")]
	[Microsoft.Xrm.Client.Metadata.EntityAttribute("SdkMessageResponseFieldSet")]
	[System.Runtime.Serialization.DataContractAttribute()]
	public partial class SdkMessageResponseField : Microsoft.Xrm.Client.CrmEntity
	{
		public const string EntityLogicalName = "sdkmessageresponsefield";
		
		public SdkMessageResponseField() : 
				base(EntityLogicalName)
		{
		}
	}
	
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("semiannualfiscalcalendar")]
	[System.Data.Services.Common.DataServiceKeyAttribute("Id")]
	[System.Data.Services.IgnorePropertiesAttribute("Item", "Attributes", "EntityState", "FormattedValues", "RelatedEntities", "ExtensionData")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "5.0.9688.583")]
	[Microsoft.Xrm.Client.Metadata.EntityAttribute("SemiAnnualFiscalCalendarSet")]
	[System.Runtime.Serialization.DataContractAttribute()]
	public partial class SemiAnnualFiscalCalendar : Microsoft.Xrm.Client.CrmEntity
	{
		public const string EntityLogicalName = "semiannualfiscalcalendar";
		
		public SemiAnnualFiscalCalendar() : 
				base(EntityLogicalName)
		{
		}
	}
	
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("service")]
	[System.Data.Services.Common.DataServiceKeyAttribute("Id")]
	[System.Data.Services.IgnorePropertiesAttribute("Item", "Attributes", "EntityState", "FormattedValues", "RelatedEntities", "ExtensionData")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "5.0.9688.583")]
	[Microsoft.Xrm.Client.Metadata.EntityAttribute("ServiceSet")]
	[System.Runtime.Serialization.DataContractAttribute()]
	public partial class Service : Microsoft.Xrm.Client.CrmEntity
	{
		public const string EntityLogicalName = "service";
		
		public Service() : 
				base(EntityLogicalName)
		{
		}
	}
	
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("serviceappointment")]
	[System.Data.Services.Common.DataServiceKeyAttribute("Id")]
	[System.Data.Services.IgnorePropertiesAttribute("Item", "Attributes", "EntityState", "FormattedValues", "RelatedEntities", "ExtensionData")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "5.0.9688.583")]
	[Microsoft.Xrm.Client.Metadata.EntityAttribute("ServiceAppointmentSet")]
	[System.Runtime.Serialization.DataContractAttribute()]
	public partial class ServiceAppointment : Microsoft.Xrm.Client.CrmEntity
	{
		public const string EntityLogicalName = "serviceappointment";
		
		public ServiceAppointment() : 
				base(EntityLogicalName)
		{
		}
	}
	
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("servicecontractcontacts")]
	[System.Data.Services.Common.DataServiceKeyAttribute("Id")]
	[System.Data.Services.IgnorePropertiesAttribute("Item", "Attributes", "EntityState", "FormattedValues", "RelatedEntities", "ExtensionData")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "5.0.9688.583")]
	[Microsoft.Xrm.Client.Metadata.EntityAttribute("ServiceContractContactsSet")]
	[System.Runtime.Serialization.DataContractAttribute()]
	public partial class ServiceContractContacts : Microsoft.Xrm.Client.CrmEntity
	{
		public const string EntityLogicalName = "servicecontractcontacts";
		
		public ServiceContractContacts() : 
				base(EntityLogicalName)
		{
		}
	}
	
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("serviceendpoint")]
	[System.Data.Services.Common.DataServiceKeyAttribute("Id")]
	[System.Data.Services.IgnorePropertiesAttribute("Item", "Attributes", "EntityState", "FormattedValues", "RelatedEntities", "ExtensionData")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "5.0.9688.583")]
	[Microsoft.Xrm.Client.Metadata.EntityAttribute("ServiceEndpointSet")]
	[System.Runtime.Serialization.DataContractAttribute()]
	public partial class ServiceEndpoint : Microsoft.Xrm.Client.CrmEntity
	{
		public const string EntityLogicalName = "serviceendpoint";
		
		public ServiceEndpoint() : 
				base(EntityLogicalName)
		{
		}
	}
	
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("sharepointdocumentlocation")]
	[System.Data.Services.Common.DataServiceKeyAttribute("Id")]
	[System.Data.Services.IgnorePropertiesAttribute("Item", "Attributes", "EntityState", "FormattedValues", "RelatedEntities", "ExtensionData")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "5.0.9688.583")]
	[Microsoft.Xrm.Client.Metadata.EntityAttribute("SharePointDocumentLocationSet")]
	[System.Runtime.Serialization.DataContractAttribute()]
	public partial class SharePointDocumentLocation : Microsoft.Xrm.Client.CrmEntity
	{
		public const string EntityLogicalName = "sharepointdocumentlocation";
		
		public SharePointDocumentLocation() : 
				base(EntityLogicalName)
		{
		}
	}
	
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("sharepointsite")]
	[System.Data.Services.Common.DataServiceKeyAttribute("Id")]
	[System.Data.Services.IgnorePropertiesAttribute("Item", "Attributes", "EntityState", "FormattedValues", "RelatedEntities", "ExtensionData")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "5.0.9688.583")]
	[Microsoft.Xrm.Client.Metadata.EntityAttribute("SharePointSiteSet")]
	[System.Runtime.Serialization.DataContractAttribute()]
	public partial class SharePointSite : Microsoft.Xrm.Client.CrmEntity
	{
		public const string EntityLogicalName = "sharepointsite";
		
		public SharePointSite() : 
				base(EntityLogicalName)
		{
		}
	}
	
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("site")]
	[System.Data.Services.Common.DataServiceKeyAttribute("Id")]
	[System.Data.Services.IgnorePropertiesAttribute("Item", "Attributes", "EntityState", "FormattedValues", "RelatedEntities", "ExtensionData")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "5.0.9688.583")]
	[Microsoft.Xrm.Client.Metadata.EntityAttribute("SiteSet")]
	[System.Runtime.Serialization.DataContractAttribute()]
	public partial class Site : Microsoft.Xrm.Client.CrmEntity
	{
		public const string EntityLogicalName = "site";
		
		public Site() : 
				base(EntityLogicalName)
		{
		}
	}
	
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("sitemap")]
	[System.Data.Services.Common.DataServiceKeyAttribute("Id")]
	[System.Data.Services.IgnorePropertiesAttribute("Item", "Attributes", "EntityState", "FormattedValues", "RelatedEntities", "ExtensionData")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "5.0.9688.583")]
	[Microsoft.Xrm.Client.Metadata.EntityAttribute("SiteMapSet")]
	[System.Runtime.Serialization.DataContractAttribute()]
	public partial class SiteMap : Microsoft.Xrm.Client.CrmEntity
	{
		public const string EntityLogicalName = "sitemap";
		
		public SiteMap() : 
				base(EntityLogicalName)
		{
		}
	}
	
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("solution")]
	[System.Data.Services.Common.DataServiceKeyAttribute("Id")]
	[System.Data.Services.IgnorePropertiesAttribute("Item", "Attributes", "EntityState", "FormattedValues", "RelatedEntities", "ExtensionData")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "5.0.9688.583")]
	[Microsoft.Xrm.Client.Metadata.EntityAttribute("SolutionSet")]
	[System.Runtime.Serialization.DataContractAttribute()]
	public partial class Solution : Microsoft.Xrm.Client.CrmEntity
	{
		public const string EntityLogicalName = "solution";
		
		public Solution() : 
				base(EntityLogicalName)
		{
		}
	}
	
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("solutioncomponent")]
	[System.Data.Services.Common.DataServiceKeyAttribute("Id")]
	[System.Data.Services.IgnorePropertiesAttribute("Item", "Attributes", "EntityState", "FormattedValues", "RelatedEntities", "ExtensionData")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "5.0.9688.583")]
	[Microsoft.Xrm.Client.Metadata.EntityAttribute("SolutionComponentSet")]
	[System.Runtime.Serialization.DataContractAttribute()]
	public partial class SolutionComponent : Microsoft.Xrm.Client.CrmEntity
	{
		public const string EntityLogicalName = "solutioncomponent";
		
		public SolutionComponent() : 
				base(EntityLogicalName)
		{
		}
	}
	
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("subject")]
	[System.Data.Services.Common.DataServiceKeyAttribute("Id")]
	[System.Data.Services.IgnorePropertiesAttribute("Item", "Attributes", "EntityState", "FormattedValues", "RelatedEntities", "ExtensionData")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "5.0.9688.583")]
	[Microsoft.Xrm.Client.Metadata.EntityAttribute("SubjectSet")]
	[System.Runtime.Serialization.DataContractAttribute()]
	public partial class Subject : Microsoft.Xrm.Client.CrmEntity
	{
		public const string EntityLogicalName = "subject";
		
		public Subject() : 
				base(EntityLogicalName)
		{
		}
	}
	
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("subscriptionmanuallytrackedobject")]
	[System.Data.Services.Common.DataServiceKeyAttribute("Id")]
	[System.Data.Services.IgnorePropertiesAttribute("Item", "Attributes", "EntityState", "FormattedValues", "RelatedEntities", "ExtensionData")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "5.0.9688.583")]
	[Microsoft.Xrm.Client.Metadata.EntityAttribute("SubscriptionManuallyTrackedObjectSet")]
	[System.Runtime.Serialization.DataContractAttribute()]
	public partial class SubscriptionManuallyTrackedObject : Microsoft.Xrm.Client.CrmEntity
	{
		public const string EntityLogicalName = "subscriptionmanuallytrackedobject";
		
		public SubscriptionManuallyTrackedObject() : 
				base(EntityLogicalName)
		{
		}
	}
	
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("systemform")]
	[System.Data.Services.Common.DataServiceKeyAttribute("Id")]
	[System.Data.Services.IgnorePropertiesAttribute("Item", "Attributes", "EntityState", "FormattedValues", "RelatedEntities", "ExtensionData")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "5.0.9688.583")]
	[Microsoft.Xrm.Client.Metadata.EntityAttribute("SystemFormSet")]
	[System.Runtime.Serialization.DataContractAttribute()]
	public partial class SystemForm : Microsoft.Xrm.Client.CrmEntity
	{
		public const string EntityLogicalName = "systemform";
		
		public SystemForm() : 
				base(EntityLogicalName)
		{
		}
	}
	
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("systemuser")]
	[System.Data.Services.Common.DataServiceKeyAttribute("Id")]
	[System.Data.Services.IgnorePropertiesAttribute("Item", "Attributes", "EntityState", "FormattedValues", "RelatedEntities", "ExtensionData")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "5.0.9688.583")]
	[Microsoft.Xrm.Client.Metadata.EntityAttribute("SystemUserSet")]
	[System.Runtime.Serialization.DataContractAttribute()]
	public partial class SystemUser : Microsoft.Xrm.Client.CrmEntity
	{
		public const string EntityLogicalName = "systemuser";
		
		public SystemUser() : 
				base(EntityLogicalName)
		{
		}
	}
	
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("systemuserlicenses")]
	[System.Data.Services.Common.DataServiceKeyAttribute("Id")]
	[System.Data.Services.IgnorePropertiesAttribute("Item", "Attributes", "EntityState", "FormattedValues", "RelatedEntities", "ExtensionData")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "5.0.9688.583")]
	[Microsoft.Xrm.Client.Metadata.EntityAttribute("SystemUserLicensesSet")]
	[System.Runtime.Serialization.DataContractAttribute()]
	public partial class SystemUserLicenses : Microsoft.Xrm.Client.CrmEntity
	{
		public const string EntityLogicalName = "systemuserlicenses";
		
		public SystemUserLicenses() : 
				base(EntityLogicalName)
		{
		}
	}
	
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("systemuserprofiles")]
	[System.Data.Services.Common.DataServiceKeyAttribute("Id")]
	[System.Data.Services.IgnorePropertiesAttribute("Item", "Attributes", "EntityState", "FormattedValues", "RelatedEntities", "ExtensionData")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "5.0.9688.583")]
	[Microsoft.Xrm.Client.Metadata.EntityAttribute("SystemUserProfilesSet")]
	[System.Runtime.Serialization.DataContractAttribute()]
	public partial class SystemUserProfiles : Microsoft.Xrm.Client.CrmEntity
	{
		public const string EntityLogicalName = "systemuserprofiles";
		
		public SystemUserProfiles() : 
				base(EntityLogicalName)
		{
		}
	}
	
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("systemuserroles")]
	[System.Data.Services.Common.DataServiceKeyAttribute("Id")]
	[System.Data.Services.IgnorePropertiesAttribute("Item", "Attributes", "EntityState", "FormattedValues", "RelatedEntities", "ExtensionData")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "5.0.9688.583")]
	[Microsoft.Xrm.Client.Metadata.EntityAttribute("SystemUserRolesSet")]
	[System.Runtime.Serialization.DataContractAttribute()]
	public partial class SystemUserRoles : Microsoft.Xrm.Client.CrmEntity
	{
		public const string EntityLogicalName = "systemuserroles";
		
		public SystemUserRoles() : 
				base(EntityLogicalName)
		{
		}
	}
	
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("task")]
	[System.Data.Services.Common.DataServiceKeyAttribute("Id")]
	[System.Data.Services.IgnorePropertiesAttribute("Item", "Attributes", "EntityState", "FormattedValues", "RelatedEntities", "ExtensionData")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "5.0.9688.583")]
	[Microsoft.Xrm.Client.Metadata.EntityAttribute("TaskSet")]
	[System.Runtime.Serialization.DataContractAttribute()]
	public partial class Task : Microsoft.Xrm.Client.CrmEntity
	{
		public const string EntityLogicalName = "task";
		
		public Task() : 
				base(EntityLogicalName)
		{
		}
	}
	
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("team")]
	[System.Data.Services.Common.DataServiceKeyAttribute("Id")]
	[System.Data.Services.IgnorePropertiesAttribute("Item", "Attributes", "EntityState", "FormattedValues", "RelatedEntities", "ExtensionData")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "5.0.9688.583")]
	[Microsoft.Xrm.Client.Metadata.EntityAttribute("TeamSet")]
	[System.Runtime.Serialization.DataContractAttribute()]
	public partial class Team : Microsoft.Xrm.Client.CrmEntity
	{
		public const string EntityLogicalName = "team";
		
		public Team() : 
				base(EntityLogicalName)
		{
		}
	}
	
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("teammembership")]
	[System.Data.Services.Common.DataServiceKeyAttribute("Id")]
	[System.Data.Services.IgnorePropertiesAttribute("Item", "Attributes", "EntityState", "FormattedValues", "RelatedEntities", "ExtensionData")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "5.0.9688.583")]
	[Microsoft.Xrm.Client.Metadata.EntityAttribute("TeamMembershipSet")]
	[System.Runtime.Serialization.DataContractAttribute()]
	public partial class TeamMembership : Microsoft.Xrm.Client.CrmEntity
	{
		public const string EntityLogicalName = "teammembership";
		
		public TeamMembership() : 
				base(EntityLogicalName)
		{
		}
	}
	
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("teamprofiles")]
	[System.Data.Services.Common.DataServiceKeyAttribute("Id")]
	[System.Data.Services.IgnorePropertiesAttribute("Item", "Attributes", "EntityState", "FormattedValues", "RelatedEntities", "ExtensionData")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "5.0.9688.583")]
	[Microsoft.Xrm.Client.Metadata.EntityAttribute("TeamProfilesSet")]
	[System.Runtime.Serialization.DataContractAttribute()]
	public partial class TeamProfiles : Microsoft.Xrm.Client.CrmEntity
	{
		public const string EntityLogicalName = "teamprofiles";
		
		public TeamProfiles() : 
				base(EntityLogicalName)
		{
		}
	}
	
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("teamroles")]
	[System.Data.Services.Common.DataServiceKeyAttribute("Id")]
	[System.Data.Services.IgnorePropertiesAttribute("Item", "Attributes", "EntityState", "FormattedValues", "RelatedEntities", "ExtensionData")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "5.0.9688.583")]
	[Microsoft.Xrm.Client.Metadata.EntityAttribute("TeamRolesSet")]
	[System.Runtime.Serialization.DataContractAttribute()]
	public partial class TeamRoles : Microsoft.Xrm.Client.CrmEntity
	{
		public const string EntityLogicalName = "teamroles";
		
		public TeamRoles() : 
				base(EntityLogicalName)
		{
		}
	}
	
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("template")]
	[System.Data.Services.Common.DataServiceKeyAttribute("Id")]
	[System.Data.Services.IgnorePropertiesAttribute("Item", "Attributes", "EntityState", "FormattedValues", "RelatedEntities", "ExtensionData")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "5.0.9688.583")]
	[Microsoft.Xrm.Client.Metadata.EntityAttribute("TemplateSet")]
	[System.Runtime.Serialization.DataContractAttribute()]
	public partial class Template : Microsoft.Xrm.Client.CrmEntity
	{
		public const string EntityLogicalName = "template";
		
		public Template() : 
				base(EntityLogicalName)
		{
		}
	}
	
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("territory")]
	[System.Data.Services.Common.DataServiceKeyAttribute("Id")]
	[System.Data.Services.IgnorePropertiesAttribute("Item", "Attributes", "EntityState", "FormattedValues", "RelatedEntities", "ExtensionData")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "5.0.9688.583")]
	[Microsoft.Xrm.Client.Metadata.EntityAttribute("TerritorySet")]
	[System.Runtime.Serialization.DataContractAttribute()]
	public partial class Territory : Microsoft.Xrm.Client.CrmEntity
	{
		public const string EntityLogicalName = "territory";
		
		public Territory() : 
				base(EntityLogicalName)
		{
		}
	}
	
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("timezonedefinition")]
	[System.Data.Services.Common.DataServiceKeyAttribute("Id")]
	[System.Data.Services.IgnorePropertiesAttribute("Item", "Attributes", "EntityState", "FormattedValues", "RelatedEntities", "ExtensionData")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "5.0.9688.583")]
	[Microsoft.Xrm.Client.Metadata.EntityAttribute("TimeZoneDefinitionSet")]
	[System.Runtime.Serialization.DataContractAttribute()]
	public partial class TimeZoneDefinition : Microsoft.Xrm.Client.CrmEntity
	{
		public const string EntityLogicalName = "timezonedefinition";
		
		public TimeZoneDefinition() : 
				base(EntityLogicalName)
		{
		}
	}
	
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("timezonelocalizedname")]
	[System.Data.Services.Common.DataServiceKeyAttribute("Id")]
	[System.Data.Services.IgnorePropertiesAttribute("Item", "Attributes", "EntityState", "FormattedValues", "RelatedEntities", "ExtensionData")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "5.0.9688.583")]
	[Microsoft.Xrm.Client.Metadata.EntityAttribute("TimeZoneLocalizedNameSet")]
	[System.Runtime.Serialization.DataContractAttribute()]
	public partial class TimeZoneLocalizedName : Microsoft.Xrm.Client.CrmEntity
	{
		public const string EntityLogicalName = "timezonelocalizedname";
		
		public TimeZoneLocalizedName() : 
				base(EntityLogicalName)
		{
		}
	}
	
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("timezonerule")]
	[System.Data.Services.Common.DataServiceKeyAttribute("Id")]
	[System.Data.Services.IgnorePropertiesAttribute("Item", "Attributes", "EntityState", "FormattedValues", "RelatedEntities", "ExtensionData")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "5.0.9688.583")]
	[Microsoft.Xrm.Client.Metadata.EntityAttribute("TimeZoneRuleSet")]
	[System.Runtime.Serialization.DataContractAttribute()]
	public partial class TimeZoneRule : Microsoft.Xrm.Client.CrmEntity
	{
		public const string EntityLogicalName = "timezonerule";
		
		public TimeZoneRule() : 
				base(EntityLogicalName)
		{
		}
	}
	
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("transactioncurrency")]
	[System.Data.Services.Common.DataServiceKeyAttribute("Id")]
	[System.Data.Services.IgnorePropertiesAttribute("Item", "Attributes", "EntityState", "FormattedValues", "RelatedEntities", "ExtensionData")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "5.0.9688.583")]
	[Microsoft.Xrm.Client.Metadata.EntityAttribute("TransactionCurrencySet")]
	[System.Runtime.Serialization.DataContractAttribute()]
	public partial class TransactionCurrency : Microsoft.Xrm.Client.CrmEntity
	{
		public const string EntityLogicalName = "transactioncurrency";
		
		public TransactionCurrency() : 
				base(EntityLogicalName)
		{
		}
	}
	
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("uom")]
	[System.Data.Services.Common.DataServiceKeyAttribute("Id")]
	[System.Data.Services.IgnorePropertiesAttribute("Item", "Attributes", "EntityState", "FormattedValues", "RelatedEntities", "ExtensionData")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "5.0.9688.583")]
	[Microsoft.Xrm.Client.Metadata.EntityAttribute("UoMSet")]
	[System.Runtime.Serialization.DataContractAttribute()]
	public partial class UoM : Microsoft.Xrm.Client.CrmEntity
	{
		public const string EntityLogicalName = "uom";
		
		public UoM() : 
				base(EntityLogicalName)
		{
		}
	}
	
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("uomschedule")]
	[System.Data.Services.Common.DataServiceKeyAttribute("Id")]
	[System.Data.Services.IgnorePropertiesAttribute("Item", "Attributes", "EntityState", "FormattedValues", "RelatedEntities", "ExtensionData")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "5.0.9688.583")]
	[Microsoft.Xrm.Client.Metadata.EntityAttribute("UoMScheduleSet")]
	[System.Runtime.Serialization.DataContractAttribute()]
	public partial class UoMSchedule : Microsoft.Xrm.Client.CrmEntity
	{
		public const string EntityLogicalName = "uomschedule";
		
		public UoMSchedule() : 
				base(EntityLogicalName)
		{
		}
	}
	
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("userentityinstancedata")]
	[System.Data.Services.Common.DataServiceKeyAttribute("Id")]
	[System.Data.Services.IgnorePropertiesAttribute("Item", "Attributes", "EntityState", "FormattedValues", "RelatedEntities", "ExtensionData")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "5.0.9688.583")]
	[Microsoft.Xrm.Client.Metadata.EntityAttribute("UserEntityInstanceDataSet")]
	[System.Runtime.Serialization.DataContractAttribute()]
	public partial class UserEntityInstanceData : Microsoft.Xrm.Client.CrmEntity
	{
		public const string EntityLogicalName = "userentityinstancedata";
		
		public UserEntityInstanceData() : 
				base(EntityLogicalName)
		{
		}
	}
	
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("userentityuisettings")]
	[System.Data.Services.Common.DataServiceKeyAttribute("Id")]
	[System.Data.Services.IgnorePropertiesAttribute("Item", "Attributes", "EntityState", "FormattedValues", "RelatedEntities", "ExtensionData")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "5.0.9688.583")]
	[Microsoft.Xrm.Client.Metadata.EntityAttribute("UserEntityUISettingsSet")]
	[System.Runtime.Serialization.DataContractAttribute()]
	public partial class UserEntityUISettings : Microsoft.Xrm.Client.CrmEntity
	{
		public const string EntityLogicalName = "userentityuisettings";
		
		public UserEntityUISettings() : 
				base(EntityLogicalName)
		{
		}
	}
	
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("userform")]
	[System.Data.Services.Common.DataServiceKeyAttribute("Id")]
	[System.Data.Services.IgnorePropertiesAttribute("Item", "Attributes", "EntityState", "FormattedValues", "RelatedEntities", "ExtensionData")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "5.0.9688.583")]
	[Microsoft.Xrm.Client.Metadata.EntityAttribute("UserFormSet")]
	[System.Runtime.Serialization.DataContractAttribute()]
	public partial class UserForm : Microsoft.Xrm.Client.CrmEntity
	{
		public const string EntityLogicalName = "userform";
		
		public UserForm() : 
				base(EntityLogicalName)
		{
		}
	}
	
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("userquery")]
	[System.Data.Services.Common.DataServiceKeyAttribute("Id")]
	[System.Data.Services.IgnorePropertiesAttribute("Item", "Attributes", "EntityState", "FormattedValues", "RelatedEntities", "ExtensionData")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "5.0.9688.583")]
	[Microsoft.Xrm.Client.Metadata.EntityAttribute("UserQuerySet")]
	[System.Runtime.Serialization.DataContractAttribute()]
	public partial class UserQuery : Microsoft.Xrm.Client.CrmEntity
	{
		public const string EntityLogicalName = "userquery";
		
		public UserQuery() : 
				base(EntityLogicalName)
		{
		}
	}
	
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("userqueryvisualization")]
	[System.Data.Services.Common.DataServiceKeyAttribute("Id")]
	[System.Data.Services.IgnorePropertiesAttribute("Item", "Attributes", "EntityState", "FormattedValues", "RelatedEntities", "ExtensionData")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "5.0.9688.583")]
	[Microsoft.Xrm.Client.Metadata.EntityAttribute("UserQueryVisualizationSet")]
	[System.Runtime.Serialization.DataContractAttribute()]
	public partial class UserQueryVisualization : Microsoft.Xrm.Client.CrmEntity
	{
		public const string EntityLogicalName = "userqueryvisualization";
		
		public UserQueryVisualization() : 
				base(EntityLogicalName)
		{
		}
	}
	
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("usersettings")]
	[System.Data.Services.Common.DataServiceKeyAttribute("Id")]
	[System.Data.Services.IgnorePropertiesAttribute("Item", "Attributes", "EntityState", "FormattedValues", "RelatedEntities", "ExtensionData")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "5.0.9688.583")]
	[Microsoft.Xrm.Client.Metadata.EntityAttribute("UserSettingsSet")]
	[System.Runtime.Serialization.DataContractAttribute()]
	public partial class UserSettings : Microsoft.Xrm.Client.CrmEntity
	{
		public const string EntityLogicalName = "usersettings";
		
		public UserSettings() : 
				base(EntityLogicalName)
		{
		}
	}
	
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("webresource")]
	[System.Data.Services.Common.DataServiceKeyAttribute("Id")]
	[System.Data.Services.IgnorePropertiesAttribute("Item", "Attributes", "EntityState", "FormattedValues", "RelatedEntities", "ExtensionData")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "5.0.9688.583")]
	[Microsoft.Xrm.Client.Metadata.EntityAttribute("WebResourceSet")]
	[System.Runtime.Serialization.DataContractAttribute()]
	public partial class WebResource : Microsoft.Xrm.Client.CrmEntity
	{
		public const string EntityLogicalName = "webresource";
		
		public WebResource() : 
				base(EntityLogicalName)
		{
		}
	}
	
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("workflow")]
	[System.Data.Services.Common.DataServiceKeyAttribute("Id")]
	[System.Data.Services.IgnorePropertiesAttribute("Item", "Attributes", "EntityState", "FormattedValues", "RelatedEntities", "ExtensionData")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "5.0.9688.583")]
	[Microsoft.Xrm.Client.Metadata.EntityAttribute("WorkflowSet")]
	[System.Runtime.Serialization.DataContractAttribute()]
	public partial class Workflow : Microsoft.Xrm.Client.CrmEntity
	{
		public const string EntityLogicalName = "workflow";
		
		public Workflow() : 
				base(EntityLogicalName)
		{
		}
	}
	
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("workflowdependency")]
	[System.Data.Services.Common.DataServiceKeyAttribute("Id")]
	[System.Data.Services.IgnorePropertiesAttribute("Item", "Attributes", "EntityState", "FormattedValues", "RelatedEntities", "ExtensionData")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "5.0.9688.583")]
	[Microsoft.Xrm.Client.Metadata.EntityAttribute("WorkflowDependencySet")]
	[System.Runtime.Serialization.DataContractAttribute()]
	public partial class WorkflowDependency : Microsoft.Xrm.Client.CrmEntity
	{
		public const string EntityLogicalName = "workflowdependency";
		
		public WorkflowDependency() : 
				base(EntityLogicalName)
		{
		}
	}
	
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("workflowlog")]
	[System.Data.Services.Common.DataServiceKeyAttribute("Id")]
	[System.Data.Services.IgnorePropertiesAttribute("Item", "Attributes", "EntityState", "FormattedValues", "RelatedEntities", "ExtensionData")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "5.0.9688.583")]
	[Microsoft.Xrm.Client.Metadata.EntityAttribute("WorkflowLogSet")]
	[System.Runtime.Serialization.DataContractAttribute()]
	public partial class WorkflowLog : Microsoft.Xrm.Client.CrmEntity
	{
		public const string EntityLogicalName = "workflowlog";
		
		public WorkflowLog() : 
				base(EntityLogicalName)
		{
		}
	}
}
