// Generated for this repository from the entity and set names the data service and the entity classes use
// (logical name = lower-case class name, set name = class name + "Set"); only the members those callers need.
[assembly: Microsoft.Xrm.Sdk.Client.ProxyTypesAssemblyAttribute()]

namespace Xrm
{
	/// <summary>
	/// Represents a source of entities bound to a CRM service. It tracks and manages changes made to the retrieved entities.
	/// </summary>
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "5.0.9688.583")]
	public partial class XrmServiceContext : Microsoft.Xrm.Sdk.Client.OrganizationServiceContext
	{
		
		/// <summary>
		/// Constructor.
		/// </summary>
		public XrmServiceContext(Microsoft.Xrm.Sdk.IOrganizationService service) : 
				base(service)
		{
		}
		
		public System.Linq.IQueryable<Xrm.Account> AccountSet
		{
			get
			{
				return this.CreateQuery<Xrm.Account>();
			}
		}
		
		public System.Linq.IQueryable<Xrm.AccountLeads> AccountLeadsSet
		{
			get
			{
				return this.CreateQuery<Xrm.AccountLeads>();
			}
		}
		
		public System.Linq.IQueryable<Xrm.ActivityMimeAttachment> ActivityMimeAttachmentSet
		{
			get
			{
				return this.CreateQuery<Xrm.ActivityMimeAttachment>();
			}
		}
		
		public System.Linq.IQueryable<Xrm.ActivityParty> ActivityPartySet
		{
			get
			{
				return this.CreateQuery<Xrm.ActivityParty>();
			}
		}
		
		public System.Linq.IQueryable<Xrm.ActivityPointer> ActivityPointerSet
		{
			get
			{
				return this.CreateQuery<Xrm.ActivityPointer>();
			}
		}
		
		public System.Linq.IQueryable<Xrm.Adx_contentsnippet> Adx_contentsnippetSet
		{
			get
			{
				return this.CreateQuery<Xrm.Adx_contentsnippet>();
			}
		}
		
		public System.Linq.IQueryable<Xrm.Adx_pagetemplate> Adx_pagetemplateSet
		{
			get
			{
				return this.CreateQuery<Xrm.Adx_pagetemplate>();
			}
		}
		
		public System.Linq.IQueryable<Xrm.Adx_sitemarker> Adx_sitemarkerSet
		{
			get
			{
				return this.CreateQuery<Xrm.Adx_sitemarker>();
			}
		}
		
		public System.Linq.IQueryable<Xrm.Adx_sitesetting> Adx_sitesettingSet
		{
			get
			{
				return this.CreateQuery<Xrm.Adx_sitesetting>();
			}
		}
		
		public System.Linq.IQueryable<Xrm.Adx_webfile> Adx_webfileSet
		{
			get
			{
				return this.CreateQuery<Xrm.Adx_webfile>();
			}
		}
		
		public System.Linq.IQueryable<Xrm.Adx_weblink> Adx_weblinkSet
		{
			get
			{
				return this.CreateQuery<Xrm.Adx_weblink>();
			}
		}
		
		public System.Linq.IQueryable<Xrm.Adx_weblinkset> Adx_weblinksetSet
		{
			get
			{
				return this.CreateQuery<Xrm.Adx_weblinkset>();
			}
		}
		
		public System.Linq.IQueryable<Xrm.adx_webnotificationurl> adx_webnotificationurlSet
		{
			get
			{
				return this.CreateQuery<Xrm.adx_webnotificationurl>();
			}
		}
		
		public System.Linq.IQueryable<Xrm.Adx_webpage> Adx_webpageSet
		{
			get
			{
				return this.CreateQuery<Xrm.Adx_webpage>();
			}
		}
		
		public System.Linq.IQueryable<Xrm.Adx_webrole> Adx_webroleSet
		{
			get
			{
				return this.CreateQuery<Xrm.Adx_webrole>();
			}
		}
		
		public System.Linq.IQueryable<Xrm.adx_webrole_contact> adx_webrole_contactSet
		{
			get
			{
				return this.CreateQuery<Xrm.adx_webrole_contact>();
			}
		}
		
		public System.Linq.IQueryable<Xrm.Adx_website> Adx_websiteSet
		{
			get
			{
				return this.CreateQuery<Xrm.Adx_website>();
			}
		}
		
		public System.Linq.IQueryable<Xrm.adx_website_list> adx_website_listSet
		{
			get
			{
				return this.CreateQuery<Xrm.adx_website_list>();
			}
		}
		
		public System.Linq.IQueryable<Xrm.adx_website_sponsor> adx_website_sponsorSet
		{
			get
			{
				return this.CreateQuery<Xrm.adx_website_sponsor>();
			}
		}
		
		public System.Linq.IQueryable<Xrm.Annotation> AnnotationSet
		{
			get
			{
				return this.CreateQuery<Xrm.Annotation>();
			}
		}
		
		public System.Linq.IQueryable<Xrm.AnnualFiscalCalendar> AnnualFiscalCalendarSet
		{
			get
			{
				return this.CreateQuery<Xrm.AnnualFiscalCalendar>();
			}
		}
		
		public System.Linq.IQueryable<Xrm.Appointment> AppointmentSet
		{
			get
			{
				return this.CreateQuery<Xrm.Appointment>();
			}
		}
		
		public System.Linq.IQueryable<Xrm.AsyncOperation> AsyncOperationSet
		{
			get
			{
				return this.CreateQuery<Xrm.AsyncOperation>();
			}
		}
		
		public System.Linq.IQueryable<Xrm.AttributeMap> AttributeMapSet
		{
			get
			{
				return this.CreateQuery<Xrm.AttributeMap>();
			}
		}
		
		public System.Linq.IQueryable<Xrm.Audit> AuditSet
		{
			get
			{
				return this.CreateQuery<Xrm.Audit>();
			}
		}
		
		public System.Linq.IQueryable<Xrm.BulkDeleteFailure> BulkDeleteFailureSet
		{
			get
			{
				return this.CreateQuery<Xrm.BulkDeleteFailure>();
			}
		}
		
		public System.Linq.IQueryable<Xrm.BulkDeleteOperation> BulkDeleteOperationSet
		{
			get
			{
				return this.CreateQuery<Xrm.BulkDeleteOperation>();
			}
		}
		
		public System.Linq.IQueryable<Xrm.BulkOperation> BulkOperationSet
		{
			get
			{
				return this.CreateQuery<Xrm.BulkOperation>();
			}
		}
		
		public System.Linq.IQueryable<Xrm.BulkOperationLog> BulkOperationLogSet
		{
			get
			{
				return this.CreateQuery<Xrm.BulkOperationLog>();
			}
		}
		
		public System.Linq.IQueryable<Xrm.BusinessUnit> BusinessUnitSet
		{
			get
			{
				return this.CreateQuery<Xrm.BusinessUnit>();
			}
		}
		
		public System.Linq.IQueryable<Xrm.BusinessUnitNewsArticle> BusinessUnitNewsArticleSet
		{
			get
			{
				return this.CreateQuery<Xrm.BusinessUnitNewsArticle>();
			}
		}
		
		public System.Linq.IQueryable<Xrm.Calendar> CalendarSet
		{
			get
			{
				return this.CreateQuery<Xrm.Calendar>();
			}
		}
		
		public System.Linq.IQueryable<Xrm.Campaign> CampaignSet
		{
			get
			{
				return this.CreateQuery<Xrm.Campaign>();
			}
		}
		
		public System.Linq.IQueryable<Xrm.CampaignActivity> CampaignActivitySet
		{
			get
			{
				return this.CreateQuery<Xrm.CampaignActivity>();
			}
		}
		
		public System.Linq.IQueryable<Xrm.CampaignActivityItem> CampaignActivityItemSet
		{
			get
			{
				return this.CreateQuery<Xrm.CampaignActivityItem>();
			}
		}
		
		public System.Linq.IQueryable<Xrm.CampaignItem> CampaignItemSet
		{
			get
			{
				return this.CreateQuery<Xrm.CampaignItem>();
			}
		}
		
		public System.Linq.IQueryable<Xrm.CampaignResponse> CampaignResponseSet
		{
			get
			{
				return this.CreateQuery<Xrm.CampaignResponse>();
			}
		}
		
		public System.Linq.IQueryable<Xrm.ColumnMapping> ColumnMappingSet
		{
			get
			{
				return this.CreateQuery<Xrm.ColumnMapping>();
			}
		}
		
		public System.Linq.IQueryable<Xrm.Competitor> CompetitorSet
		{
			get
			{
				return this.CreateQuery<Xrm.Competitor>();
			}
		}
		
		public System.Linq.IQueryable<Xrm.CompetitorProduct> CompetitorProductSet
		{
			get
			{
				return this.CreateQuery<Xrm.CompetitorProduct>();
			}
		}
		
		public System.Linq.IQueryable<Xrm.CompetitorSalesLiterature> CompetitorSalesLiteratureSet
		{
			get
			{
				return this.CreateQuery<Xrm.CompetitorSalesLiterature>();
			}
		}
		
		public System.Linq.IQueryable<Xrm.Connection> ConnectionSet
		{
			get
			{
				return this.CreateQuery<Xrm.Connection>();
			}
		}
		
		public System.Linq.IQueryable<Xrm.ConnectionRole> ConnectionRoleSet
		{
			get
			{
				return this.CreateQuery<Xrm.ConnectionRole>();
			}
		}
		
		public System.Linq.IQueryable<Xrm.ConnectionRoleAssociation> ConnectionRoleAssociationSet
		{
			get
			{
				return this.CreateQuery<Xrm.ConnectionRoleAssociation>();
			}
		}
		
		public System.Linq.IQueryable<Xrm.ConnectionRoleObjectTypeCode> ConnectionRoleObjectTypeCodeSet
		{
			get
			{
				return this.CreateQuery<Xrm.ConnectionRoleObjectTypeCode>();
			}
		}
		
		public System.Linq.IQueryable<Xrm.ConstraintBasedGroup> ConstraintBasedGroupSet
		{
			get
			{
				return this.CreateQuery<Xrm.ConstraintBasedGroup>();
			}
		}
		
		public System.Linq.IQueryable<Xrm.Contact> ContactSet
		{
			get
			{
				return this.CreateQuery<Xrm.Contact>();
			}
		}
		
		public System.Linq.IQueryable<Xrm.ContactInvoices> ContactInvoicesSet
		{
			get
			{
				return this.CreateQuery<Xrm.ContactInvoices>();
			}
		}
		
		public System.Linq.IQueryable<Xrm.ContactLeads> ContactLeadsSet
		{
			get
			{
				return this.CreateQuery<Xrm.ContactLeads>();
			}
		}
		
		public System.Linq.IQueryable<Xrm.ContactOrders> ContactOrdersSet
		{
			get
			{
				return this.CreateQuery<Xrm.ContactOrders>();
			}
		}
		
		public System.Linq.IQueryable<Xrm.ContactQuotes> ContactQuotesSet
		{
			get
			{
				return this.CreateQuery<Xrm.ContactQuotes>();
			}
		}
		
		public System.Linq.IQueryable<Xrm.Contract> ContractSet
		{
			get
			{
				return this.CreateQuery<Xrm.Contract>();
			}
		}
		
		public System.Linq.IQueryable<Xrm.ContractDetail> ContractDetailSet
		{
			get
			{
				return this.CreateQuery<Xrm.ContractDetail>();
			}
		}
		
		public System.Linq.IQueryable<Xrm.ContractTemplate> ContractTemplateSet
		{
			get
			{
				return this.CreateQuery<Xrm.ContractTemplate>();
			}
		}
		
		public System.Linq.IQueryable<Xrm.CustomerAddress> CustomerAddressSet
		{
			get
			{
				return this.CreateQuery<Xrm.CustomerAddress>();
			}
		}
		
		public System.Linq.IQueryable<Xrm.CustomerOpportunityRole> CustomerOpportunityRoleSet
		{
			get
			{
				return this.CreateQuery<Xrm.CustomerOpportunityRole>();
			}
		}
		
		public System.Linq.IQueryable<Xrm.CustomerRelationship> CustomerRelationshipSet
		{
			get
			{
				return this.CreateQuery<Xrm.CustomerRelationship>();
			}
		}
		
		public System.Linq.IQueryable<Xrm.Dependency> DependencySet
		{
			get
			{
				return this.CreateQuery<Xrm.Dependency>();
			}
		}
		
		public System.Linq.IQueryable<Xrm.Discount> DiscountSet
		{
			get
			{
				return this.CreateQuery<Xrm.Discount>();
			}
		}
		
		public System.Linq.IQueryable<Xrm.DiscountType> DiscountTypeSet
		{
			get
			{
				return this.CreateQuery<Xrm.DiscountType>();
			}
		}
		
		public System.Linq.IQueryable<Xrm.DisplayString> DisplayStringSet
		{
			get
			{
				return this.CreateQuery<Xrm.DisplayString>();
			}
		}
		
		public System.Linq.IQueryable<Xrm.DuplicateRecord> DuplicateRecordSet
		{
			get
			{
				return this.CreateQuery<Xrm.DuplicateRecord>();
			}
		}
		
		public System.Linq.IQueryable<Xrm.DuplicateRule> DuplicateRuleSet
		{
			get
			{
				return this.CreateQuery<Xrm.DuplicateRule>();
			}
		}
		
		public System.Linq.IQueryable<Xrm.DuplicateRuleCondition> DuplicateRuleConditionSet
		{
			get
			{
				return this.CreateQuery<Xrm.DuplicateRuleCondition>();
			}
		}
		
		public System.Linq.IQueryable<Xrm.Email> EmailSet
		{
			get
			{
				return this.CreateQuery<Xrm.Email>();
			}
		}
		
		public System.Linq.IQueryable<Xrm.EntityMap> EntityMapSet
		{
			get
			{
				return this.CreateQuery<Xrm.EntityMap>();
			}
		}
		
		public System.Linq.IQueryable<Xrm.Equipment> EquipmentSet
		{
			get
			{
				return this.CreateQuery<Xrm.Equipment>();
			}
		}
		
		public System.Linq.IQueryable<Xrm.Fax> FaxSet
		{
			get
			{
				return this.CreateQuery<Xrm.Fax>();
			}
		}
		
		public System.Linq.IQueryable<Xrm.FieldPermission> FieldPermissionSet
		{
			get
			{
				return this.CreateQuery<Xrm.FieldPermission>();
			}
		}
		
		public System.Linq.IQueryable<Xrm.FieldSecurityProfile> FieldSecurityProfileSet
		{
			get
			{
				return this.CreateQuery<Xrm.FieldSecurityProfile>();
			}
		}
		
		public System.Linq.IQueryable<Xrm.FixedMonthlyFiscalCalendar> FixedMonthlyFiscalCalendarSet
		{
			get
			{
				return this.CreateQuery<Xrm.FixedMonthlyFiscalCalendar>();
			}
		}
		
		public System.Linq.IQueryable<Xrm.Goal> GoalSet
		{
			get
			{
				return this.CreateQuery<Xrm.Goal>();
			}
		}
		
		public System.Linq.IQueryable<Xrm.GoalRollupQuery> GoalRollupQuerySet
		{
			get
			{
				return this.CreateQuery<Xrm.GoalRollupQuery>();
			}
		}
		
		public System.Linq.IQueryable<Xrm.Import> ImportSet
		{
			get
			{
				return this.CreateQuery<Xrm.Import>();
			}
		}
		
		public System.Linq.IQueryable<Xrm.ImportEntityMapping> ImportEntityMappingSet
		{
			get
			{
				return this.CreateQuery<Xrm.ImportEntityMapping>();
			}
		}
		
		public System.Linq.IQueryable<Xrm.ImportFile> ImportFileSet
		{
			get
			{
				return this.CreateQuery<Xrm.ImportFile>();
			}
		}
		
		public System.Linq.IQueryable<Xrm.ImportJob> ImportJobSet
		{
			get
			{
				return this.CreateQuery<Xrm.ImportJob>();
			}
		}
		
		public System.Linq.IQueryable<Xrm.ImportLog> ImportLogSet
		{
			get
			{
				return this.CreateQuery<Xrm.ImportLog>();
			}
		}
		
		public System.Linq.IQueryable<Xrm.ImportMap> ImportMapSet
		{
			get
			{
				return this.CreateQuery<Xrm.ImportMap>();
			}
		}
		
		public System.Linq.IQueryable<Xrm.Incident> IncidentSet
		{
			get
			{
				return this.CreateQuery<Xrm.Incident>();
			}
		}
		
		public System.Linq.IQueryable<Xrm.IncidentResolution> IncidentResolutionSet
		{
			get
			{
				return this.CreateQuery<Xrm.IncidentResolution>();
			}
		}
		
		public System.Linq.IQueryable<Xrm.InvalidDependency> InvalidDependencySet
		{
			get
			{
				return this.CreateQuery<Xrm.InvalidDependency>();
			}
		}
		
		public System.Linq.IQueryable<Xrm.Invoice> InvoiceSet
		{
			get
			{
				return this.CreateQuery<Xrm.Invoice>();
			}
		}
		
		public System.Linq.IQueryable<Xrm.InvoiceDetail> InvoiceDetailSet
		{
			get
			{
				return this.CreateQuery<Xrm.InvoiceDetail>();
			}
		}
		
		public System.Linq.IQueryable<Xrm.IsvConfig> IsvConfigSet
		{
			get
			{
				return this.CreateQuery<Xrm.IsvConfig>();
			}
		}
		
		public System.Linq.IQueryable<Xrm.KbArticle> KbArticleSet
		{
			get
			{
				return this.CreateQuery<Xrm.KbArticle>();
			}
		}
		
		public System.Linq.IQueryable<Xrm.KbArticleComment> KbArticleCommentSet
		{
			get
			{
				return this.CreateQuery<Xrm.KbArticleComment>();
			}
		}
		
		public System.Linq.IQueryable<Xrm.KbArticleTemplate> KbArticleTemplateSet
		{
			get
			{
				return this.CreateQuery<Xrm.KbArticleTemplate>();
			}
		}
		
		public System.Linq.IQueryable<Xrm.Lead> LeadSet
		{
			get
			{
				return this.CreateQuery<Xrm.Lead>();
			}
		}
		
		public System.Linq.IQueryable<Xrm.LeadAddress> LeadAddressSet
		{
			get
			{
				return this.CreateQuery<Xrm.LeadAddress>();
			}
		}
		
		public System.Linq.IQueryable<Xrm.LeadCompetitors> LeadCompetitorsSet
		{
			get
			{
				return this.CreateQuery<Xrm.LeadCompetitors>();
			}
		}
		
		public System.Linq.IQueryable<Xrm.LeadProduct> LeadProductSet
		{
			get
			{
				return this.CreateQuery<Xrm.LeadProduct>();
			}
		}
		
		public System.Linq.IQueryable<Xrm.Letter> LetterSet
		{
			get
			{
				return this.CreateQuery<Xrm.Letter>();
			}
		}
		
		public System.Linq.IQueryable<Xrm.License> LicenseSet
		{
			get
			{
				return this.CreateQuery<Xrm.License>();
			}
		}
		
		public System.Linq.IQueryable<Xrm.List> ListSet
		{
			get
			{
				return this.CreateQuery<Xrm.List>();
			}
		}
		
		public System.Linq.IQueryable<Xrm.ListMember> ListMemberSet
		{
			get
			{
				return this.CreateQuery<Xrm.ListMember>();
			}
		}
		
		public System.Linq.IQueryable<Xrm.LookUpMapping> LookUpMappingSet
		{
			get
			{
				return this.CreateQuery<Xrm.LookUpMapping>();
			}
		}
		
		public System.Linq.IQueryable<Xrm.MailMergeTemplate> MailMergeTemplateSet
		{
			get
			{
				return this.CreateQuery<Xrm.MailMergeTemplate>();
			}
		}
		
		public System.Linq.IQueryable<Xrm.Metric> MetricSet
		{
			get
			{
				return this.CreateQuery<Xrm.Metric>();
			}
		}
		
		public System.Linq.IQueryable<Xrm.MonthlyFiscalCalendar> MonthlyFiscalCalendarSet
		{
			get
			{
				return this.CreateQuery<Xrm.MonthlyFiscalCalendar>();
			}
		}
		
		public System.Linq.IQueryable<Xrm.Opportunity> OpportunitySet
		{
			get
			{
				return this.CreateQuery<Xrm.Opportunity>();
			}
		}
		
		public System.Linq.IQueryable<Xrm.OpportunityClose> OpportunityCloseSet
		{
			get
			{
				return this.CreateQuery<Xrm.OpportunityClose>();
			}
		}
		
		public System.Linq.IQueryable<Xrm.OpportunityCompetitors> OpportunityCompetitorsSet
		{
			get
			{
				return this.CreateQuery<Xrm.OpportunityCompetitors>();
			}
		}
		
		public System.Linq.IQueryable<Xrm.OpportunityProduct> OpportunityProductSet
		{
			get
			{
				return this.CreateQuery<Xrm.OpportunityProduct>();
			}
		}
		
		public System.Linq.IQueryable<Xrm.OrderClose> OrderCloseSet
		{
			get
			{
				return this.CreateQuery<Xrm.OrderClose>();
			}
		}
		
		public System.Linq.IQueryable<Xrm.Organization> OrganizationSet
		{
			get
			{
				return this.CreateQuery<Xrm.Organization>();
			}
		}
		
		public System.Linq.IQueryable<Xrm.OrganizationUI> OrganizationUISet
		{
			get
			{
				return this.CreateQuery<Xrm.OrganizationUI>();
			}
		}
		
		public System.Linq.IQueryable<Xrm.OwnerMapping> OwnerMappingSet
		{
			get
			{
				return this.CreateQuery<Xrm.OwnerMapping>();
			}
		}
		
		public System.Linq.IQueryable<Xrm.PhoneCall> PhoneCallSet
		{
			get
			{
				return this.CreateQuery<Xrm.PhoneCall>();
			}
		}
		
		public System.Linq.IQueryable<Xrm.PickListMapping> PickListMappingSet
		{
			get
			{
				return this.CreateQuery<Xrm.PickListMapping>();
			}
		}
		
		public System.Linq.IQueryable<Xrm.PluginAssembly> PluginAssemblySet
		{
			get
			{
				return this.CreateQuery<Xrm.PluginAssembly>();
			}
		}
		
		public System.Linq.IQueryable<Xrm.PluginType> PluginTypeSet
		{
			get
			{
				return this.CreateQuery<Xrm.PluginType>();
			}
		}
		
		public System.Linq.IQueryable<Xrm.PluginTypeStatistic> PluginTypeStatisticSet
		{
			get
			{
				return this.CreateQuery<Xrm.PluginTypeStatistic>();
			}
		}
		
		public System.Linq.IQueryable<Xrm.PriceLevel> PriceLevelSet
		{
			get
			{
				return this.CreateQuery<Xrm.PriceLevel>();
			}
		}
		
		public System.Linq.IQueryable<Xrm.PrincipalEntityMap> PrincipalEntityMapSet
		{
			get
			{
				return this.CreateQuery<Xrm.PrincipalEntityMap>();
			}
		}
		
		public System.Linq.IQueryable<Xrm.PrincipalObjectAttributeAccess> PrincipalObjectAttributeAccessSet
		{
			get
			{
				return this.CreateQuery<Xrm.PrincipalObjectAttributeAccess>();
			}
		}
		
		public System.Linq.IQueryable<Xrm.Privilege> PrivilegeSet
		{
			get
			{
				return this.CreateQuery<Xrm.Privilege>();
			}
		}
		
		public System.Linq.IQueryable<Xrm.ProcessSession> ProcessSessionSet
		{
			get
			{
				return this.CreateQuery<Xrm.ProcessSession>();
			}
		}
		
		public System.Linq.IQueryable<Xrm.Product> ProductSet
		{
			get
			{
				return this.CreateQuery<Xrm.Product>();
			}
		}
		
		public System.Linq.IQueryable<Xrm.ProductAssociation> ProductAssociationSet
		{
			get
			{
				return this.CreateQuery<Xrm.ProductAssociation>();
			}
		}
		
		public System.Linq.IQueryable<Xrm.ProductPriceLevel> ProductPriceLevelSet
		{
			get
			{
				return this.CreateQuery<Xrm.ProductPriceLevel>();
			}
		}
		
		public System.Linq.IQueryable<Xrm.ProductSalesLiterature> ProductSalesLiteratureSet
		{
			get
			{
				return this.CreateQuery<Xrm.ProductSalesLiterature>();
			}
		}
		
		public System.Linq.IQueryable<Xrm.ProductSubstitute> ProductSubstituteSet
		{
			get
			{
				return this.CreateQuery<Xrm.ProductSubstitute>();
			}
		}
		
		public System.Linq.IQueryable<Xrm.Publisher> PublisherSet
		{
			get
			{
				return this.CreateQuery<Xrm.Publisher>();
			}
		}
		
		public System.Linq.IQueryable<Xrm.PublisherAddress> PublisherAddressSet
		{
			get
			{
				return this.CreateQuery<Xrm.PublisherAddress>();
			}
		}
		
		public System.Linq.IQueryable<Xrm.QuarterlyFiscalCalendar> QuarterlyFiscalCalendarSet
		{
			get
			{
				return this.CreateQuery<Xrm.QuarterlyFiscalCalendar>();
			}
		}
		
		public System.Linq.IQueryable<Xrm.Queue> QueueSet
		{
			get
			{
				return this.CreateQuery<Xrm.Queue>();
			}
		}
		
		public System.Linq.IQueryable<Xrm.QueueItem> QueueItemSet
		{
			get
			{
				return this.CreateQuery<Xrm.QueueItem>();
			}
		}
		
		public System.Linq.IQueryable<Xrm.Quote> QuoteSet
		{
			get
			{
				return this.CreateQuery<Xrm.Quote>();
			}
		}
		
		public System.Linq.IQueryable<Xrm.QuoteClose> QuoteCloseSet
		{
			get
			{
				return this.CreateQuery<Xrm.QuoteClose>();
			}
		}
		
		public System.Linq.IQueryable<Xrm.QuoteDetail> QuoteDetailSet
		{
			get
			{
				return this.CreateQuery<Xrm.QuoteDetail>();
			}
		}
		
		public System.Linq.IQueryable<Xrm.RecurrenceRule> RecurrenceRuleSet
		{
			get
			{
				return this.CreateQuery<Xrm.RecurrenceRule>();
			}
		}
		
		public System.Linq.IQueryable<Xrm.RecurringAppointmentMaster> RecurringAppointmentMasterSet
		{
			get
			{
				return this.CreateQuery<Xrm.RecurringAppointmentMaster>();
			}
		}
		
		public System.Linq.IQueryable<Xrm.RelationshipRole> RelationshipRoleSet
		{
			get
			{
				return this.CreateQuery<Xrm.RelationshipRole>();
			}
		}
		
		public System.Linq.IQueryable<Xrm.RelationshipRoleMap> RelationshipRoleMapSet
		{
			get
			{
				return this.CreateQuery<Xrm.RelationshipRoleMap>();
			}
		}
		
		public System.Linq.IQueryable<Xrm.Report> ReportSet
		{
			get
			{
				return this.CreateQuery<Xrm.Report>();
			}
		}
		
		public System.Linq.IQueryable<Xrm.ReportCategory> ReportCategorySet
		{
			get
			{
				return this.CreateQuery<Xrm.ReportCategory>();
			}
		}
		
		public System.Linq.IQueryable<Xrm.ReportEntity> ReportEntitySet
		{
			get
			{
				return this.CreateQuery<Xrm.ReportEntity>();
			}
		}
		
		public System.Linq.IQueryable<Xrm.ReportLink> ReportLinkSet
		{
			get
			{
				return this.CreateQuery<Xrm.ReportLink>();
			}
		}
		
		public System.Linq.IQueryable<Xrm.ReportVisibility> ReportVisibilitySet
		{
			get
			{
				return this.CreateQuery<Xrm.ReportVisibility>();
			}
		}
		
		public System.Linq.IQueryable<Xrm.Resource> ResourceSet
		{
			get
			{
				return this.CreateQuery<Xrm.Resource>();
			}
		}
		
		public System.Linq.IQueryable<Xrm.ResourceGroup> ResourceGroupSet
		{
			get
			{
				return this.CreateQuery<Xrm.ResourceGroup>();
			}
		}
		
		public System.Linq.IQueryable<Xrm.ResourceSpec> ResourceSpecSet
		{
			get
			{
				return this.CreateQuery<Xrm.ResourceSpec>();
			}
		}
		
		public System.Linq.IQueryable<Xrm.RibbonCustomization> RibbonCustomizationSet
		{
			get
			{
				return this.CreateQuery<Xrm.RibbonCustomization>();
			}
		}
		
		public System.Linq.IQueryable<Xrm.Role> RoleSet
		{
			get
			{
				return this.CreateQuery<Xrm.Role>();
			}
		}
		
		public System.Linq.IQueryable<Xrm.RolePrivileges> RolePrivilegesSet
		{
			get
			{
				return this.CreateQuery<Xrm.RolePrivileges>();
			}
		}
		
		public System.Linq.IQueryable<Xrm.RoleTemplatePrivileges> RoleTemplatePrivilegesSet
		{
			get
			{
				return this.CreateQuery<Xrm.RoleTemplatePrivileges>();
			}
		}
		
		public System.Linq.IQueryable<Xrm.RollupField> RollupFieldSet
		{
			get
			{
				return this.CreateQuery<Xrm.RollupField>();
			}
		}
		
		public System.Linq.IQueryable<Xrm.SalesLiterature> SalesLiteratureSet
		{
			get
			{
				return this.CreateQuery<Xrm.SalesLiterature>();
			}
		}
		
		public System.Linq.IQueryable<Xrm.SalesLiteratureItem> SalesLiteratureItemSet
		{
			get
			{
				return this.CreateQuery<Xrm.SalesLiteratureItem>();
			}
		}
		
		public System.Linq.IQueryable<Xrm.SalesOrder> SalesOrderSet
		{
			get
			{
				return this.CreateQuery<Xrm.SalesOrder>();
			}
		}
		
		public System.Linq.IQueryable<Xrm.SalesOrderDetail> SalesOrderDetailSet
		{
			get
			{
				return this.CreateQuery<Xrm.SalesOrderDetail>();
			}
		}
		
		public System.Linq.IQueryable<Xrm.SavedQuery> SavedQuerySet
		{
			get
			{
				return this.CreateQuery<Xrm.SavedQuery>();
			}
		}
		
		public System.Linq.IQueryable<Xrm.SavedQueryVisualization> SavedQueryVisualizationSet
		{
			get
			{
				return this.CreateQuery<Xrm.SavedQueryVisualization>();
			}
		}
		
		public System.Linq.IQueryable<Xrm.SdkMessage> SdkMessageSet
		{
			get
			{
				return this.CreateQuery<Xrm.SdkMessage>();
			}
		}
		
		public System.Linq.IQueryable<Xrm.SdkMessageFilter> SdkMessageFilterSet
		{
			get
			{
				return this.CreateQuery<Xrm.SdkMessageFilter>();
			}
		}
		
		public System.Linq.IQueryable<Xrm.SdkMessagePair> SdkMessagePairSet
		{
			get
			{
				return this.CreateQuery<Xrm.SdkMessagePair>();
			}
		}
		
		public System.Linq.IQueryable<Xrm.SdkMessageProcessingStep> SdkMessageProcessingStepSet
		{
			get
			{
				return this.CreateQuery<Xrm.SdkMessageProcessingStep>();
			}
		}
		
		public System.Linq.IQueryable<Xrm.SdkMessageProcessingStepImage> SdkMessageProcessingStepImageSet
		{
			get
			{
				return this.CreateQuery<Xrm.SdkMessageProcessingStepImage>();
			}
		}
		
		public System.Linq.IQueryable<Xrm.SdkMessageProcessingStepSecureConfig> SdkMessageProcessingStepSecureConfigSet
		{
			get
			{
				return this.CreateQuery<Xrm.SdkMessageProcessingStepSecureConfig>();
			}
		}
		
		public System.Linq.IQueryable<Xrm.SdkMessageRequest> SdkMessageRequestSet
		{
			get
			{
				return this.CreateQuery<Xrm.SdkMessageRequest>();
			}
		}
		
		public System.Linq.IQueryable<Xrm.SdkMessageRequestField> SdkMessageRequestFieldSet
		{
			get
			{
				return this.CreateQuery<Xrm.SdkMessageRequestField>();
			}
		}
		
		public System.Linq.IQueryable<Xrm.SdkMessageResponse> SdkMessageResponseSet
		{
			get
			{
				return this.CreateQuery<Xrm.SdkMessageResponse>();
			}
		}
		
		public System.Linq.IQueryable<Xrm.SdkMessageResponseField> SdkMessageResponseFieldSet
		{
			get
			{
				return this.CreateQuery<Xrm.SdkMessageResponseField>();
			}
		}
		
		public System.Linq.IQueryable<Xrm.SemiAnnualFiscalCalendar> SemiAnnualFiscalCalendarSet
		{
			get
			{
				return this.CreateQuery<Xrm.SemiAnnualFiscalCalendar>();
			}
		}
		
		public System.Linq.IQueryable<Xrm.Service> ServiceSet
		{
			get
			{
				return this.CreateQuery<Xrm.Service>();
			}
		}
		
		public System.Linq.IQueryable<Xrm.ServiceAppointment> ServiceAppointmentSet
		{
			get
			{
				return this.CreateQuery<Xrm.ServiceAppointment>();
			}
		}
		
		public System.Linq.IQueryable<Xrm.ServiceContractContacts> ServiceContractContactsSet
		{
			get
			{
				return this.CreateQuery<Xrm.ServiceContractContacts>();
			}
		}
		
		public System.Linq.IQueryable<Xrm.ServiceEndpoint> ServiceEndpointSet
		{
			get
			{
				return this.CreateQuery<Xrm.ServiceEndpoint>();
			}
		}
		
		public System.Linq.IQueryable<Xrm.SharePointDocumentLocation> SharePointDocumentLocationSet
		{
			get
			{
				return this.CreateQuery<Xrm.SharePointDocumentLocation>();
			}
		}
		
		public System.Linq.IQueryable<Xrm.SharePointSite> SharePointSiteSet
		{
			get
			{
				return this.CreateQuery<Xrm.SharePointSite>();
			}
		}
		
		public System.Linq.IQueryable<Xrm.Site> SiteSet
		{
			get
			{
				return this.CreateQuery<Xrm.Site>();
			}
		}
		
		public System.Linq.IQueryable<Xrm.SiteMap> SiteMapSet
		{
			get
			{
				return this.CreateQuery<Xrm.SiteMap>();
			}
		}
		
		public System.Linq.IQueryable<Xrm.Solution> SolutionSet
		{
			get
			{
				return this.CreateQuery<Xrm.Solution>();
			}
		}
		
		public System.Linq.IQueryable<Xrm.SolutionComponent> SolutionComponentSet
		{
			get
			{
				return this.CreateQuery<Xrm.SolutionComponent>();
			}
		}
		
		public System.Linq.IQueryable<Xrm.Subject> SubjectSet
		{
			get
			{
				return this.CreateQuery<Xrm.Subject>();
			}
		}
		
		public System.Linq.IQueryable<Xrm.SubscriptionManuallyTrackedObject> SubscriptionManuallyTrackedObjectSet
		{
			get
			{
				return this.CreateQuery<Xrm.SubscriptionManuallyTrackedObject>();
			}
		}
		
		public System.Linq.IQueryable<Xrm.SystemForm> SystemFormSet
		{
			get
			{
				return this.CreateQuery<Xrm.SystemForm>();
			}
		}
		
		public System.Linq.IQueryable<Xrm.SystemUser> SystemUserSet
		{
			get
			{
				return this.CreateQuery<Xrm.SystemUser>();
			}
		}
		
		public System.Linq.IQueryable<Xrm.SystemUserLicenses> SystemUserLicensesSet
		{
			get
			{
				return this.CreateQuery<Xrm.SystemUserLicenses>();
			}
		}
		
		public System.Linq.IQueryable<Xrm.SystemUserProfiles> SystemUserProfilesSet
		{
			get
			{
				return this.CreateQuery<Xrm.SystemUserProfiles>();
			}
		}
		
		public System.Linq.IQueryable<Xrm.SystemUserRoles> SystemUserRolesSet
		{
			get
			{
				return this.CreateQuery<Xrm.SystemUserRoles>();
			}
		}
		
		public System.Linq.IQueryable<Xrm.Task> TaskSet
		{
			get
			{
				return this.CreateQuery<Xrm.Task>();
			}
		}
		
		public System.Linq.IQueryable<Xrm.Team> TeamSet
		{
			get
			{
				return this.CreateQuery<Xrm.Team>();
			}
		}
		
		public System.Linq.IQueryable<Xrm.TeamMembership> TeamMembershipSet
		{
			get
			{
				return this.CreateQuery<Xrm.TeamMembership>();
			}
		}
		
		public System.Linq.IQueryable<Xrm.TeamProfiles> TeamProfilesSet
		{
			get
			{
				return this.CreateQuery<Xrm.TeamProfiles>();
			}
		}
		
		public System.Linq.IQueryable<Xrm.TeamRoles> TeamRolesSet
		{
			get
			{
				return this.CreateQuery<Xrm.TeamRoles>();
			}
		}
		
		public System.Linq.IQueryable<Xrm.Template> TemplateSet
		{
			get
			{
				return this.CreateQuery<Xrm.Template>();
			}
		}
		
		public System.Linq.IQueryable<Xrm.Territory> TerritorySet
		{
			get
			{
				return this.CreateQuery<Xrm.Territory>();
			}
		}
		
		public System.Linq.IQueryable<Xrm.TimeZoneDefinition> TimeZoneDefinitionSet
		{
			get
			{
				return this.CreateQuery<Xrm.TimeZoneDefinition>();
			}
		}
		
		public System.Linq.IQueryable<Xrm.TimeZoneLocalizedName> TimeZoneLocalizedNameSet
		{
			get
			{
				return this.CreateQuery<Xrm.TimeZoneLocalizedName>();
			}
		}
		
		public System.Linq.IQueryable<Xrm.TimeZoneRule> TimeZoneRuleSet
		{
			get
			{
				return this.CreateQuery<Xrm.TimeZoneRule>();
			}
		}
		
		public System.Linq.IQueryable<Xrm.TransactionCurrency> TransactionCurrencySet
		{
			get
			{
				return this.CreateQuery<Xrm.TransactionCurrency>();
			}
		}
		
		public System.Linq.IQueryable<Xrm.TransformationMapping> TransformationMappingSet
		{
			get
			{
				return this.CreateQuery<Xrm.TransformationMapping>();
			}
		}
		
		public System.Linq.IQueryable<Xrm.TransformationParameterMapping> TransformationParameterMappingSet
		{
			get
			{
				return this.CreateQuery<Xrm.TransformationParameterMapping>();
			}
		}
		
		public System.Linq.IQueryable<Xrm.UoM> UoMSet
		{
			get
			{
				return this.CreateQuery<Xrm.UoM>();
			}
		}
		
		public System.Linq.IQueryable<Xrm.UoMSchedule> UoMScheduleSet
		{
			get
			{
				return this.CreateQuery<Xrm.UoMSchedule>();
			}
		}
		
		public System.Linq.IQueryable<Xrm.UserEntityInstanceData> UserEntityInstanceDataSet
		{
			get
			{
				return this.CreateQuery<Xrm.UserEntityInstanceData>();
			}
		}
		
		public System.Linq.IQueryable<Xrm.UserEntityUISettings> UserEntityUISettingsSet
		{
			get
			{
				return this.CreateQuery<Xrm.UserEntityUISettings>();
			}
		}
		
		public System.Linq.IQueryable<Xrm.UserForm> UserFormSet
		{
			get
			{
				return this.CreateQuery<Xrm.UserForm>();
			}
		}
		
		public System.Linq.IQueryable<Xrm.UserQuery> UserQuerySet
		{
			get
			{
				return this.CreateQuery<Xrm.UserQuery>();
			}
		}
		
		public System.Linq.IQueryable<Xrm.UserQueryVisualization> UserQueryVisualizationSet
		{
			get
			{
				return this.CreateQuery<Xrm.UserQueryVisualization>();
			}
		}
		
		public System.Linq.IQueryable<Xrm.UserSettings> UserSettingsSet
		{
			get
			{
				return this.CreateQuery<Xrm.UserSettings>();
			}
		}
		
		public System.Linq.IQueryable<Xrm.WebResource> WebResourceSet
		{
			get
			{
				return this.CreateQuery<Xrm.WebResource>();
			}
		}
		
		public System.Linq.IQueryable<Xrm.Workflow> WorkflowSet
		{
			get
			{
				return this.CreateQuery<Xrm.Workflow>();
			}
		}
		
		public System.Linq.IQueryable<Xrm.WorkflowDependency> WorkflowDependencySet
		{
			get
			{
				return this.CreateQuery<Xrm.WorkflowDependency>();
			}
		}
		
		public System.Linq.IQueryable<Xrm.WorkflowLog> WorkflowLogSet
		{
			get
			{
				return this.CreateQuery<Xrm.WorkflowLog>();
			}
		}
	}
}
