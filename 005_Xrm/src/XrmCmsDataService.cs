#pragma warning disable CS1591

namespace Xrm
{
	
	
	/// <summary>
	/// XrmCms Data Service.
	/// </summary>
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "5.0.9688.583")]
	public class XrmCmsDataService<TServiceContext> : Microsoft.Xrm.Portal.Web.Data.Services.CmsDataService<TServiceContext>
			where TServiceContext : XrmServiceContext
	{
		
		/// <summary>
		/// Change Intercept for Account Entity.
		/// </summary>
		[System.Data.Services.ChangeInterceptorAttribute("AccountSet")]
		public void InterceptChangeOnAccountSet(Account entity, System.Data.Services.UpdateOperations operations)
		{
			this.InterceptChange<Account>(entity, operations);
		}
		
		/// <summary>
		/// Query Intercept for Account Entity.
		/// </summary>
		[System.Data.Services.QueryInterceptorAttribute("AccountSet")]
		public System.Linq.Expressions.Expression<System.Func<Account, bool>> InterceptQueryOnAccountSet()
		{
			return this.InterceptQuery<Account>();
		}
		
		/// <summary>
		/// Change Intercept for AccountLeads Entity.
		/// </summary>
		[System.Data.Services.ChangeInterceptorAttribute("AccountLeadsSet")]
		public void InterceptChangeOnAccountLeadsSet(AccountLeads entity, System.Data.Services.UpdateOperations operations)
		{
			this.InterceptChange<AccountLeads>(entity, operations);
		}
		
		/// <summary>
		/// Query Intercept for AccountLeads Entity.
		/// </summary>
		[System.Data.Services.QueryInterceptorAttribute("AccountLeadsSet")]
		public System.Linq.Expressions.Expression<System.Func<AccountLeads, bool>> InterceptQueryOnAccountLeadsSet()
		{
			return this.InterceptQuery<AccountLeads>();
		}
		
		/// <summary>
		/// Change Intercept for ActivityMimeAttachment Entity.
		/// </summary>
		[System.Data.Services.ChangeInterceptorAttribute("ActivityMimeAttachmentSet")]
		public void InterceptChangeOnActivityMimeAttachmentSet(ActivityMimeAttachment entity, System.Data.Services.UpdateOperations operations)
		{
			this.InterceptChange<ActivityMimeAttachment>(entity, operations);
		}
		
		/// <summary>
		/// Query Intercept for ActivityMimeAttachment Entity.
		/// </summary>
		[System.Data.Services.QueryInterceptorAttribute("ActivityMimeAttachmentSet")]
		public System.Linq.Expressions.Expression<System.Func<ActivityMimeAttachment, bool>> InterceptQueryOnActivityMimeAttachmentSet()
		{
			return this.InterceptQuery<ActivityMimeAttachment>();
		}
		
		/// <summary>
		/// Change Intercept for ActivityParty Entity.
		/// </summary>
		[System.Data.Services.ChangeInterceptorAttribute("ActivityPartySet")]
		public void InterceptChangeOnActivityPartySet(ActivityParty entity, System.Data.Services.UpdateOperations operations)
		{
			this.InterceptChange<ActivityParty>(entity, operations);
		}
		
		/// <summary>
		/// Query Intercept for ActivityParty Entity.
		/// </summary>
		[System.Data.Services.QueryInterceptorAttribute("ActivityPartySet")]
		public System.Linq.Expressions.Expression<System.Func<ActivityParty, bool>> InterceptQueryOnActivityPartySet()
		{
			return this.InterceptQuery<ActivityParty>();
		}
		
		/// <summary>
		/// Change Intercept for ActivityPointer Entity.
		/// </summary>
		[System.Data.Services.ChangeInterceptorAttribute("ActivityPointerSet")]
		public void InterceptChangeOnActivityPointerSet(ActivityPointer entity, System.Data.Services.UpdateOperations operations)
		{
			this.InterceptChange<ActivityPointer>(entity, operations);
		}
		
		/// <summary>
		/// Query Intercept for ActivityPointer Entity.
		/// </summary>
		[System.Data.Services.QueryInterceptorAttribute("ActivityPointerSet")]
		public System.Linq.Expressions.Expression<System.Func<ActivityPointer, bool>> InterceptQueryOnActivityPointerSet()
		{
			return this.InterceptQuery<ActivityPointer>();
		}
		
		/// <summary>
		/// Change Intercept for Adx_contentsnippet Entity.
		/// </summary>
		[System.Data.Services.ChangeInterceptorAttribute("Adx_contentsnippetSet")]
		public void InterceptChangeOnAdx_contentsnippetSet(Adx_contentsnippet entity, System.Data.Services.UpdateOperations operations)
		{
			this.InterceptChange<Adx_contentsnippet>(entity, operations);
		}
		
		/// <summary>
		/// Query Intercept for Adx_contentsnippet Entity.
		/// </summary>
		[System.Data.Services.QueryInterceptorAttribute("Adx_contentsnippetSet")]
		public System.Linq.Expressions.Expression<System.Func<Adx_contentsnippet, bool>> InterceptQueryOnAdx_contentsnippetSet()
		{
			return this.InterceptQuery<Adx_contentsnippet>();
		}
		
		/// <summary>
		/// Change Intercept for Adx_pagetemplate Entity.
		/// </summary>
		[System.Data.Services.ChangeInterceptorAttribute("Adx_pagetemplateSet")]
		public void InterceptChangeOnAdx_pagetemplateSet(Adx_pagetemplate entity, System.Data.Services.UpdateOperations operations)
		{
			this.InterceptChange<Adx_pagetemplate>(entity, operations);
		}
		
		/// <summary>
		/// Query Intercept for Adx_pagetemplate Entity.
		/// </summary>
		[System.Data.Services.QueryInterceptorAttribute("Adx_pagetemplateSet")]
		public System.Linq.Expressions.Expression<System.Func<Adx_pagetemplate, bool>> InterceptQueryOnAdx_pagetemplateSet()
		{
			return this.InterceptQuery<Adx_pagetemplate>();
		}
		
		/// <summary>
		/// Change Intercept for Adx_sitemarker Entity.
		/// </summary>
		[System.Data.Services.ChangeInterceptorAttribute("Adx_sitemarkerSet")]
		public void InterceptChangeOnAdx_sitemarkerSet(Adx_sitemarker entity, System.Data.Services.UpdateOperations operations)
		{
			this.InterceptChange<Adx_sitemarker>(entity, operations);
		}
		
		/// <summary>
		/// Query Intercept for Adx_sitemarker Entity.
		/// </summary>
		[System.Data.Services.QueryInterceptorAttribute("Adx_sitemarkerSet")]
		public System.Linq.Expressions.Expression<System.Func<Adx_sitemarker, bool>> InterceptQueryOnAdx_sitemarkerSet()
		{
			return this.InterceptQuery<Adx_sitemarker>();
		}
		
		/// <summary>
		/// Change Intercept for Adx_sitesetting Entity.
		/// </summary>
		[System.Data.Services.ChangeInterceptorAttribute("Adx_sitesettingSet")]
		public void InterceptChangeOnAdx_sitesettingSet(Adx_sitesetting entity, System.Data.Services.UpdateOperations operations)
		{
			this.InterceptChange<Adx_sitesetting>(entity, operations);
		}
		
		/// <summary>
		/// Query Intercept for Adx_sitesetting Entity.
		/// </summary>
		[System.Data.Services.QueryInterceptorAttribute("Adx_sitesettingSet")]
		public System.Linq.Expressions.Expression<System.Func<Adx_sitesetting, bool>> InterceptQueryOnAdx_sitesettingSet()
		{
			return this.InterceptQuery<Adx_sitesetting>();
		}
		
		/// <summary>
		/// Change Intercept for Adx_webfile Entity.
		/// </summary>
		[System.Data.Services.ChangeInterceptorAttribute("Adx_webfileSet")]
		public void InterceptChangeOnAdx_webfileSet(Adx_webfile entity, System.Data.Services.UpdateOperations operations)
		{
			this.InterceptChange<Adx_webfile>(entity, operations);
		}
		
		/// <summary>
		/// Query Intercept for Adx_webfile Entity.
		/// </summary>
		[System.Data.Services.QueryInterceptorAttribute("Adx_webfileSet")]
		public System.Linq.Expressions.Expression<System.Func<Adx_webfile, bool>> InterceptQueryOnAdx_webfileSet()
		{
			return this.InterceptQuery<Adx_webfile>();
		}
		
		/// <summary>
		/// Change Intercept for Adx_weblink Entity.
		/// </summary>
		[System.Data.Services.ChangeInterceptorAttribute("Adx_weblinkSet")]
		public void InterceptChangeOnAdx_weblinkSet(Adx_weblink entity, System.Data.Services.UpdateOperations operations)
		{
			this.InterceptChange<Adx_weblink>(entity, operations);
		}
		
		/// <summary>
		/// Query Intercept for Adx_weblink Entity.
		/// </summary>
		[System.Data.Services.QueryInterceptorAttribute("Adx_weblinkSet")]
		public System.Linq.Expressions.Expression<System.Func<Adx_weblink, bool>> InterceptQueryOnAdx_weblinkSet()
		{
			return this.InterceptQuery<Adx_weblink>();
		}
		
		/// <summary>
		/// Change Intercept for Adx_weblinkset Entity.
		/// </summary>
		[System.Data.Services.ChangeInterceptorAttribute("Adx_weblinksetSet")]
		public void InterceptChangeOnAdx_weblinksetSet(Adx_weblinkset entity, System.Data.Services.UpdateOperations operations)
		{
			this.InterceptChange<Adx_weblinkset>(entity, operations);
		}
		
		/// <summary>
		/// Query Intercept for Adx_weblinkset Entity.
		/// </summary>
		[System.Data.Services.QueryInterceptorAttribute("Adx_weblinksetSet")]
		public System.Linq.Expressions.Expression<System.Func<Adx_weblinkset, bool>> InterceptQueryOnAdx_weblinksetSet()
		{
			return this.InterceptQuery<Adx_weblinkset>();
		}
		
		/// <summary>
		/// Change Intercept for adx_webnotificationurl Entity.
		/// </summary>
		[System.Data.Services.ChangeInterceptorAttribute("adx_webnotificationurlSet")]
		public void InterceptChangeOnadx_webnotificationurlSet(adx_webnotificationurl entity, System.Data.Services.UpdateOperations operations)
		{
			this.InterceptChange<adx_webnotificationurl>(entity, operations);
		}
		
		/// <summary>
		/// Query Intercept for adx_webnotificationurl Entity.
		/// </summary>
		[System.Data.Services.QueryInterceptorAttribute("adx_webnotificationurlSet")]
		public System.Linq.Expressions.Expression<System.Func<adx_webnotificationurl, bool>> InterceptQueryOnadx_webnotificationurlSet()
		{
			return this.InterceptQuery<adx_webnotificationurl>();
		}
		
		/// <summary>
		/// Change Intercept for Adx_webpage Entity.
		/// </summary>
		[System.Data.Services.ChangeInterceptorAttribute("Adx_webpageSet")]
		public void InterceptChangeOnAdx_webpageSet(Adx_webpage entity, System.Data.Services.UpdateOperations operations)
		{
			this.InterceptChange<Adx_webpage>(entity, operations);
		}
		
		/// <summary>
		/// Query Intercept for Adx_webpage Entity.
		/// </summary>
		[System.Data.Services.QueryInterceptorAttribute("Adx_webpageSet")]
		public System.Linq.Expressions.Expression<System.Func<Adx_webpage, bool>> InterceptQueryOnAdx_webpageSet()
		{
			return this.InterceptQuery<Adx_webpage>();
		}
		
		/// <summary>
		/// Change Intercept for Adx_webrole Entity.
		/// </summary>
		[System.Data.Services.ChangeInterceptorAttribute("Adx_webroleSet")]
		public void InterceptChangeOnAdx_webroleSet(Adx_webrole entity, System.Data.Services.UpdateOperations operations)
		{
			this.InterceptChange<Adx_webrole>(entity, operations);
		}
		
		/// <summary>
		/// Query Intercept for Adx_webrole Entity.
		/// </summary>
		[System.Data.Services.QueryInterceptorAttribute("Adx_webroleSet")]
		public System.Linq.Expressions.Expression<System.Func<Adx_webrole, bool>> InterceptQueryOnAdx_webroleSet()
		{
			return this.InterceptQuery<Adx_webrole>();
		}
		
		/// <summary>
		/// Change Intercept for adx_webrole_contact Entity.
		/// </summary>
		[System.Data.Services.ChangeInterceptorAttribute("adx_webrole_contactSet")]
		public void InterceptChangeOnadx_webrole_contactSet(adx_webrole_contact entity, System.Data.Services.UpdateOperations operations)
		{
			this.InterceptChange<adx_webrole_contact>(entity, operations);
		}
		
		/// <summary>
		/// Query Intercept for adx_webrole_contact Entity.
		/// </summary>
		[System.Data.Services.QueryInterceptorAttribute("adx_webrole_contactSet")]
		public System.Linq.Expressions.Expression<System.Func<adx_webrole_contact, bool>> InterceptQueryOnadx_webrole_contactSet()
		{
			return this.InterceptQuery<adx_webrole_contact>();
		}
		
		/// <summary>
		/// Change Intercept for Adx_website Entity.
		/// </summary>
		[System.Data.Services.ChangeInterceptorAttribute("Adx_websiteSet")]
		public void InterceptChangeOnAdx_websiteSet(Adx_website entity, System.Data.Services.UpdateOperations operations)
		{
			this.InterceptChange<Adx_website>(entity, operations);
		}
		
		/// <summary>
		/// Query Intercept for Adx_website Entity.
		/// </summary>
		[System.Data.Services.QueryInterceptorAttribute("Adx_websiteSet")]
		public System.Linq.Expressions.Expression<System.Func<Adx_website, bool>> InterceptQueryOnAdx_websiteSet()
		{
			return this.InterceptQuery<Adx_website>();
		}
		
		/// <summary>
		/// Change Intercept for adx_website_list Entity.
		/// </summary>
		[System.Data.Services.ChangeInterceptorAttribute("adx_website_listSet")]
		public void InterceptChangeOnadx_website_listSet(adx_website_list entity, System.Data.Services.UpdateOperations operations)
		{
			this.InterceptChange<adx_website_list>(entity, operations);
		}
		
		/// <summary>
		/// Query Intercept for adx_website_list Entity.
		/// </summary>
		[System.Data.Services.QueryInterceptorAttribute("adx_website_listSet")]
		public System.Linq.Expressions.Expression<System.Func<adx_website_list, bool>> InterceptQueryOnadx_website_listSet()
		{
			return this.InterceptQuery<adx_website_list>();
		}
		
		/// <summary>
		/// Change Intercept for adx_website_sponsor Entity.
		/// </summary>
		[System.Data.Services.ChangeInterceptorAttribute("adx_website_sponsorSet")]
		public void InterceptChangeOnadx_website_sponsorSet(adx_website_sponsor entity, System.Data.Services.UpdateOperations operations)
		{
			this.InterceptChange<adx_website_sponsor>(entity, operations);
		}
		
		/// <summary>
		/// Query Intercept for adx_website_sponsor Entity.
		/// </summary>
		[System.Data.Services.QueryInterceptorAttribute("adx_website_sponsorSet")]
		public System.Linq.Expressions.Expression<System.Func<adx_website_sponsor, bool>> InterceptQueryOnadx_website_sponsorSet()
		{
			return this.InterceptQuery<adx_website_sponsor>();
		}
		
		/// <summary>
		/// Change Intercept for Annotation Entity.
		/// </summary>
		[System.Data.Services.ChangeInterceptorAttribute("AnnotationSet")]
		public void InterceptChangeOnAnnotationSet(Annotation entity, System.Data.Services.UpdateOperations operations)
		{
			this.InterceptChange<Annotation>(entity, operations);
		}
		
		/// <summary>
		/// Query Intercept for Annotation Entity.
		/// </summary>
		[System.Data.Services.QueryInterceptorAttribute("AnnotationSet")]
		public System.Linq.Expressions.Expression<System.Func<Annotation, bool>> InterceptQueryOnAnnotationSet()
		{
			return this.InterceptQuery<Annotation>();
		}
		
		/// <summary>
		/// Change Intercept for AnnualFiscalCalendar Entity.
		/// </summary>
		[System.Data.Services.ChangeInterceptorAttribute("AnnualFiscalCalendarSet")]
		public void InterceptChangeOnAnnualFiscalCalendarSet(AnnualFiscalCalendar entity, System.Data.Services.UpdateOperations operations)
		{
			this.InterceptChange<AnnualFiscalCalendar>(entity, operations);
		}
		
		/// <summary>
		/// Query Intercept for AnnualFiscalCalendar Entity.
		/// </summary>
		[System.Data.Services.QueryInterceptorAttribute("AnnualFiscalCalendarSet")]
		public System.Linq.Expressions.Expression<System.Func<AnnualFiscalCalendar, bool>> InterceptQueryOnAnnualFiscalCalendarSet()
		{
			return this.InterceptQuery<AnnualFiscalCalendar>();
		}
		
		/// <summary>
		/// Change Intercept for Appointment Entity.
		/// </summary>
		[System.Data.Services.ChangeInterceptorAttribute("AppointmentSet")]
		public void InterceptChangeOnAppointmentSet(Appointment entity, System.Data.Services.UpdateOperations operations)
		{
			this.InterceptChange<Appointment>(entity, operations);
		}
		
		/// <summary>
		/// Query Intercept for Appointment Entity.
		/// </summary>
		[System.Data.Services.QueryInterceptorAttribute("AppointmentSet")]
		public System.Linq.Expressions.Expression<System.Func<Appointment, bool>> InterceptQueryOnAppointmentSet()
		{
			return this.InterceptQuery<Appointment>();
		}
		
		/// <summary>
		/// Change Intercept for AsyncOperation Entity.
		/// </summary>
		[System.Data.Services.ChangeInterceptorAttribute("AsyncOperationSet")]
		public void InterceptChangeOnAsyncOperationSet(AsyncOperation entity, System.Data.Services.UpdateOperations operations)
		{
			this.InterceptChange<AsyncOperation>(entity, operations);
		}
		
		/// <summary>
		/// Query Intercept for AsyncOperation Entity.
		/// </summary>
		[System.Data.Services.QueryInterceptorAttribute("AsyncOperationSet")]
		public System.Linq.Expressions.Expression<System.Func<AsyncOperation, bool>> InterceptQueryOnAsyncOperationSet()
		{
			return this.InterceptQuery<AsyncOperation>();
		}
		
		/// <summary>
		/// Change Intercept for AttributeMap Entity.
		/// </summary>
		[System.Data.Services.ChangeInterceptorAttribute("AttributeMapSet")]
		public void InterceptChangeOnAttributeMapSet(AttributeMap entity, System.Data.Services.UpdateOperations operations)
		{
			this.InterceptChange<AttributeMap>(entity, operations);
		}
		
		/// <summary>
		/// Query Intercept for AttributeMap Entity.
		/// </summary>
		[System.Data.Services.QueryInterceptorAttribute("AttributeMapSet")]
		public System.Linq.Expressions.Expression<System.Func<AttributeMap, bool>> InterceptQueryOnAttributeMapSet()
		{
			return this.InterceptQuery<AttributeMap>();
		}
		
		/// <summary>
		/// Change Intercept for Audit Entity.
		/// </summary>
		[System.Data.Services.ChangeInterceptorAttribute("AuditSet")]
		public void InterceptChangeOnAuditSet(Audit entity, System.Data.Services.UpdateOperations operations)
		{
			this.InterceptChange<Audit>(entity, operations);
		}
		
		/// <summary>
		/// Query Intercept for Audit Entity.
		/// </summary>
		[System.Data.Services.QueryInterceptorAttribute("AuditSet")]
		public System.Linq.Expressions.Expression<System.Func<Audit, bool>> InterceptQueryOnAuditSet()
		{
			return this.InterceptQuery<Audit>();
		}
		
		/// <summary>
		/// Change Intercept for BulkDeleteFailure Entity.
		/// </summary>
		[System.Data.Services.ChangeInterceptorAttribute("BulkDeleteFailureSet")]
		public void InterceptChangeOnBulkDeleteFailureSet(BulkDeleteFailure entity, System.Data.Services.UpdateOperations operations)
		{
			this.InterceptChange<BulkDeleteFailure>(entity, operations);
		}
		
		/// <summary>
		/// Query Intercept for BulkDeleteFailure Entity.
		/// </summary>
		[System.Data.Services.QueryInterceptorAttribute("BulkDeleteFailureSet")]
		public System.Linq.Expressions.Expression<System.Func<BulkDeleteFailure, bool>> InterceptQueryOnBulkDeleteFailureSet()
		{
			return this.InterceptQuery<BulkDeleteFailure>();
		}
		
		/// <summary>
		/// Change Intercept for BulkDeleteOperation Entity.
		/// </summary>
		[System.Data.Services.ChangeInterceptorAttribute("BulkDeleteOperationSet")]
		public void InterceptChangeOnBulkDeleteOperationSet(BulkDeleteOperation entity, System.Data.Services.UpdateOperations operations)
		{
			this.InterceptChange<BulkDeleteOperation>(entity, operations);
		}
		
		/// <summary>
		/// Query Intercept for BulkDeleteOperation Entity.
		/// </summary>
		[System.Data.Services.QueryInterceptorAttribute("BulkDeleteOperationSet")]
		public System.Linq.Expressions.Expression<System.Func<BulkDeleteOperation, bool>> InterceptQueryOnBulkDeleteOperationSet()
		{
			return this.InterceptQuery<BulkDeleteOperation>();
		}
		
		/// <summary>
		/// Change Intercept for BulkOperation Entity.
		/// </summary>
		[System.Data.Services.ChangeInterceptorAttribute("BulkOperationSet")]
		public void InterceptChangeOnBulkOperationSet(BulkOperation entity, System.Data.Services.UpdateOperations operations)
		{
			this.InterceptChange<BulkOperation>(entity, operations);
		}
		
		/// <summary>
		/// Query Intercept for BulkOperation Entity.
		/// </summary>
		[System.Data.Services.QueryInterceptorAttribute("BulkOperationSet")]
		public System.Linq.Expressions.Expression<System.Func<BulkOperation, bool>> InterceptQueryOnBulkOperationSet()
		{
			return this.InterceptQuery<BulkOperation>();
		}
		
		/// <summary>
		/// Change Intercept for BulkOperationLog Entity.
		/// </summary>
		[System.Data.Services.ChangeInterceptorAttribute("BulkOperationLogSet")]
		public void InterceptChangeOnBulkOperationLogSet(BulkOperationLog entity, System.Data.Services.UpdateOperations operations)
		{
			this.InterceptChange<BulkOperationLog>(entity, operations);
		}
		
		/// <summary>
		/// Query Intercept for BulkOperationLog Entity.
		/// </summary>
		[System.Data.Services.QueryInterceptorAttribute("BulkOperationLogSet")]
		public System.Linq.Expressions.Expression<System.Func<BulkOperationLog, bool>> InterceptQueryOnBulkOperationLogSet()
		{
			return this.InterceptQuery<BulkOperationLog>();
		}
		
		/// <summary>
		/// Change Intercept for BusinessUnit Entity.
		/// </summary>
		[System.Data.Services.ChangeInterceptorAttribute("BusinessUnitSet")]
		public void InterceptChangeOnBusinessUnitSet(BusinessUnit entity, System.Data.Services.UpdateOperations operations)
		{
			this.InterceptChange<BusinessUnit>(entity, operations);
		}
		
		/// <summary>
		/// Query Intercept for BusinessUnit Entity.
		/// </summary>
		[System.Data.Services.QueryInterceptorAttribute("BusinessUnitSet")]
		public System.Linq.Expressions.Expression<System.Func<BusinessUnit, bool>> InterceptQueryOnBusinessUnitSet()
		{
			return this.InterceptQuery<BusinessUnit>();
		}
		
		/// <summary>
		/// Change Intercept for BusinessUnitNewsArticle Entity.
		/// </summary>
		[System.Data.Services.ChangeInterceptorAttribute("BusinessUnitNewsArticleSet")]
		public void InterceptChangeOnBusinessUnitNewsArticleSet(BusinessUnitNewsArticle entity, System.Data.Services.UpdateOperations operations)
		{
			this.InterceptChange<BusinessUnitNewsArticle>(entity, operations);
		}
		
		/// <summary>
		/// Query Intercept for BusinessUnitNewsArticle Entity.
		/// </summary>
		[System.Data.Services.QueryInterceptorAttribute("BusinessUnitNewsArticleSet")]
		public System.Linq.Expressions.Expression<System.Func<BusinessUnitNewsArticle, bool>> InterceptQueryOnBusinessUnitNewsArticleSet()
		{
			return this.InterceptQuery<BusinessUnitNewsArticle>();
		}
		
		/// <summary>
		/// Change Intercept for Calendar Entity.
		/// </summary>
		[System.Data.Services.ChangeInterceptorAttribute("CalendarSet")]
		public void InterceptChangeOnCalendarSet(Calendar entity, System.Data.Services.UpdateOperations operations)
		{
			this.InterceptChange<Calendar>(entity, operations);
		}
		
		/// <summary>
		/// Query Intercept for Calendar Entity.
		/// </summary>
		[System.Data.Services.QueryInterceptorAttribute("CalendarSet")]
		public System.Linq.Expressions.Expression<System.Func<Calendar, bool>> InterceptQueryOnCalendarSet()
		{
			return this.InterceptQuery<Calendar>();
		}
		
		/// <summary>
		/// Change Intercept for Campaign Entity.
		/// </summary>
		[System.Data.Services.ChangeInterceptorAttribute("CampaignSet")]
		public void InterceptChangeOnCampaignSet(Campaign entity, System.Data.Services.UpdateOperations operations)
		{
			this.InterceptChange<Campaign>(entity, operations);
		}
		
		/// <summary>
		/// Query Intercept for Campaign Entity.
		/// </summary>
		[System.Data.Services.QueryInterceptorAttribute("CampaignSet")]
		public System.Linq.Expressions.Expression<System.Func<Campaign, bool>> InterceptQueryOnCampaignSet()
		{
			return this.InterceptQuery<Campaign>();
		}
		
		/// <summary>
		/// Change Intercept for CampaignActivity Entity.
		/// </summary>
		[System.Data.Services.ChangeInterceptorAttribute("CampaignActivitySet")]
		public void InterceptChangeOnCampaignActivitySet(CampaignActivity entity, System.Data.Services.UpdateOperations operations)
		{
			this.InterceptChange<CampaignActivity>(entity, operations);
		}
		
		/// <summary>
		/// Query Intercept for CampaignActivity Entity.
		/// </summary>
		[System.Data.Services.QueryInterceptorAttribute("CampaignActivitySet")]
		public System.Linq.Expressions.Expression<System.Func<CampaignActivity, bool>> InterceptQueryOnCampaignActivitySet()
		{
			return this.InterceptQuery<CampaignActivity>();
		}
		
		/// <summary>
		/// Change Intercept for CampaignActivityItem Entity.
		/// </summary>
		[System.Data.Services.ChangeInterceptorAttribute("CampaignActivityItemSet")]
		public void InterceptChangeOnCampaignActivityItemSet(CampaignActivityItem entity, System.Data.Services.UpdateOperations operations)
		{
			this.InterceptChange<CampaignActivityItem>(entity, operations);
		}
		
		/// <summary>
		/// Query Intercept for CampaignActivityItem Entity.
		/// </summary>
		[System.Data.Services.QueryInterceptorAttribute("CampaignActivityItemSet")]
		public System.Linq.Expressions.Expression<System.Func<CampaignActivityItem, bool>> InterceptQueryOnCampaignActivityItemSet()
		{
			return this.InterceptQuery<CampaignActivityItem>();
		}
		
		/// <summary>
		/// Change Intercept for CampaignItem Entity.
		/// </summary>
		[System.Data.Services.ChangeInterceptorAttribute("CampaignItemSet")]
		public void InterceptChangeOnCampaignItemSet(CampaignItem entity, System.Data.Services.UpdateOperations operations)
		{
			this.InterceptChange<CampaignItem>(entity, operations);
		}
		
		/// <summary>
		/// Query Intercept for CampaignItem Entity.
		/// </summary>
		[System.Data.Services.QueryInterceptorAttribute("CampaignItemSet")]
		public System.Linq.Expressions.Expression<System.Func<CampaignItem, bool>> InterceptQueryOnCampaignItemSet()
		{
			return this.InterceptQuery<CampaignItem>();
		}
		
		/// <summary>
		/// Change Intercept for CampaignResponse Entity.
		/// </summary>
		[System.Data.Services.ChangeInterceptorAttribute("CampaignResponseSet")]
		public void InterceptChangeOnCampaignResponseSet(CampaignResponse entity, System.Data.Services.UpdateOperations operations)
		{
			this.InterceptChange<CampaignResponse>(entity, operations);
		}
		
		/// <summary>
		/// Query Intercept for CampaignResponse Entity.
		/// </summary>
		[System.Data.Services.QueryInterceptorAttribute("CampaignResponseSet")]
		public System.Linq.Expressions.Expression<System.Func<CampaignResponse, bool>> InterceptQueryOnCampaignResponseSet()
		{
			return this.InterceptQuery<CampaignResponse>();
		}
		
		/// <summary>
		/// Change Intercept for ColumnMapping Entity.
		/// </summary>
		[System.Data.Services.ChangeInterceptorAttribute("ColumnMappingSet")]
		public void InterceptChangeOnColumnMappingSet(ColumnMapping entity, System.Data.Services.UpdateOperations operations)
		{
			this.InterceptChange<ColumnMapping>(entity, operations);
		}
		
		/// <summary>
		/// Query Intercept for ColumnMapping Entity.
		/// </summary>
		[System.Data.Services.QueryInterceptorAttribute("ColumnMappingSet")]
		public System.Linq.Expressions.Expression<System.Func<ColumnMapping, bool>> InterceptQueryOnColumnMappingSet()
		{
			return this.InterceptQuery<ColumnMapping>();
		}
		
		/// <summary>
		/// Change Intercept for Competitor Entity.
		/// </summary>
		[System.Data.Services.ChangeInterceptorAttribute("CompetitorSet")]
		public void InterceptChangeOnCompetitorSet(Competitor entity, System.Data.Services.UpdateOperations operations)
		{
			this.InterceptChange<Competitor>(entity, operations);
		}
		
		/// <summary>
		/// Query Intercept for Competitor Entity.
		/// </summary>
		[System.Data.Services.QueryInterceptorAttribute("CompetitorSet")]
		public System.Linq.Expressions.Expression<System.Func<Competitor, bool>> InterceptQueryOnCompetitorSet()
		{
			return this.InterceptQuery<Competitor>();
		}
		
		/// <summary>
		/// Change Intercept for CompetitorProduct Entity.
		/// </summary>
		[System.Data.Services.ChangeInterceptorAttribute("CompetitorProductSet")]
		public void InterceptChangeOnCompetitorProductSet(CompetitorProduct entity, System.Data.Services.UpdateOperations operations)
		{
			this.InterceptChange<CompetitorProduct>(entity, operations);
		}
		
		/// <summary>
		/// Query Intercept for CompetitorProduct Entity.
		/// </summary>
		[System.Data.Services.QueryInterceptorAttribute("CompetitorProductSet")]
		public System.Linq.Expressions.Expression<System.Func<CompetitorProduct, bool>> InterceptQueryOnCompetitorProductSet()
		{
			return this.InterceptQuery<CompetitorProduct>();
		}
		
		/// <summary>
		/// Change Intercept for CompetitorSalesLiterature Entity.
		/// </summary>
		[System.Data.Services.ChangeInterceptorAttribute("CompetitorSalesLiteratureSet")]
		public void InterceptChangeOnCompetitorSalesLiteratureSet(CompetitorSalesLiterature entity, System.Data.Services.UpdateOperations operations)
		{
			this.InterceptChange<CompetitorSalesLiterature>(entity, operations);
		}
		
		/// <summary>
		/// Query Intercept for CompetitorSalesLiterature Entity.
		/// </summary>
		[System.Data.Services.QueryInterceptorAttribute("CompetitorSalesLiteratureSet")]
		public System.Linq.Expressions.Expression<System.Func<CompetitorSalesLiterature, bool>> InterceptQueryOnCompetitorSalesLiteratureSet()
		{
			return this.InterceptQuery<CompetitorSalesLiterature>();
		}
		
		/// <summary>
		/// Change Intercept for Connection Entity.
		/// </summary>
		[System.Data.Services.ChangeInterceptorAttribute("ConnectionSet")]
		public void InterceptChangeOnConnectionSet(Connection entity, System.Data.Services.UpdateOperations operations)
		{
			this.InterceptChange<Connection>(entity, operations);
		}
		
		/// <summary>
		/// Query Intercept for Connection Entity.
		/// </summary>
		[System.Data.Services.QueryInterceptorAttribute("ConnectionSet")]
		public System.Linq.Expressions.Expression<System.Func<Connection, bool>> InterceptQueryOnConnectionSet()
		{
			return this.InterceptQuery<Connection>();
		}
		
		/// <summary>
		/// Change Intercept for ConnectionRole Entity.
		/// </summary>
		[System.Data.Services.ChangeInterceptorAttribute("ConnectionRoleSet")]
		public void InterceptChangeOnConnectionRoleSet(ConnectionRole entity, System.Data.Services.UpdateOperations operations)
		{
			this.InterceptChange<ConnectionRole>(entity, operations);
		}
		
		/// <summary>
		/// Query Intercept for ConnectionRole Entity.
		/// </summary>
		[System.Data.Services.QueryInterceptorAttribute("ConnectionRoleSet")]
		public System.Linq.Expressions.Expression<System.Func<ConnectionRole, bool>> InterceptQueryOnConnectionRoleSet()
		{
			return this.InterceptQuery<ConnectionRole>();
		}
		
		/// <summary>
		/// Change Intercept for ConnectionRoleAssociation Entity.
		/// </summary>
		[System.Data.Services.ChangeInterceptorAttribute("ConnectionRoleAssociationSet")]
		public void InterceptChangeOnConnectionRoleAssociationSet(ConnectionRoleAssociation entity, System.Data.Services.UpdateOperations operations)
		{
			this.InterceptChange<ConnectionRoleAssociation>(entity, operations);
		}
		
		/// <summary>
		/// Query Intercept for ConnectionRoleAssociation Entity.
		/// </summary>
		[System.Data.Services.QueryInterceptorAttribute("ConnectionRoleAssociationSet")]
		public System.Linq.Expressions.Expression<System.Func<ConnectionRoleAssociation, bool>> InterceptQueryOnConnectionRoleAssociationSet()
		{
			return this.InterceptQuery<ConnectionRoleAssociation>();
		}
		
		/// <summary>
		/// Change Intercept for ConnectionRoleObjectTypeCode Entity.
		/// </summary>
		[System.Data.Services.ChangeInterceptorAttribute("ConnectionRoleObjectTypeCodeSet")]
		public void InterceptChangeOnConnectionRoleObjectTypeCodeSet(ConnectionRoleObjectTypeCode entity, System.Data.Services.UpdateOperations operations)
		{
			this.InterceptChange<ConnectionRoleObjectTypeCode>(entity, operations);
		}
		
		/// <summary>
		/// Query Intercept for ConnectionRoleObjectTypeCode Entity.
		/// </summary>
		[System.Data.Services.QueryInterceptorAttribute("ConnectionRoleObjectTypeCodeSet")]
		public System.Linq.Expressions.Expression<System.Func<ConnectionRoleObjectTypeCode, bool>> InterceptQueryOnConnectionRoleObjectTypeCodeSet()
		{
			return this.InterceptQuery<ConnectionRoleObjectTypeCode>();
		}
		
		/// <summary>
		/// Change Intercept for ConstraintBasedGroup Entity.
		/// </summary>
		[System.Data.Services.ChangeInterceptorAttribute("ConstraintBasedGroupSet")]
		public void InterceptChangeOnConstraintBasedGroupSet(ConstraintBasedGroup entity, System.Data.Services.UpdateOperations operations)
		{
			this.InterceptChange<ConstraintBasedGroup>(entity, operations);
		}
		
		/// <summary>
		/// Query Intercept for ConstraintBasedGroup Entity.
		/// </summary>
		[System.Data.Services.QueryInterceptorAttribute("ConstraintBasedGroupSet")]
		public System.Linq.Expressions.Expression<System.Func<ConstraintBasedGroup, bool>> InterceptQueryOnConstraintBasedGroupSet()
		{
			return this.InterceptQuery<ConstraintBasedGroup>();
		}
		
		/// <summary>
		/// Change Intercept for Contact Entity.
		/// </summary>
		[System.Data.Services.ChangeInterceptorAttribute("ContactSet")]
		public void InterceptChangeOnContactSet(Contact entity, System.Data.Services.UpdateOperations operations)
		{
			this.InterceptChange<Contact>(entity, operations);
		}
		
		/// <summary>
		/// Query Intercept for Contact Entity.
		/// </summary>
		[System.Data.Services.QueryInterceptorAttribute("ContactSet")]
		public System.Linq.Expressions.Expression<System.Func<Contact, bool>> InterceptQueryOnContactSet()
		{
			return this.InterceptQuery<Contact>();
		}
		
		/// <summary>
		/// Change Intercept for ContactInvoices Entity.
		/// </summary>
		[System.Data.Services.ChangeInterceptorAttribute("ContactInvoicesSet")]
		public void InterceptChangeOnContactInvoicesSet(ContactInvoices entity, System.Data.Services.UpdateOperations operations)
		{
			this.InterceptChange<ContactInvoices>(entity, operations);
		}
		
		/// <summary>
		/// Query Intercept for ContactInvoices Entity.
		/// </summary>
		[System.Data.Services.QueryInterceptorAttribute("ContactInvoicesSet")]
		public System.Linq.Expressions.Expression<System.Func<ContactInvoices, bool>> InterceptQueryOnContactInvoicesSet()
		{
			return this.InterceptQuery<ContactInvoices>();
		}
		
		/// <summary>
		/// Change Intercept for ContactLeads Entity.
		/// </summary>
		[System.Data.Services.ChangeInterceptorAttribute("ContactLeadsSet")]
		public void InterceptChangeOnContactLeadsSet(ContactLeads entity, System.Data.Services.UpdateOperations operations)
		{
			this.InterceptChange<ContactLeads>(entity, operations);
		}
		
		/// <summary>
		/// Query Intercept for ContactLeads Entity.
		/// </summary>
		[System.Data.Services.QueryInterceptorAttribute("ContactLeadsSet")]
		public System.Linq.Expressions.Expression<System.Func<ContactLeads, bool>> InterceptQueryOnContactLeadsSet()
		{
			return this.InterceptQuery<ContactLeads>();
		}
		
		/// <summary>
		/// Change Intercept for ContactOrders Entity.
		/// </summary>
		[System.Data.Services.ChangeInterceptorAttribute("ContactOrdersSet")]
		public void InterceptChangeOnContactOrdersSet(ContactOrders entity, System.Data.Services.UpdateOperations operations)
		{
			this.InterceptChange<ContactOrders>(entity, operations);
		}
		
		/// <summary>
		/// Query Intercept for ContactOrders Entity.
		/// </summary>
		[System.Data.Services.QueryInterceptorAttribute("ContactOrdersSet")]
		public System.Linq.Expressions.Expression<System.Func<ContactOrders, bool>> InterceptQueryOnContactOrdersSet()
		{
			return this.InterceptQuery<ContactOrders>();
		}
		
		/// <summary>
		/// Change Intercept for ContactQuotes Entity.
		/// </summary>
		[System.Data.Services.ChangeInterceptorAttribute("ContactQuotesSet")]
		public void InterceptChangeOnContactQuotesSet(ContactQuotes entity, System.Data.Services.UpdateOperations operations)
		{
			this.InterceptChange<ContactQuotes>(entity, operations);
		}
		
		/// <summary>
		/// Query Intercept for ContactQuotes Entity.
		/// </summary>
		[System.Data.Services.QueryInterceptorAttribute("ContactQuotesSet")]
		public System.Linq.Expressions.Expression<System.Func<ContactQuotes, bool>> InterceptQueryOnContactQuotesSet()
		{
			return this.InterceptQuery<ContactQuotes>();
		}
		
		/// <summary>
		/// Change Intercept for Contract Entity.
		/// </summary>
		[System.Data.Services.ChangeInterceptorAttribute("ContractSet")]
		public void InterceptChangeOnContractSet(Contract entity, System.Data.Services.UpdateOperations operations)
		{
			this.InterceptChange<Contract>(entity, operations);
		}
		
		/// <summary>
		/// Query Intercept for Contract Entity.
		/// </summary>
		[System.Data.Services.QueryInterceptorAttribute("ContractSet")]
		public System.Linq.Expressions.Expression<System.Func<Contract, bool>> InterceptQueryOnContractSet()
		{
			return this.InterceptQuery<Contract>();
		}
		
		/// <summary>
		/// Change Intercept for ContractDetail Entity.
		/// </summary>
		[System.Data.Services.ChangeInterceptorAttribute("ContractDetailSet")]
		public void InterceptChangeOnContractDetailSet(ContractDetail entity, System.Data.Services.UpdateOperations operations)
		{
			this.InterceptChange<ContractDetail>(entity, operations);
		}
		
		/// <summary>
		/// Query Intercept for ContractDetail Entity.
		/// </summary>
		[System.Data.Services.QueryInterceptorAttribute("ContractDetailSet")]
		public System.Linq.Expressions.Expression<System.Func<ContractDetail, bool>> InterceptQueryOnContractDetailSet()
		{
			return this.InterceptQuery<ContractDetail>();
		}
		
		/// <summary>
		/// Change Intercept for ContractTemplate Entity.
		/// </summary>
		[System.Data.Services.ChangeInterceptorAttribute("ContractTemplateSet")]
		public void InterceptChangeOnContractTemplateSet(ContractTemplate entity, System.Data.Services.UpdateOperations operations)
		{
			this.InterceptChange<ContractTemplate>(entity, operations);
		}
		
		/// <summary>
		/// Query Intercept for ContractTemplate Entity.
		/// </summary>
		[System.Data.Services.QueryInterceptorAttribute("ContractTemplateSet")]
		public System.Linq.Expressions.Expression<System.Func<ContractTemplate, bool>> InterceptQueryOnContractTemplateSet()
		{
			return this.InterceptQuery<ContractTemplate>();
		}
		
		/// <summary>
		/// Change Intercept for CustomerAddress Entity.
		/// </summary>
		[System.Data.Services.ChangeInterceptorAttribute("CustomerAddressSet")]
		public void InterceptChangeOnCustomerAddressSet(CustomerAddress entity, System.Data.Services.UpdateOperations operations)
		{
			this.InterceptChange<CustomerAddress>(entity, operations);
		}
		
		/// <summary>
		/// Query Intercept for CustomerAddress Entity.
		/// </summary>
		[System.Data.Services.QueryInterceptorAttribute("CustomerAddressSet")]
		public System.Linq.Expressions.Expression<System.Func<CustomerAddress, bool>> InterceptQueryOnCustomerAddressSet()
		{
			return this.InterceptQuery<CustomerAddress>();
		}
		
		/// <summary>
		/// Change Intercept for CustomerOpportunityRole Entity.
		/// </summary>
		[System.Data.Services.ChangeInterceptorAttribute("CustomerOpportunityRoleSet")]
		public void InterceptChangeOnCustomerOpportunityRoleSet(CustomerOpportunityRole entity, System.Data.Services.UpdateOperations operations)
		{
			this.InterceptChange<CustomerOpportunityRole>(entity, operations);
		}
		
		/// <summary>
		/// Query Intercept for CustomerOpportunityRole Entity.
		/// </summary>
		[System.Data.Services.QueryInterceptorAttribute("CustomerOpportunityRoleSet")]
		public System.Linq.Expressions.Expression<System.Func<CustomerOpportunityRole, bool>> InterceptQueryOnCustomerOpportunityRoleSet()
		{
			return this.InterceptQuery<CustomerOpportunityRole>();
		}
		
		/// <summary>
		/// Change Intercept for CustomerRelationship Entity.
		/// </summary>
		[System.Data.Services.ChangeInterceptorAttribute("CustomerRelationshipSet")]
		public void InterceptChangeOnCustomerRelationshipSet(CustomerRelationship entity, System.Data.Services.UpdateOperations operations)
		{
			this.InterceptChange<CustomerRelationship>(entity, operations);
		}
		
		/// <summary>
		/// Query Intercept for CustomerRelationship Entity.
		/// </summary>
		[System.Data.Services.QueryInterceptorAttribute("CustomerRelationshipSet")]
		public System.Linq.Expressions.Expression<System.Func<CustomerRelationship, bool>> InterceptQueryOnCustomerRelationshipSet()
		{
			return this.InterceptQuery<CustomerRelationship>();
		}
		
		/// <summary>
		/// Change Intercept for Dependency Entity.
		/// </summary>
		[System.Data.Services.ChangeInterceptorAttribute("DependencySet")]
		public void InterceptChangeOnDependencySet(Dependency entity, System.Data.Services.UpdateOperations operations)
		{
			this.InterceptChange<Dependency>(entity, operations);
		}
		
		/// <summary>
		/// Query Intercept for Dependency Entity.
		/// </summary>
		[System.Data.Services.QueryInterceptorAttribute("DependencySet")]
		public System.Linq.Expressions.Expression<System.Func<Dependency, bool>> InterceptQueryOnDependencySet()
		{
			return this.InterceptQuery<Dependency>();
		}
		
		/// <summary>
		/// Change Intercept for Discount Entity.
		/// </summary>
		[System.Data.Services.ChangeInterceptorAttribute("DiscountSet")]
		public void InterceptChangeOnDiscountSet(Discount entity, System.Data.Services.UpdateOperations operations)
		{
			this.InterceptChange<Discount>(entity, operations);
		}
		
		/// <summary>
		/// Query Intercept for Discount Entity.
		/// </summary>
		[System.Data.Services.QueryInterceptorAttribute("DiscountSet")]
		public System.Linq.Expressions.Expression<System.Func<Discount, bool>> InterceptQueryOnDiscountSet()
		{
			return this.InterceptQuery<Discount>();
		}
		
		/// <summary>
		/// Change Intercept for DiscountType Entity.
		/// </summary>
		[System.Data.Services.ChangeInterceptorAttribute("DiscountTypeSet")]
		public void InterceptChangeOnDiscountTypeSet(DiscountType entity, System.Data.Services.UpdateOperations operations)
		{
			this.InterceptChange<DiscountType>(entity, operations);
		}
		
		/// <summary>
		/// Query Intercept for DiscountType Entity.
		/// </summary>
		[System.Data.Services.QueryInterceptorAttribute("DiscountTypeSet")]
		public System.Linq.Expressions.Expression<System.Func<DiscountType, bool>> InterceptQueryOnDiscountTypeSet()
		{
			return this.InterceptQuery<DiscountType>();
		}
		
		/// <summary>
		/// Change Intercept for DisplayString Entity.
		/// </summary>
		[System.Data.Services.ChangeInterceptorAttribute("DisplayStringSet")]
		public void InterceptChangeOnDisplayStringSet(DisplayString entity, System.Data.Services.UpdateOperations operations)
		{
			this.InterceptChange<DisplayString>(entity, operations);
		}
		
		/// <summary>
		/// Query Intercept for DisplayString Entity.
		/// </summary>
		[System.Data.Services.QueryInterceptorAttribute("DisplayStringSet")]
		public System.Linq.Expressions.Expression<System.Func<DisplayString, bool>> InterceptQueryOnDisplayStringSet()
		{
			return this.InterceptQuery<DisplayString>();
		}
		
		/// <summary>
		/// Change Intercept for DuplicateRecord Entity.
		/// </summary>
		[System.Data.Services.ChangeInterceptorAttribute("DuplicateRecordSet")]
		public void InterceptChangeOnDuplicateRecordSet(DuplicateRecord entity, System.Data.Services.UpdateOperations operations)
		{
			this.InterceptChange<DuplicateRecord>(entity, operations);
		}
		
		/// <summary>
		/// Query Intercept for DuplicateRecord Entity.
		/// </summary>
		[System.Data.Services.QueryInterceptorAttribute("DuplicateRecordSet")]
		public System.Linq.Expressions.Expression<System.Func<DuplicateRecord, bool>> InterceptQueryOnDuplicateRecordSet()
		{
			return this.InterceptQuery<DuplicateRecord>();
		}
		
		/// <summary>
		/// Change Intercept for DuplicateRule Entity.
		/// </summary>
		[System.Data.Services.ChangeInterceptorAttribute("DuplicateRuleSet")]
		public void InterceptChangeOnDuplicateRuleSet(DuplicateRule entity, System.Data.Services.UpdateOperations operations)
		{
			this.InterceptChange<DuplicateRule>(entity, operations);
		}
		
		/// <summary>
		/// Query Intercept for DuplicateRule Entity.
		/// </summary>
		[System.Data.Services.QueryInterceptorAttribute("DuplicateRuleSet")]
		public System.Linq.Expressions.Expression<System.Func<DuplicateRule, bool>> InterceptQueryOnDuplicateRuleSet()
		{
			return this.InterceptQuery<DuplicateRule>();
		}
		
		/// <summary>
		/// Change Intercept for DuplicateRuleCondition Entity.
		/// </summary>
		[System.Data.Services.ChangeInterceptorAttribute("DuplicateRuleConditionSet")]
		public void InterceptChangeOnDuplicateRuleConditionSet(DuplicateRuleCondition entity, System.Data.Services.UpdateOperations operations)
		{
			this.InterceptChange<DuplicateRuleCondition>(entity, operations);
		}
		
		/// <summary>
		/// Query Intercept for DuplicateRuleCondition Entity.
		/// </summary>
		[System.Data.Services.QueryInterceptorAttribute("DuplicateRuleConditionSet")]
		public System.Linq.Expressions.Expression<System.Func<DuplicateRuleCondition, bool>> InterceptQueryOnDuplicateRuleConditionSet()
		{
			return this.InterceptQuery<DuplicateRuleCondition>();
		}
		
		/// <summary>
		/// Change Intercept for Email Entity.
		/// </summary>
		[System.Data.Services.ChangeInterceptorAttribute("EmailSet")]
		public void InterceptChangeOnEmailSet(Email entity, System.Data.Services.UpdateOperations operations)
		{
			this.InterceptChange<Email>(entity, operations);
		}
		
		/// <summary>
		/// Query Intercept for Email Entity.
		/// </summary>
		[System.Data.Services.QueryInterceptorAttribute("EmailSet")]
		public System.Linq.Expressions.Expression<System.Func<Email, bool>> InterceptQueryOnEmailSet()
		{
			return this.InterceptQuery<Email>();
		}
		
		/// <summary>
		/// Change Intercept for EntityMap Entity.
		/// </summary>
		[System.Data.Services.ChangeInterceptorAttribute("EntityMapSet")]
		public void InterceptChangeOnEntityMapSet(EntityMap entity, System.Data.Services.UpdateOperations operations)
		{
			this.InterceptChange<EntityMap>(entity, operations);
		}
		
		/// <summary>
		/// Query Intercept for EntityMap Entity.
		/// </summary>
		[System.Data.Services.QueryInterceptorAttribute("EntityMapSet")]
		public System.Linq.Expressions.Expression<System.Func<EntityMap, bool>> InterceptQueryOnEntityMapSet()
		{
			return this.InterceptQuery<EntityMap>();
		}
		
		/// <summary>
		/// Change Intercept for Equipment Entity.
		/// </summary>
		[System.Data.Services.ChangeInterceptorAttribute("EquipmentSet")]
		public void InterceptChangeOnEquipmentSet(Equipment entity, System.Data.Services.UpdateOperations operations)
		{
			this.InterceptChange<Equipment>(entity, operations);
		}
		
		/// <summary>
		/// Query Intercept for Equipment Entity.
		/// </summary>
		[System.Data.Services.QueryInterceptorAttribute("EquipmentSet")]
		public System.Linq.Expressions.Expression<System.Func<Equipment, bool>> InterceptQueryOnEquipmentSet()
		{
			return this.InterceptQuery<Equipment>();
		}
		
		/// <summary>
		/// Change Intercept for Fax Entity.
		/// </summary>
		[System.Data.Services.ChangeInterceptorAttribute("FaxSet")]
		public void InterceptChangeOnFaxSet(Fax entity, System.Data.Services.UpdateOperations operations)
		{
			this.InterceptChange<Fax>(entity, operations);
		}
		
		/// <summary>
		/// Query Intercept for Fax Entity.
		/// </summary>
		[System.Data.Services.QueryInterceptorAttribute("FaxSet")]
		public System.Linq.Expressions.Expression<System.Func<Fax, bool>> InterceptQueryOnFaxSet()
		{
			return this.InterceptQuery<Fax>();
		}
		
		/// <summary>
		/// Change Intercept for FieldPermission Entity.
		/// </summary>
		[System.Data.Services.ChangeInterceptorAttribute("FieldPermissionSet")]
		public void InterceptChangeOnFieldPermissionSet(FieldPermission entity, System.Data.Services.UpdateOperations operations)
		{
			this.InterceptChange<FieldPermission>(entity, operations);
		}
		
		/// <summary>
		/// Query Intercept for FieldPermission Entity.
		/// </summary>
		[System.Data.Services.QueryInterceptorAttribute("FieldPermissionSet")]
		public System.Linq.Expressions.Expression<System.Func<FieldPermission, bool>> InterceptQueryOnFieldPermissionSet()
		{
			return this.InterceptQuery<FieldPermission>();
		}
		
		/// <summary>
		/// Change Intercept for FieldSecurityProfile Entity.
		/// </summary>
		[System.Data.Services.ChangeInterceptorAttribute("FieldSecurityProfileSet")]
		public void InterceptChangeOnFieldSecurityProfileSet(FieldSecurityProfile entity, System.Data.Services.UpdateOperations operations)
		{
			this.InterceptChange<FieldSecurityProfile>(entity, operations);
		}
		
		/// <summary>
		/// Query Intercept for FieldSecurityProfile Entity.
		/// </summary>
		[System.Data.Services.QueryInterceptorAttribute("FieldSecurityProfileSet")]
		public System.Linq.Expressions.Expression<System.Func<FieldSecurityProfile, bool>> InterceptQueryOnFieldSecurityProfileSet()
		{
			return this.InterceptQuery<FieldSecurityProfile>();
		}
		
		/// <summary>
		/// Change Intercept for FixedMonthlyFiscalCalendar Entity.
		/// </summary>
		[System.Data.Services.ChangeInterceptorAttribute("FixedMonthlyFiscalCalendarSet")]
		public void InterceptChangeOnFixedMonthlyFiscalCalendarSet(FixedMonthlyFiscalCalendar entity, System.Data.Services.UpdateOperations operations)
		{
			this.InterceptChange<FixedMonthlyFiscalCalendar>(entity, operations);
		}
		
		/// <summary>
		/// Query Intercept for FixedMonthlyFiscalCalendar Entity.
		/// </summary>
		[System.Data.Services.QueryInterceptorAttribute("FixedMonthlyFiscalCalendarSet")]
		public System.Linq.Expressions.Expression<System.Func<FixedMonthlyFiscalCalendar, bool>> InterceptQueryOnFixedMonthlyFiscalCalendarSet()
		{
			return this.InterceptQuery<FixedMonthlyFiscalCalendar>();
		}
		
		/// <summary>
		/// Change Intercept for Goal Entity.
		/// </summary>
		[System.Data.Services.ChangeInterceptorAttribute("GoalSet")]
		public void InterceptChangeOnGoalSet(Goal entity, System.Data.Services.UpdateOperations operations)
		{
			this.InterceptChange<Goal>(entity, operations);
		}
		
		/// <summary>
		/// Query Intercept for Goal Entity.
		/// </summary>
		[System.Data.Services.QueryInterceptorAttribute("GoalSet")]
		public System.Linq.Expressions.Expression<System.Func<Goal, bool>> InterceptQueryOnGoalSet()
		{
			return this.InterceptQuery<Goal>();
		}
		
		/// <summary>
		/// Change Intercept for GoalRollupQuery Entity.
		/// </summary>
		[System.Data.Services.ChangeInterceptorAttribute("GoalRollupQuerySet")]
		public void InterceptChangeOnGoalRollupQuerySet(GoalRollupQuery entity, System.Data.Services.UpdateOperations operations)
		{
			this.InterceptChange<GoalRollupQuery>(entity, operations);
		}
		
		/// <summary>
		/// Query Intercept for GoalRollupQuery Entity.
		/// </summary>
		[System.Data.Services.QueryInterceptorAttribute("GoalRollupQuerySet")]
		public System.Linq.Expressions.Expression<System.Func<GoalRollupQuery, bool>> InterceptQueryOnGoalRollupQuerySet()
		{
			return this.InterceptQuery<GoalRollupQuery>();
		}
		
		/// <summary>
		/// Change Intercept for Import Entity.
		/// </summary>
		[System.Data.Services.ChangeInterceptorAttribute("ImportSet")]
		public void InterceptChangeOnImportSet(Import entity, System.Data.Services.UpdateOperations operations)
		{
			this.InterceptChange<Import>(entity, operations);
		}
		
		/// <summary>
		/// Query Intercept for Import Entity.
		/// </summary>
		[System.Data.Services.QueryInterceptorAttribute("ImportSet")]
		public System.Linq.Expressions.Expression<System.Func<Import, bool>> InterceptQueryOnImportSet()
		{
			return this.InterceptQuery<Import>();
		}
		
		/// <summary>
		/// Change Intercept for ImportEntityMapping Entity.
		/// </summary>
		[System.Data.Services.ChangeInterceptorAttribute("ImportEntityMappingSet")]
		public void InterceptChangeOnImportEntityMappingSet(ImportEntityMapping entity, System.Data.Services.UpdateOperations operations)
		{
			this.InterceptChange<ImportEntityMapping>(entity, operations);
		}
		
		/// <summary>
		/// Query Intercept for ImportEntityMapping Entity.
		/// </summary>
		[System.Data.Services.QueryInterceptorAttribute("ImportEntityMappingSet")]
		public System.Linq.Expressions.Expression<System.Func<ImportEntityMapping, bool>> InterceptQueryOnImportEntityMappingSet()
		{
			return this.InterceptQuery<ImportEntityMapping>();
		}
		
		/// <summary>
		/// Change Intercept for ImportFile Entity.
		/// </summary>
		[System.Data.Services.ChangeInterceptorAttribute("ImportFileSet")]
		public void InterceptChangeOnImportFileSet(ImportFile entity, System.Data.Services.UpdateOperations operations)
		{
			this.InterceptChange<ImportFile>(entity, operations);
		}
		
		/// <summary>
		/// Query Intercept for ImportFile Entity.
		/// </summary>
		[System.Data.Services.QueryInterceptorAttribute("ImportFileSet")]
		public System.Linq.Expressions.Expression<System.Func<ImportFile, bool>> InterceptQueryOnImportFileSet()
		{
			return this.InterceptQuery<ImportFile>();
		}
		
		/// <summary>
		/// Change Intercept for ImportJob Entity.
		/// </summary>
		[System.Data.Services.ChangeInterceptorAttribute("ImportJobSet")]
		public void InterceptChangeOnImportJobSet(ImportJob entity, System.Data.Services.UpdateOperations operations)
		{
			this.InterceptChange<ImportJob>(entity, operations);
		}
		
		/// <summary>
		/// Query Intercept for ImportJob Entity.
		/// </summary>
		[System.Data.Services.QueryInterceptorAttribute("ImportJobSet")]
		public System.Linq.Expressions.Expression<System.Func<ImportJob, bool>> InterceptQueryOnImportJobSet()
		{
			return this.InterceptQuery<ImportJob>();
		}
		
		/// <summary>
		/// Change Intercept for ImportLog Entity.
		/// </summary>
		[System.Data.Services.ChangeInterceptorAttribute("ImportLogSet")]
		public void InterceptChangeOnImportLogSet(ImportLog entity, System.Data.Services.UpdateOperations operations)
		{
			this.InterceptChange<ImportLog>(entity, operations);
		}
		
		/// <summary>
		/// Query Intercept for ImportLog Entity.
		/// </summary>
		[System.Data.Services.QueryInterceptorAttribute("ImportLogSet")]
		public System.Linq.Expressions.Expression<System.Func<ImportLog, bool>> InterceptQueryOnImportLogSet()
		{
			return this.InterceptQuery<ImportLog>();
		}
		
		/// <summary>
		/// Change Intercept for ImportMap Entity.
		/// </summary>
		[System.Data.Services.ChangeInterceptorAttribute("ImportMapSet")]
		public void InterceptChangeOnImportMapSet(ImportMap entity, System.Data.Services.UpdateOperations operations)
		{
			this.InterceptChange<ImportMap>(entity, operations);
		}
		
		/// <summary>
		/// Query Intercept for ImportMap Entity.
		/// </summary>
		[System.Data.Services.QueryInterceptorAttribute("ImportMapSet")]
		public System.Linq.Expressions.Expression<System.Func<ImportMap, bool>> InterceptQueryOnImportMapSet()
		{
			return this.InterceptQuery<ImportMap>();
		}
		
		/// <summary>
		/// Change Intercept for Incident Entity.
		/// </summary>
		[System.Data.Services.ChangeInterceptorAttribute("IncidentSet")]
		public void InterceptChangeOnIncidentSet(Incident entity, System.Data.Services.UpdateOperations operations)
		{
			this.InterceptChange<Incident>(entity, operations);
		}
		
		/// <summary>
		/// Query Intercept for Incident Entity.
		/// </summary>
		[System.Data.Services.QueryInterceptorAttribute("IncidentSet")]
		public System.Linq.Expressions.Expression<System.Func<Incident, bool>> InterceptQueryOnIncidentSet()
		{
			return this.InterceptQuery<Incident>();
		}
		
		/// <summary>
		/// Change Intercept for IncidentResolution Entity.
		/// </summary>
		[System.Data.Services.ChangeInterceptorAttribute("IncidentResolutionSet")]
		public void InterceptChangeOnIncidentResolutionSet(IncidentResolution entity, System.Data.Services.UpdateOperations operations)
		{
			this.InterceptChange<IncidentResolution>(entity, operations);
		}
		
		/// <summary>
		/// Query Intercept for IncidentResolution Entity.
		/// </summary>
		[System.Data.Services.QueryInterceptorAttribute("IncidentResolutionSet")]
		public System.Linq.Expressions.Expression<System.Func<IncidentResolution, bool>> InterceptQueryOnIncidentResolutionSet()
		{
			return this.InterceptQuery<IncidentResolution>();
		}
		
		/// <summary>
		/// Change Intercept for InvalidDependency Entity.
		/// </summary>
		[System.Data.Services.ChangeInterceptorAttribute("InvalidDependencySet")]
		public void InterceptChangeOnInvalidDependencySet(InvalidDependency entity, System.Data.Services.UpdateOperations operations)
		{
			this.InterceptChange<InvalidDependency>(entity, operations);
		}
		
		/// <summary>
		/// Query Intercept for InvalidDependency Entity.
		/// </summary>
		[System.Data.Services.QueryInterceptorAttribute("InvalidDependencySet")]
		public System.Linq.Expressions.Expression<System.Func<InvalidDependency, bool>> InterceptQueryOnInvalidDependencySet()
		{
			return this.InterceptQuery<InvalidDependency>();
		}
		
		/// <summary>
		/// Change Intercept for Invoice Entity.
		/// </summary>
		[System.Data.Services.ChangeInterceptorAttribute("InvoiceSet")]
		public void InterceptChangeOnInvoiceSet(Invoice entity, System.Data.Services.UpdateOperations operations)
		{
			this.InterceptChange<Invoice>(entity, operations);
		}
		
		/// <summary>
		/// Query Intercept for Invoice Entity.
		/// </summary>
		[System.Data.Services.QueryInterceptorAttribute("InvoiceSet")]
		public System.Linq.Expressions.Expression<System.Func<Invoice, bool>> InterceptQueryOnInvoiceSet()
		{
			return this.InterceptQuery<Invoice>();
		}
		
		/// <summary>
		/// Change Intercept for InvoiceDetail Entity.
		/// </summary>
		[System.Data.Services.ChangeInterceptorAttribute("InvoiceDetailSet")]
		public void InterceptChangeOnInvoiceDetailSet(InvoiceDetail entity, System.Data.Services.UpdateOperations operations)
		{
			this.InterceptChange<InvoiceDetail>(entity, operations);
		}
		
		/// <summary>
		/// Query Intercept for InvoiceDetail Entity.
		/// </summary>
		[System.Data.Services.QueryInterceptorAttribute("InvoiceDetailSet")]
		public System.Linq.Expressions.Expression<System.Func<InvoiceDetail, bool>> InterceptQueryOnInvoiceDetailSet()
		{
			return this.InterceptQuery<InvoiceDetail>();
		}
		
		/// <summary>
		/// Change Intercept for IsvConfig Entity.
		/// </summary>
		[System.Data.Services.ChangeInterceptorAttribute("IsvConfigSet")]
		public void InterceptChangeOnIsvConfigSet(IsvConfig entity, System.Data.Services.UpdateOperations operations)
		{
			this.InterceptChange<IsvConfig>(entity, operations);
		}
		
		/// <summary>
		/// Query Intercept for IsvConfig Entity.
		/// </summary>
		[System.Data.Services.QueryInterceptorAttribute("IsvConfigSet")]
		public System.Linq.Expressions.Expression<System.Func<IsvConfig, bool>> InterceptQueryOnIsvConfigSet()
		{
			return this.InterceptQuery<IsvConfig>();
		}
		
		/// <summary>
		/// Change Intercept for KbArticle Entity.
		/// </summary>
		[System.Data.Services.ChangeInterceptorAttribute("KbArticleSet")]
		public void InterceptChangeOnKbArticleSet(KbArticle entity, System.Data.Services.UpdateOperations operations)
		{
			this.InterceptChange<KbArticle>(entity, operations);
		}
		
		/// <summary>
		/// Query Intercept for KbArticle Entity.
		/// </summary>
		[System.Data.Services.QueryInterceptorAttribute("KbArticleSet")]
		public System.Linq.Expressions.Expression<System.Func<KbArticle, bool>> InterceptQueryOnKbArticleSet()
		{
			return this.InterceptQuery<KbArticle>();
		}
		
		/// <summary>
		/// Change Intercept for KbArticleComment Entity.
		/// </summary>
		[System.Data.Services.ChangeInterceptorAttribute("KbArticleCommentSet")]
		public void InterceptChangeOnKbArticleCommentSet(KbArticleComment entity, System.Data.Services.UpdateOperations operations)
		{
			this.InterceptChange<KbArticleComment>(entity, operations);
		}
		
		/// <summary>
		/// Query Intercept for KbArticleComment Entity.
		/// </summary>
		[System.Data.Services.QueryInterceptorAttribute("KbArticleCommentSet")]
		public System.Linq.Expressions.Expression<System.Func<KbArticleComment, bool>> InterceptQueryOnKbArticleCommentSet()
		{
			return this.InterceptQuery<KbArticleComment>();
		}
		
		/// <summary>
		/// Change Intercept for KbArticleTemplate Entity.
		/// </summary>
		[System.Data.Services.ChangeInterceptorAttribute("KbArticleTemplateSet")]
		public void InterceptChangeOnKbArticleTemplateSet(KbArticleTemplate entity, System.Data.Services.UpdateOperations operations)
		{
			this.InterceptChange<KbArticleTemplate>(entity, operations);
		}
		
		/// <summary>
		/// Query Intercept for KbArticleTemplate Entity.
		/// </summary>
		[System.Data.Services.QueryInterceptorAttribute("KbArticleTemplateSet")]
		public System.Linq.Expressions.Expression<System.Func<KbArticleTemplate, bool>> InterceptQueryOnKbArticleTemplateSet()
		{
			return this.InterceptQuery<KbArticleTemplate>();
		}
		
		/// <summary>
		/// Change Intercept for Lead Entity.
		/// </summary>
		[System.Data.Services.ChangeInterceptorAttribute("LeadSet")]
		public void InterceptChangeOnLeadSet(Lead entity, System.Data.Services.UpdateOperations operations)
		{
			this.InterceptChange<Lead>(entity, operations);
		}
		
		/// <summary>
		/// Query Intercept for Lead Entity.
		/// </summary>
		[System.Data.Services.QueryInterceptorAttribute("LeadSet")]
		public System.Linq.Expressions.Expression<System.Func<Lead, bool>> InterceptQueryOnLeadSet()
		{
			return this.InterceptQuery<Lead>();
		}
		
		/// <summary>
		/// Change Intercept for LeadAddress Entity.
		/// </summary>
		[System.Data.Services.ChangeInterceptorAttribute("LeadAddressSet")]
		public void InterceptChangeOnLeadAddressSet(LeadAddress entity, System.Data.Services.UpdateOperations operations)
		{
			this.InterceptChange<LeadAddress>(entity, operations);
		}
		
		/// <summary>
		/// Query Intercept for LeadAddress Entity.
		/// </summary>
		[System.Data.Services.QueryInterceptorAttribute("LeadAddressSet")]
		public System.Linq.Expressions.Expression<System.Func<LeadAddress, bool>> InterceptQueryOnLeadAddressSet()
		{
			return this.InterceptQuery<LeadAddress>();
		}
		
		/// <summary>
		/// Change Intercept for LeadCompetitors Entity.
		/// </summary>
		[System.Data.Services.ChangeInterceptorAttribute("LeadCompetitorsSet")]
		public void InterceptChangeOnLeadCompetitorsSet(LeadCompetitors entity, System.Data.Services.UpdateOperations operations)
		{
			this.InterceptChange<LeadCompetitors>(entity, operations);
		}
		
		/// <summary>
		/// Query Intercept for LeadCompetitors Entity.
		/// </summary>
		[System.Data.Services.QueryInterceptorAttribute("LeadCompetitorsSet")]
		public System.Linq.Expressions.Expression<System.Func<LeadCompetitors, bool>> InterceptQueryOnLeadCompetitorsSet()
		{
			return this.InterceptQuery<LeadCompetitors>();
		}
		
		/// <summary>
		/// Change Intercept for LeadProduct Entity.
		/// </summary>
		[System.Data.Services.ChangeInterceptorAttribute("LeadProductSet")]
		public void InterceptChangeOnLeadProductSet(LeadProduct entity, System.Data.Services.UpdateOperations operations)
		{
			this.InterceptChange<LeadProduct>(entity, operations);
		}
		
		/// <summary>
		/// Query Intercept for LeadProduct Entity.
		/// </summary>
		[System.Data.Services.QueryInterceptorAttribute("LeadProductSet")]
		public System.Linq.Expressions.Expression<System.Func<LeadProduct, bool>> InterceptQueryOnLeadProductSet()
		{
			return this.InterceptQuery<LeadProduct>();
		}
		
		/// <summary>
		/// Change Intercept for Letter Entity.
		/// </summary>
		[System.Data.Services.ChangeInterceptorAttribute("LetterSet")]
		public void InterceptChangeOnLetterSet(Letter entity, System.Data.Services.UpdateOperations operations)
		{
			this.InterceptChange<Letter>(entity, operations);
		}
		
		/// <summary>
		/// Query Intercept for Letter Entity.
		/// </summary>
		[System.Data.Services.QueryInterceptorAttribute("LetterSet")]
		public System.Linq.Expressions.Expression<System.Func<Letter, bool>> InterceptQueryOnLetterSet()
		{
			return this.InterceptQuery<Letter>();
		}
		
		/// <summary>
		/// Change Intercept for License Entity.
		/// </summary>
		[System.Data.Services.ChangeInterceptorAttribute("LicenseSet")]
		public void InterceptChangeOnLicenseSet(License entity, System.Data.Services.UpdateOperations operations)
		{
			this.InterceptChange<License>(entity, operations);
		}
		
		/// <summary>
		/// Query Intercept for License Entity.
		/// </summary>
		[System.Data.Services.QueryInterceptorAttribute("LicenseSet")]
		public System.Linq.Expressions.Expression<System.Func<License, bool>> InterceptQueryOnLicenseSet()
		{
			return this.InterceptQuery<License>();
		}
		
		/// <summary>
		/// Change Intercept for List Entity.
		/// </summary>
		[System.Data.Services.ChangeInterceptorAttribute("ListSet")]
		public void InterceptChangeOnListSet(List entity, System.Data.Services.UpdateOperations operations)
		{
			this.InterceptChange<List>(entity, operations);
		}
		
		/// <summary>
		/// Query Intercept for List Entity.
		/// </summary>
		[System.Data.Services.QueryInterceptorAttribute("ListSet")]
		public System.Linq.Expressions.Expression<System.Func<List, bool>> InterceptQueryOnListSet()
		{
			return this.InterceptQuery<List>();
		}
		
		/// <summary>
		/// Change Intercept for ListMember Entity.
		/// </summary>
		[System.Data.Services.ChangeInterceptorAttribute("ListMemberSet")]
		public void InterceptChangeOnListMemberSet(ListMember entity, System.Data.Services.UpdateOperations operations)
		{
			this.InterceptChange<ListMember>(entity, operations);
		}
		
		/// <summary>
		/// Query Intercept for ListMember Entity.
		/// </summary>
		[System.Data.Services.QueryInterceptorAttribute("ListMemberSet")]
		public System.Linq.Expressions.Expression<System.Func<ListMember, bool>> InterceptQueryOnListMemberSet()
		{
			return this.InterceptQuery<ListMember>();
		}
		
		/// <summary>
		/// Change Intercept for LookUpMapping Entity.
		/// </summary>
		[System.Data.Services.ChangeInterceptorAttribute("LookUpMappingSet")]
		public void InterceptChangeOnLookUpMappingSet(LookUpMapping entity, System.Data.Services.UpdateOperations operations)
		{
			this.InterceptChange<LookUpMapping>(entity, operations);
		}
		
		/// <summary>
		/// Query Intercept for LookUpMapping Entity.
		/// </summary>
		[System.Data.Services.QueryInterceptorAttribute("LookUpMappingSet")]
		public System.Linq.Expressions.Expression<System.Func<LookUpMapping, bool>> InterceptQueryOnLookUpMappingSet()
		{
			return this.InterceptQuery<LookUpMapping>();
		}
		
		/// <summary>
		/// Change Intercept for MailMergeTemplate Entity.
		/// </summary>
		[System.Data.Services.ChangeInterceptorAttribute("MailMergeTemplateSet")]
		public void InterceptChangeOnMailMergeTemplateSet(MailMergeTemplate entity, System.Data.Services.UpdateOperations operations)
		{
			this.InterceptChange<MailMergeTemplate>(entity, operations);
		}
		
		/// <summary>
		/// Query Intercept for MailMergeTemplate Entity.
		/// </summary>
		[System.Data.Services.QueryInterceptorAttribute("MailMergeTemplateSet")]
		public System.Linq.Expressions.Expression<System.Func<MailMergeTemplate, bool>> InterceptQueryOnMailMergeTemplateSet()
		{
			return this.InterceptQuery<MailMergeTemplate>();
		}
		
		/// <summary>
		/// Change Intercept for Metric Entity.
		/// </summary>
		[System.Data.Services.ChangeInterceptorAttribute("MetricSet")]
		public void InterceptChangeOnMetricSet(Metric entity, System.Data.Services.UpdateOperations operations)
		{
			this.InterceptChange<Metric>(entity, operations);
		}
		
		/// <summary>
		/// Query Intercept for Metric Entity.
		/// </summary>
		[System.Data.Services.QueryInterceptorAttribute("MetricSet")]
		public System.Linq.Expressions.Expression<System.Func<Metric, bool>> InterceptQueryOnMetricSet()
		{
			return this.InterceptQuery<Metric>();
		}
		
		/// <summary>
		/// Change Intercept for MonthlyFiscalCalendar Entity.
		/// </summary>
		[System.Data.Services.ChangeInterceptorAttribute("MonthlyFiscalCalendarSet")]
		public void InterceptChangeOnMonthlyFiscalCalendarSet(MonthlyFiscalCalendar entity, System.Data.Services.UpdateOperations operations)
		{
			this.InterceptChange<MonthlyFiscalCalendar>(entity, operations);
		}
		
		/// <summary>
		/// Query Intercept for MonthlyFiscalCalendar Entity.
		/// </summary>
		[System.Data.Services.QueryInterceptorAttribute("MonthlyFiscalCalendarSet")]
		public System.Linq.Expressions.Expression<System.Func<MonthlyFiscalCalendar, bool>> InterceptQueryOnMonthlyFiscalCalendarSet()
		{
			return this.InterceptQuery<MonthlyFiscalCalendar>();
		}
		
		/// <summary>
		/// Change Intercept for Opportunity Entity.
		/// </summary>
		[System.Data.Services.ChangeInterceptorAttribute("OpportunitySet")]
		public void InterceptChangeOnOpportunitySet(Opportunity entity, System.Data.Services.UpdateOperations operations)
		{
			this.InterceptChange<Opportunity>(entity, operations);
		}
		
		/// <summary>
		/// Query Intercept for Opportunity Entity.
		/// </summary>
		[System.Data.Services.QueryInterceptorAttribute("OpportunitySet")]
		public System.Linq.Expressions.Expression<System.Func<Opportunity, bool>> InterceptQueryOnOpportunitySet()
		{
			return this.InterceptQuery<Opportunity>();
		}
		
		/// <summary>
		/// Change Intercept for OpportunityClose Entity.
		/// </summary>
		[System.Data.Services.ChangeInterceptorAttribute("OpportunityCloseSet")]
		public void InterceptChangeOnOpportunityCloseSet(OpportunityClose entity, System.Data.Services.UpdateOperations operations)
		{
			this.InterceptChange<OpportunityClose>(entity, operations);
		}
		
		/// <summary>
		/// Query Intercept for OpportunityClose Entity.
		/// </summary>
		[System.Data.Services.QueryInterceptorAttribute("OpportunityCloseSet")]
		public System.Linq.Expressions.Expression<System.Func<OpportunityClose, bool>> InterceptQueryOnOpportunityCloseSet()
		{
			return this.InterceptQuery<OpportunityClose>();
		}
		
		/// <summary>
		/// Change Intercept for OpportunityCompetitors Entity.
		/// </summary>
		[System.Data.Services.ChangeInterceptorAttribute("OpportunityCompetitorsSet")]
		public void InterceptChangeOnOpportunityCompetitorsSet(OpportunityCompetitors entity, System.Data.Services.UpdateOperations operations)
		{
			this.InterceptChange<OpportunityCompetitors>(entity, operations);
		}
		
		/// <summary>
		/// Query Intercept for OpportunityCompetitors Entity.
		/// </summary>
		[System.Data.Services.QueryInterceptorAttribute("OpportunityCompetitorsSet")]
		public System.Linq.Expressions.Expression<System.Func<OpportunityCompetitors, bool>> InterceptQueryOnOpportunityCompetitorsSet()
		{
			return this.InterceptQuery<OpportunityCompetitors>();
		}
		
		/// <summary>
		/// Change Intercept for OpportunityProduct Entity.
		/// </summary>
		[System.Data.Services.ChangeInterceptorAttribute("OpportunityProductSet")]
		public void InterceptChangeOnOpportunityProductSet(OpportunityProduct entity, System.Data.Services.UpdateOperations operations)
		{
			this.InterceptChange<OpportunityProduct>(entity, operations);
		}
		
		/// <summary>
		/// Query Intercept for OpportunityProduct Entity.
		/// </summary>
		[System.Data.Services.QueryInterceptorAttribute("OpportunityProductSet")]
		public System.Linq.Expressions.Expression<System.Func<OpportunityProduct, bool>> InterceptQueryOnOpportunityProductSet()
		{
			return this.InterceptQuery<OpportunityProduct>();
		}
		
		/// <summary>
		/// Change Intercept for OrderClose Entity.
		/// </summary>
		[System.Data.Services.ChangeInterceptorAttribute("OrderCloseSet")]
		public void InterceptChangeOnOrderCloseSet(OrderClose entity, System.Data.Services.UpdateOperations operations)
		{
			this.InterceptChange<OrderClose>(entity, operations);
		}
		
		/// <summary>
		/// Query Intercept for OrderClose Entity.
		/// </summary>
		[System.Data.Services.QueryInterceptorAttribute("OrderCloseSet")]
		public System.Linq.Expressions.Expression<System.Func<OrderClose, bool>> InterceptQueryOnOrderCloseSet()
		{
			return this.InterceptQuery<OrderClose>();
		}
		
		/// <summary>
		/// Change Intercept for Organization Entity.
		/// </summary>
		[System.Data.Services.ChangeInterceptorAttribute("OrganizationSet")]
		public void InterceptChangeOnOrganizationSet(Organization entity, System.Data.Services.UpdateOperations operations)
		{
			this.InterceptChange<Organization>(entity, operations);
		}
		
		/// <summary>
		/// Query Intercept for Organization Entity.
		/// </summary>
		[System.Data.Services.QueryInterceptorAttribute("OrganizationSet")]
		public System.Linq.Expressions.Expression<System.Func<Organization, bool>> InterceptQueryOnOrganizationSet()
		{
			return this.InterceptQuery<Organization>();
		}
		
		/// <summary>
		/// Change Intercept for OrganizationUI Entity.
		/// </summary>
		[System.Data.Services.ChangeInterceptorAttribute("OrganizationUISet")]
		public void InterceptChangeOnOrganizationUISet(OrganizationUI entity, System.Data.Services.UpdateOperations operations)
		{
			this.InterceptChange<OrganizationUI>(entity, operations);
		}
		
		/// <summary>
		/// Query Intercept for OrganizationUI Entity.
		/// </summary>
		[System.Data.Services.QueryInterceptorAttribute("OrganizationUISet")]
		public System.Linq.Expressions.Expression<System.Func<OrganizationUI, bool>> InterceptQueryOnOrganizationUISet()
		{
			return this.InterceptQuery<OrganizationUI>();
		}
		
		/// <summary>
		/// Change Intercept for OwnerMapping Entity.
		/// </summary>
		[System.Data.Services.ChangeInterceptorAttribute("OwnerMappingSet")]
		public void InterceptChangeOnOwnerMappingSet(OwnerMapping entity, System.Data.Services.UpdateOperations operations)
		{
			this.InterceptChange<OwnerMapping>(entity, operations);
		}
		
		/// <summary>
		/// Query Intercept for OwnerMapping Entity.
		/// </summary>
		[System.Data.Services.QueryInterceptorAttribute("OwnerMappingSet")]
		public System.Linq.Expressions.Expression<System.Func<OwnerMapping, bool>> InterceptQueryOnOwnerMappingSet()
		{
			return this.InterceptQuery<OwnerMapping>();
		}
		
		/// <summary>
		/// Change Intercept for PhoneCall Entity.
		/// </summary>
		[System.Data.Services.ChangeInterceptorAttribute("PhoneCallSet")]
		public void InterceptChangeOnPhoneCallSet(PhoneCall entity, System.Data.Services.UpdateOperations operations)
		{
			this.InterceptChange<PhoneCall>(entity, operations);
		}
		
		/// <summary>
		/// Query Intercept for PhoneCall Entity.
		/// </summary>
		[System.Data.Services.QueryInterceptorAttribute("PhoneCallSet")]
		public System.Linq.Expressions.Expression<System.Func<PhoneCall, bool>> InterceptQueryOnPhoneCallSet()
		{
			return this.InterceptQuery<PhoneCall>();
		}
		
		/// <summary>
		/// Change Intercept for PickListMapping Entity.
		/// </summary>
		[System.Data.Services.ChangeInterceptorAttribute("PickListMappingSet")]
		public void InterceptChangeOnPickListMappingSet(PickListMapping entity, System.Data.Services.UpdateOperations operations)
		{
			this.InterceptChange<PickListMapping>(entity, operations);
		}
		
		/// <summary>
		/// Query Intercept for PickListMapping Entity.
		/// </summary>
		[System.Data.Services.QueryInterceptorAttribute("PickListMappingSet")]
		public System.Linq.Expressions.Expression<System.Func<PickListMapping, bool>> InterceptQueryOnPickListMappingSet()
		{
			return this.InterceptQuery<PickListMapping>();
		}
		
		/// <summary>
		/// Change Intercept for PluginAssembly Entity.
		/// </summary>
		[System.Data.Services.ChangeInterceptorAttribute("PluginAssemblySet")]
		public void InterceptChangeOnPluginAssemblySet(PluginAssembly entity, System.Data.Services.UpdateOperations operations)
		{
			this.InterceptChange<PluginAssembly>(entity, operations);
		}
		
		/// <summary>
		/// Query Intercept for PluginAssembly Entity.
		/// </summary>
		[System.Data.Services.QueryInterceptorAttribute("PluginAssemblySet")]
		public System.Linq.Expressions.Expression<System.Func<PluginAssembly, bool>> InterceptQueryOnPluginAssemblySet()
		{
			return this.InterceptQuery<PluginAssembly>();
		}
		
		/// <summary>
		/// Change Intercept for PluginType Entity.
		/// </summary>
		[System.Data.Services.ChangeInterceptorAttribute("PluginTypeSet")]
		public void InterceptChangeOnPluginTypeSet(PluginType entity, System.Data.Services.UpdateOperations operations)
		{
			this.InterceptChange<PluginType>(entity, operations);
		}
		
		/// <summary>
		/// Query Intercept for PluginType Entity.
		/// </summary>
		[System.Data.Services.QueryInterceptorAttribute("PluginTypeSet")]
		public System.Linq.Expressions.Expression<System.Func<PluginType, bool>> InterceptQueryOnPluginTypeSet()
		{
			return this.InterceptQuery<PluginType>();
		}
		
		/// <summary>
		/// Change Intercept for PluginTypeStatistic Entity.
		/// </summary>
		[System.Data.Services.ChangeInterceptorAttribute("PluginTypeStatisticSet")]
		public void InterceptChangeOnPluginTypeStatisticSet(PluginTypeStatistic entity, System.Data.Services.UpdateOperations operations)
		{
			this.InterceptChange<PluginTypeStatistic>(entity, operations);
		}
		
		/// <summary>
		/// Query Intercept for PluginTypeStatistic Entity.
		/// </summary>
		[System.Data.Services.QueryInterceptorAttribute("PluginTypeStatisticSet")]
		public System.Linq.Expressions.Expression<System.Func<PluginTypeStatistic, bool>> InterceptQueryOnPluginTypeStatisticSet()
		{
			return this.InterceptQuery<PluginTypeStatistic>();
		}
		
		/// <summary>
		/// Change Intercept for PriceLevel Entity.
		/// </summary>
		[System.Data.Services.ChangeInterceptorAttribute("PriceLevelSet")]
		public void InterceptChangeOnPriceLevelSet(PriceLevel entity, System.Data.Services.UpdateOperations operations)
		{
			this.InterceptChange<PriceLevel>(entity, operations);
		}
		
		/// <summary>
		/// Query Intercept for PriceLevel Entity.
		/// </summary>
		[System.Data.Services.QueryInterceptorAttribute("PriceLevelSet")]
		public System.Linq.Expressions.Expression<System.Func<PriceLevel, bool>> InterceptQueryOnPriceLevelSet()
		{
			return this.InterceptQuery<PriceLevel>();
		}
		
		/// <summary>
		/// Change Intercept for PrincipalEntityMap Entity.
		/// </summary>
		[System.Data.Services.ChangeInterceptorAttribute("PrincipalEntityMapSet")]
		public void InterceptChangeOnPrincipalEntityMapSet(PrincipalEntityMap entity, System.Data.Services.UpdateOperations operations)
		{
			this.InterceptChange<PrincipalEntityMap>(entity, operations);
		}
		
		/// <summary>
		/// Query Intercept for PrincipalEntityMap Entity.
		/// </summary>
		[System.Data.Services.QueryInterceptorAttribute("PrincipalEntityMapSet")]
		public System.Linq.Expressions.Expression<System.Func<PrincipalEntityMap, bool>> InterceptQueryOnPrincipalEntityMapSet()
		{
			return this.InterceptQuery<PrincipalEntityMap>();
		}
		
		/// <summary>
		/// Change Intercept for PrincipalObjectAttributeAccess Entity.
		/// </summary>
		[System.Data.Services.ChangeInterceptorAttribute("PrincipalObjectAttributeAccessSet")]
		public void InterceptChangeOnPrincipalObjectAttributeAccessSet(PrincipalObjectAttributeAccess entity, System.Data.Services.UpdateOperations operations)
		{
			this.InterceptChange<PrincipalObjectAttributeAccess>(entity, operations);
		}
		
		/// <summary>
		/// Query Intercept for PrincipalObjectAttributeAccess Entity.
		/// </summary>
		[System.Data.Services.QueryInterceptorAttribute("PrincipalObjectAttributeAccessSet")]
		public System.Linq.Expressions.Expression<System.Func<PrincipalObjectAttributeAccess, bool>> InterceptQueryOnPrincipalObjectAttributeAccessSet()
		{
			return this.InterceptQuery<PrincipalObjectAttributeAccess>();
		}
		
		/// <summary>
		/// Change Intercept for Privilege Entity.
		/// </summary>
		[System.Data.Services.ChangeInterceptorAttribute("PrivilegeSet")]
		public void InterceptChangeOnPrivilegeSet(Privilege entity, System.Data.Services.UpdateOperations operations)
		{
			this.InterceptChange<Privilege>(entity, operations);
		}
		
		/// <summary>
		/// Query Intercept for Privilege Entity.
		/// </summary>
		[System.Data.Services.QueryInterceptorAttribute("PrivilegeSet")]
		public System.Linq.Expressions.Expression<System.Func<Privilege, bool>> InterceptQueryOnPrivilegeSet()
		{
			return this.InterceptQuery<Privilege>();
		}
		
		/// <summary>
		/// Change Intercept for ProcessSession Entity.
		/// </summary>
		[System.Data.Services.ChangeInterceptorAttribute("ProcessSessionSet")]
		public void InterceptChangeOnProcessSessionSet(ProcessSession entity, System.Data.Services.UpdateOperations operations)
		{
			this.InterceptChange<ProcessSession>(entity, operations);
		}
		
		/// <summary>
		/// Query Intercept for ProcessSession Entity.
		/// </summary>
		[System.Data.Services.QueryInterceptorAttribute("ProcessSessionSet")]
		public System.Linq.Expressions.Expression<System.Func<ProcessSession, bool>> InterceptQueryOnProcessSessionSet()
		{
			return this.InterceptQuery<ProcessSession>();
		}
		
		/// <summary>
		/// Change Intercept for Product Entity.
		/// </summary>
		[System.Data.Services.ChangeInterceptorAttribute("ProductSet")]
		public void InterceptChangeOnProductSet(Product entity, System.Data.Services.UpdateOperations operations)
		{
			this.InterceptChange<Product>(entity, operations);
		}
		
		/// <summary>
		/// Query Intercept for Product Entity.
		/// </summary>
		[System.Data.Services.QueryInterceptorAttribute("ProductSet")]
		public System.Linq.Expressions.Expression<System.Func<Product, bool>> InterceptQueryOnProductSet()
		{
			return this.InterceptQuery<Product>();
		}
		
		/// <summary>
		/// Change Intercept for ProductAssociation Entity.
		/// </summary>
		[System.Data.Services.ChangeInterceptorAttribute("ProductAssociationSet")]
		public void InterceptChangeOnProductAssociationSet(ProductAssociation entity, System.Data.Services.UpdateOperations operations)
		{
			this.InterceptChange<ProductAssociation>(entity, operations);
		}
		
		/// <summary>
		/// Query Intercept for ProductAssociation Entity.
		/// </summary>
		[System.Data.Services.QueryInterceptorAttribute("ProductAssociationSet")]
		public System.Linq.Expressions.Expression<System.Func<ProductAssociation, bool>> InterceptQueryOnProductAssociationSet()
		{
			return this.InterceptQuery<ProductAssociation>();
		}
		
		/// <summary>
		/// Change Intercept for ProductPriceLevel Entity.
		/// </summary>
		[System.Data.Services.ChangeInterceptorAttribute("ProductPriceLevelSet")]
		public void InterceptChangeOnProductPriceLevelSet(ProductPriceLevel entity, System.Data.Services.UpdateOperations operations)
		{
			this.InterceptChange<ProductPriceLevel>(entity, operations);
		}
		
		/// <summary>
		/// Query Intercept for ProductPriceLevel Entity.
		/// </summary>
		[System.Data.Services.QueryInterceptorAttribute("ProductPriceLevelSet")]
		public System.Linq.Expressions.Expression<System.Func<ProductPriceLevel, bool>> InterceptQueryOnProductPriceLevelSet()
		{
			return this.InterceptQuery<ProductPriceLevel>();
		}
		
		/// <summary>
		/// Change Intercept for ProductSalesLiterature Entity.
		/// </summary>
		[System.Data.Services.ChangeInterceptorAttribute("ProductSalesLiteratureSet")]
		public void InterceptChangeOnProductSalesLiteratureSet(ProductSalesLiterature entity, System.Data.Services.UpdateOperations operations)
		{
			this.InterceptChange<ProductSalesLiterature>(entity, operations);
		}
		
		/// <summary>
		/// Query Intercept for ProductSalesLiterature Entity.
		/// </summary>
		[System.Data.Services.QueryInterceptorAttribute("ProductSalesLiteratureSet")]
		public System.Linq.Expressions.Expression<System.Func<ProductSalesLiterature, bool>> InterceptQueryOnProductSalesLiteratureSet()
		{
			return this.InterceptQuery<ProductSalesLiterature>();
		}
		
		/// <summary>
		/// Change Intercept for ProductSubstitute Entity.
		/// </summary>
		[System.Data.Services.ChangeInterceptorAttribute("ProductSubstituteSet")]
		public void InterceptChangeOnProductSubstituteSet(ProductSubstitute entity, System.Data.Services.UpdateOperations operations)
		{
			this.InterceptChange<ProductSubstitute>(entity, operations);
		}
		
		/// <summary>
		/// Query Intercept for ProductSubstitute Entity.
		/// </summary>
		[System.Data.Services.QueryInterceptorAttribute("ProductSubstituteSet")]
		public System.Linq.Expressions.Expression<System.Func<ProductSubstitute, bool>> InterceptQueryOnProductSubstituteSet()
		{
			return this.InterceptQuery<ProductSubstitute>();
		}
		
		/// <summary>
		/// Change Intercept for Publisher Entity.
		/// </summary>
		[System.Data.Services.ChangeInterceptorAttribute("PublisherSet")]
		public void InterceptChangeOnPublisherSet(Publisher entity, System.Data.Services.UpdateOperations operations)
		{
			this.InterceptChange<Publisher>(entity, operations);
		}
		
		/// <summary>
		/// Query Intercept for Publisher Entity.
		/// </summary>
		[System.Data.Services.QueryInterceptorAttribute("PublisherSet")]
		public System.Linq.Expressions.Expression<System.Func<Publisher, bool>> InterceptQueryOnPublisherSet()
		{
			return this.InterceptQuery<Publisher>();
		}
		
		/// <summary>
		/// Change Intercept for PublisherAddress Entity.
		/// </summary>
		[System.Data.Services.ChangeInterceptorAttribute("PublisherAddressSet")]
		public void InterceptChangeOnPublisherAddressSet(PublisherAddress entity, System.Data.Services.UpdateOperations operations)
		{
			this.InterceptChange<PublisherAddress>(entity, operations);
		}
		
		/// <summary>
		/// Query Intercept for PublisherAddress Entity.
		/// </summary>
		[System.Data.Services.QueryInterceptorAttribute("PublisherAddressSet")]
		public System.Linq.Expressions.Expression<System.Func<PublisherAddress, bool>> InterceptQueryOnPublisherAddressSet()
		{
			return this.InterceptQuery<PublisherAddress>();
		}
		
		/// <summary>
		/// Change Intercept for QuarterlyFiscalCalendar Entity.
		/// </summary>
		[System.Data.Services.ChangeInterceptorAttribute("QuarterlyFiscalCalendarSet")]
		public void InterceptChangeOnQuarterlyFiscalCalendarSet(QuarterlyFiscalCalendar entity, System.Data.Services.UpdateOperations operations)
		{
			this.InterceptChange<QuarterlyFiscalCalendar>(entity, operations);
		}
		
		/// <summary>
		/// Query Intercept for QuarterlyFiscalCalendar Entity.
		/// </summary>
		[System.Data.Services.QueryInterceptorAttribute("QuarterlyFiscalCalendarSet")]
		public System.Linq.Expressions.Expression<System.Func<QuarterlyFiscalCalendar, bool>> InterceptQueryOnQuarterlyFiscalCalendarSet()
		{
			return this.InterceptQuery<QuarterlyFiscalCalendar>();
		}
		
		/// <summary>
		/// Change Intercept for Queue Entity.
		/// </summary>
		[System.Data.Services.ChangeInterceptorAttribute("QueueSet")]
		public void InterceptChangeOnQueueSet(Queue entity, System.Data.Services.UpdateOperations operations)
		{
			this.InterceptChange<Queue>(entity, operations);
		}
		
		/// <summary>
		/// Query Intercept for Queue Entity.
		/// </summary>
		[System.Data.Services.QueryInterceptorAttribute("QueueSet")]
		public System.Linq.Expressions.Expression<System.Func<Queue, bool>> InterceptQueryOnQueueSet()
		{
			return this.InterceptQuery<Queue>();
		}
		
		/// <summary>
		/// Change Intercept for QueueItem Entity.
		/// </summary>
		[System.Data.Services.ChangeInterceptorAttribute("QueueItemSet")]
		public void InterceptChangeOnQueueItemSet(QueueItem entity, System.Data.Services.UpdateOperations operations)
		{
			this.InterceptChange<QueueItem>(entity, operations);
		}
		
		/// <summary>
		/// Query Intercept for QueueItem Entity.
		/// </summary>
		[System.Data.Services.QueryInterceptorAttribute("QueueItemSet")]
		public System.Linq.Expressions.Expression<System.Func<QueueItem, bool>> InterceptQueryOnQueueItemSet()
		{
			return this.InterceptQuery<QueueItem>();
		}
		
		/// <summary>
		/// Change Intercept for Quote Entity.
		/// </summary>
		[System.Data.Services.ChangeInterceptorAttribute("QuoteSet")]
		public void InterceptChangeOnQuoteSet(Quote entity, System.Data.Services.UpdateOperations operations)
		{
			this.InterceptChange<Quote>(entity, operations);
		}
		
		/// <summary>
		/// Query Intercept for Quote Entity.
		/// </summary>
		[System.Data.Services.QueryInterceptorAttribute("QuoteSet")]
		public System.Linq.Expressions.Expression<System.Func<Quote, bool>> InterceptQueryOnQuoteSet()
		{
			return this.InterceptQuery<Quote>();
		}
		
		/// <summary>
		/// Change Intercept for QuoteClose Entity.
		/// </summary>
		[System.Data.Services.ChangeInterceptorAttribute("QuoteCloseSet")]
		public void InterceptChangeOnQuoteCloseSet(QuoteClose entity, System.Data.Services.UpdateOperations operations)
		{
			this.InterceptChange<QuoteClose>(entity, operations);
		}
		
		/// <summary>
		/// Query Intercept for QuoteClose Entity.
		/// </summary>
		[System.Data.Services.QueryInterceptorAttribute("QuoteCloseSet")]
		public System.Linq.Expressions.Expression<System.Func<QuoteClose, bool>> InterceptQueryOnQuoteCloseSet()
		{
			return this.InterceptQuery<QuoteClose>();
		}
		
		/// <summary>
		/// Change Intercept for QuoteDetail Entity.
		/// </summary>
		[System.Data.Services.ChangeInterceptorAttribute("QuoteDetailSet")]
		public void InterceptChangeOnQuoteDetailSet(QuoteDetail entity, System.Data.Services.UpdateOperations operations)
		{
			this.InterceptChange<QuoteDetail>(entity, operations);
		}
		
		/// <summary>
		/// Query Intercept for QuoteDetail Entity.
		/// </summary>
		[System.Data.Services.QueryInterceptorAttribute("QuoteDetailSet")]
		public System.Linq.Expressions.Expression<System.Func<QuoteDetail, bool>> InterceptQueryOnQuoteDetailSet()
		{
			return this.InterceptQuery<QuoteDetail>();
		}
		
		/// <summary>
		/// Change Intercept for RecurrenceRule Entity.
		/// </summary>
		[System.Data.Services.ChangeInterceptorAttribute("RecurrenceRuleSet")]
		public void InterceptChangeOnRecurrenceRuleSet(RecurrenceRule entity, System.Data.Services.UpdateOperations operations)
		{
			this.InterceptChange<RecurrenceRule>(entity, operations);
		}
		
		/// <summary>
		/// Query Intercept for RecurrenceRule Entity.
		/// </summary>
		[System.Data.Services.QueryInterceptorAttribute("RecurrenceRuleSet")]
		public System.Linq.Expressions.Expression<System.Func<RecurrenceRule, bool>> InterceptQueryOnRecurrenceRuleSet()
		{
			return this.InterceptQuery<RecurrenceRule>();
		}
		
		/// <summary>
		/// Change Intercept for RecurringAppointmentMaster Entity.
		/// </summary>
		[System.Data.Services.ChangeInterceptorAttribute("RecurringAppointmentMasterSet")]
		public void InterceptChangeOnRecurringAppointmentMasterSet(RecurringAppointmentMaster entity, System.Data.Services.UpdateOperations operations)
		{
			this.InterceptChange<RecurringAppointmentMaster>(entity, operations);
		}
		
		/// <summary>
		/// Query Intercept for RecurringAppointmentMaster Entity.
		/// </summary>
		[System.Data.Services.QueryInterceptorAttribute("RecurringAppointmentMasterSet")]
		public System.Linq.Expressions.Expression<System.Func<RecurringAppointmentMaster, bool>> InterceptQueryOnRecurringAppointmentMasterSet()
		{
			return this.InterceptQuery<RecurringAppointmentMaster>();
		}
		
		/// <summary>
		/// Change Intercept for RelationshipRole Entity.
		/// </summary>
		[System.Data.Services.ChangeInterceptorAttribute("RelationshipRoleSet")]
		public void InterceptChangeOnRelationshipRoleSet(RelationshipRole entity, System.Data.Services.UpdateOperations operations)
		{
			this.InterceptChange<RelationshipRole>(entity, operations);
		}
		
		/// <summary>
		/// Query Intercept for RelationshipRole Entity.
		/// </summary>
		[System.Data.Services.QueryInterceptorAttribute("RelationshipRoleSet")]
		public System.Linq.Expressions.Expression<System.Func<RelationshipRole, bool>> InterceptQueryOnRelationshipRoleSet()
		{
			return this.InterceptQuery<RelationshipRole>();
		}
		
		/// <summary>
		/// Change Intercept for RelationshipRoleMap Entity.
		/// </summary>
		[System.Data.Services.ChangeInterceptorAttribute("RelationshipRoleMapSet")]
		public void InterceptChangeOnRelationshipRoleMapSet(RelationshipRoleMap entity, System.Data.Services.UpdateOperations operations)
		{
			this.InterceptChange<RelationshipRoleMap>(entity, operations);
		}
		
		/// <summary>
		/// Query Intercept for RelationshipRoleMap Entity.
		/// </summary>
		[System.Data.Services.QueryInterceptorAttribute("RelationshipRoleMapSet")]
		public System.Linq.Expressions.Expression<System.Func<RelationshipRoleMap, bool>> InterceptQueryOnRelationshipRoleMapSet()
		{
			return this.InterceptQuery<RelationshipRoleMap>();
		}
		
		/// <summary>
		/// Change Intercept for Report Entity.
		/// </summary>
		[System.Data.Services.ChangeInterceptorAttribute("ReportSet")]
		public void InterceptChangeOnReportSet(Report entity, System.Data.Services.UpdateOperations operations)
		{
			this.InterceptChange<Report>(entity, operations);
		}
		
		/// <summary>
		/// Query Intercept for Report Entity.
		/// </summary>
		[System.Data.Services.QueryInterceptorAttribute("ReportSet")]
		public System.Linq.Expressions.Expression<System.Func<Report, bool>> InterceptQueryOnReportSet()
		{
			return this.InterceptQuery<Report>();
		}
		
		/// <summary>
		/// Change Intercept for ReportCategory Entity.
		/// </summary>
		[System.Data.Services.ChangeInterceptorAttribute("ReportCategorySet")]
		public void InterceptChangeOnReportCategorySet(ReportCategory entity, System.Data.Services.UpdateOperations operations)
		{
			this.InterceptChange<ReportCategory>(entity, operations);
		}
		
		/// <summary>
		/// Query Intercept for ReportCategory Entity.
		/// </summary>
		[System.Data.Services.QueryInterceptorAttribute("ReportCategorySet")]
		public System.Linq.Expressions.Expression<System.Func<ReportCategory, bool>> InterceptQueryOnReportCategorySet()
		{
			return this.InterceptQuery<ReportCategory>();
		}
		
		/// <summary>
		/// Change Intercept for ReportEntity Entity.
		/// </summary>
		[System.Data.Services.ChangeInterceptorAttribute("ReportEntitySet")]
		public void InterceptChangeOnReportEntitySet(ReportEntity entity, System.Data.Services.UpdateOperations operations)
		{
			this.InterceptChange<ReportEntity>(entity, operations);
		}
		
		/// <summary>
		/// Query Intercept for ReportEntity Entity.
		/// </summary>
		[System.Data.Services.QueryInterceptorAttribute("ReportEntitySet")]
		public System.Linq.Expressions.Expression<System.Func<ReportEntity, bool>> InterceptQueryOnReportEntitySet()
		{
			return this.InterceptQuery<ReportEntity>();
		}
		
		/// <summary>
		/// Change Intercept for ReportLink Entity.
		/// </summary>
		[System.Data.Services.ChangeInterceptorAttribute("ReportLinkSet")]
		public void InterceptChangeOnReportLinkSet(ReportLink entity, System.Data.Services.UpdateOperations operations)
		{
			this.InterceptChange<ReportLink>(entity, operations);
		}
		
		/// <summary>
		/// Query Intercept for ReportLink Entity.
		/// </summary>
		[System.Data.Services.QueryInterceptorAttribute("ReportLinkSet")]
		public System.Linq.Expressions.Expression<System.Func<ReportLink, bool>> InterceptQueryOnReportLinkSet()
		{
			return this.InterceptQuery<ReportLink>();
		}
		
		/// <summary>
		/// Change Intercept for ReportVisibility Entity.
		/// </summary>
		[System.Data.Services.ChangeInterceptorAttribute("ReportVisibilitySet")]
		public void InterceptChangeOnReportVisibilitySet(ReportVisibility entity, System.Data.Services.UpdateOperations operations)
		{
			this.InterceptChange<ReportVisibility>(entity, operations);
		}
		
		/// <summary>
		/// Query Intercept for ReportVisibility Entity.
		/// </summary>
		[System.Data.Services.QueryInterceptorAttribute("ReportVisibilitySet")]
		public System.Linq.Expressions.Expression<System.Func<ReportVisibility, bool>> InterceptQueryOnReportVisibilitySet()
		{
			return this.InterceptQuery<ReportVisibility>();
		}
		
		/// <summary>
		/// Change Intercept for Resource Entity.
		/// </summary>
		[System.Data.Services.ChangeInterceptorAttribute("ResourceSet")]
		public void InterceptChangeOnResourceSet(Resource entity, System.Data.Services.UpdateOperations operations)
		{
			this.InterceptChange<Resource>(entity, operations);
		}
		
		/// <summary>
		/// Query Intercept for Resource Entity.
		/// </summary>
		[System.Data.Services.QueryInterceptorAttribute("ResourceSet")]
		public System.Linq.Expressions.Expression<System.Func<Resource, bool>> InterceptQueryOnResourceSet()
		{
			return this.InterceptQuery<Resource>();
		}
		
		/// <summary>
		/// Change Intercept for ResourceGroup Entity.
		/// </summary>
		[System.Data.Services.ChangeInterceptorAttribute("ResourceGroupSet")]
		public void InterceptChangeOnResourceGroupSet(ResourceGroup entity, System.Data.Services.UpdateOperations operations)
		{
			this.InterceptChange<ResourceGroup>(entity, operations);
		}
		
		/// <summary>
		/// Query Intercept for ResourceGroup Entity.
		/// </summary>
		[System.Data.Services.QueryInterceptorAttribute("ResourceGroupSet")]
		public System.Linq.Expressions.Expression<System.Func<ResourceGroup, bool>> InterceptQueryOnResourceGroupSet()
		{
			return this.InterceptQuery<ResourceGroup>();
		}
		
		/// <summary>
		/// Change Intercept for ResourceSpec Entity.
		/// </summary>
		[System.Data.Services.ChangeInterceptorAttribute("ResourceSpecSet")]
		public void InterceptChangeOnResourceSpecSet(ResourceSpec entity, System.Data.Services.UpdateOperations operations)
		{
			this.InterceptChange<ResourceSpec>(entity, operations);
		}
		
		/// <summary>
		/// Query Intercept for ResourceSpec Entity.
		/// </summary>
		[System.Data.Services.QueryInterceptorAttribute("ResourceSpecSet")]
		public System.Linq.Expressions.Expression<System.Func<ResourceSpec, bool>> InterceptQueryOnResourceSpecSet()
		{
			return this.InterceptQuery<ResourceSpec>();
		}
		
		/// <summary>
		/// Change Intercept for RibbonCustomization Entity.
		/// </summary>
		[System.Data.Services.ChangeInterceptorAttribute("RibbonCustomizationSet")]
		public void InterceptChangeOnRibbonCustomizationSet(RibbonCustomization entity, System.Data.Services.UpdateOperations operations)
		{
			this.InterceptChange<RibbonCustomization>(entity, operations);
		}
		
		/// <summary>
		/// Query Intercept for RibbonCustomization Entity.
		/// </summary>
		[System.Data.Services.QueryInterceptorAttribute("RibbonCustomizationSet")]
		public System.Linq.Expressions.Expression<System.Func<RibbonCustomization, bool>> InterceptQueryOnRibbonCustomizationSet()
		{
			return this.InterceptQuery<RibbonCustomization>();
		}
		
		/// <summary>
		/// Change Intercept for Role Entity.
		/// </summary>
		[System.Data.Services.ChangeInterceptorAttribute("RoleSet")]
		public void InterceptChangeOnRoleSet(Role entity, System.Data.Services.UpdateOperations operations)
		{
			this.InterceptChange<Role>(entity, operations);
		}
		
		/// <summary>
		/// Query Intercept for Role Entity.
		/// </summary>
		[System.Data.Services.QueryInterceptorAttribute("RoleSet")]
		public System.Linq.Expressions.Expression<System.Func<Role, bool>> InterceptQueryOnRoleSet()
		{
			return this.InterceptQuery<Role>();
		}
		
		/// <summary>
		/// Change Intercept for RolePrivileges Entity.
		/// </summary>
		[System.Data.Services.ChangeInterceptorAttribute("RolePrivilegesSet")]
		public void InterceptChangeOnRolePrivilegesSet(RolePrivileges entity, System.Data.Services.UpdateOperations operations)
		{
			this.InterceptChange<RolePrivileges>(entity, operations);
		}
		
		/// <summary>
		/// Query Intercept for RolePrivileges Entity.
		/// </summary>
		[System.Data.Services.QueryInterceptorAttribute("RolePrivilegesSet")]
		public System.Linq.Expressions.Expression<System.Func<RolePrivileges, bool>> InterceptQueryOnRolePrivilegesSet()
		{
			return this.InterceptQuery<RolePrivileges>();
		}
		
		/// <summary>
		/// Change Intercept for RoleTemplatePrivileges Entity.
		/// </summary>
		[System.Data.Services.ChangeInterceptorAttribute("RoleTemplatePrivilegesSet")]
		public void InterceptChangeOnRoleTemplatePrivilegesSet(RoleTemplatePrivileges entity, System.Data.Services.UpdateOperations operations)
		{
			this.InterceptChange<RoleTemplatePrivileges>(entity, operations);
		}
		
		/// <summary>
		/// Query Intercept for RoleTemplatePrivileges Entity.
		/// </summary>
		[System.Data.Services.QueryInterceptorAttribute("RoleTemplatePrivilegesSet")]
		public System.Linq.Expressions.Expression<System.Func<RoleTemplatePrivileges, bool>> InterceptQueryOnRoleTemplatePrivilegesSet()
		{
			return this.InterceptQuery<RoleTemplatePrivileges>();
		}
		
		/// <summary>
		/// Change Intercept for RollupField Entity.
		/// </summary>
		[System.Data.Services.ChangeInterceptorAttribute("RollupFieldSet")]
		public void InterceptChangeOnRollupFieldSet(RollupField entity, System.Data.Services.UpdateOperations operations)
		{
			this.InterceptChange<RollupField>(entity, operations);
		}
		
		/// <summary>
		/// Query Intercept for RollupField Entity.
		/// </summary>
		[System.Data.Services.QueryInterceptorAttribute("RollupFieldSet")]
		public System.Linq.Expressions.Expression<System.Func<RollupField, bool>> InterceptQueryOnRollupFieldSet()
		{
			return this.InterceptQuery<RollupField>();
		}
		
		/// <summary>
		/// Change Intercept for SalesLiterature Entity.
		/// </summary>
		[System.Data.Services.ChangeInterceptorAttribute("SalesLiteratureSet")]
		public void InterceptChangeOnSalesLiteratureSet(SalesLiterature entity, System.Data.Services.UpdateOperations operations)
		{
			this.InterceptChange<SalesLiterature>(entity, operations);
		}
		
		/// <summary>
		/// Query Intercept for SalesLiterature Entity.
		/// </summary>
		[System.Data.Services.QueryInterceptorAttribute("SalesLiteratureSet")]
		public System.Linq.Expressions.Expression<System.Func<SalesLiterature, bool>> InterceptQueryOnSalesLiteratureSet()
		{
			return this.InterceptQuery<SalesLiterature>();
		}
		
		/// <summary>
		/// Change Intercept for SalesLiteratureItem Entity.
		/// </summary>
		[System.Data.Services.ChangeInterceptorAttribute("SalesLiteratureItemSet")]
		public void InterceptChangeOnSalesLiteratureItemSet(SalesLiteratureItem entity, System.Data.Services.UpdateOperations operations)
		{
			this.InterceptChange<SalesLiteratureItem>(entity, operations);
		}
		
		/// <summary>
		/// Query Intercept for SalesLiteratureItem Entity.
		/// </summary>
		[System.Data.Services.QueryInterceptorAttribute("SalesLiteratureItemSet")]
		public System.Linq.Expressions.Expression<System.Func<SalesLiteratureItem, bool>> InterceptQueryOnSalesLiteratureItemSet()
		{
			return this.InterceptQuery<SalesLiteratureItem>();
		}
		
		/// <summary>
		/// Change Intercept for SalesOrder Entity.
		/// </summary>
		[System.Data.Services.ChangeInterceptorAttribute("SalesOrderSet")]
		public void InterceptChangeOnSalesOrderSet(SalesOrder entity, System.Data.Services.UpdateOperations operations)
		{
			this.InterceptChange<SalesOrder>(entity, operations);
		}
		
		/// <summary>
		/// Query Intercept for SalesOrder Entity.
		/// </summary>
		[System.Data.Services.QueryInterceptorAttribute("SalesOrderSet")]
		public System.Linq.Expressions.Expression<System.Func<SalesOrder, bool>> InterceptQueryOnSalesOrderSet()
		{
			return this.InterceptQuery<SalesOrder>();
		}
		
		/// <summary>
		/// Change Intercept for SalesOrderDetail Entity.
		/// </summary>
		[System.Data.Services.ChangeInterceptorAttribute("SalesOrderDetailSet")]
		public void InterceptChangeOnSalesOrderDetailSet(SalesOrderDetail entity, System.Data.Services.UpdateOperations operations)
		{
			this.InterceptChange<SalesOrderDetail>(entity, operations);
		}
		
		/// <summary>
		/// Query Intercept for SalesOrderDetail Entity.
		/// </summary>
		[System.Data.Services.QueryInterceptorAttribute("SalesOrderDetailSet")]
		public System.Linq.Expressions.Expression<System.Func<SalesOrderDetail, bool>> InterceptQueryOnSalesOrderDetailSet()
		{
			return this.InterceptQuery<SalesOrderDetail>();
		}
		
		/// <summary>
		/// Change Intercept for SavedQuery Entity.
		/// </summary>
		[System.Data.Services.ChangeInterceptorAttribute("SavedQuerySet")]
		public void InterceptChangeOnSavedQuerySet(SavedQuery entity, System.Data.Services.UpdateOperations operations)
		{
			this.InterceptChange<SavedQuery>(entity, operations);
		}
		
		/// <summary>
		/// Query Intercept for SavedQuery Entity.
		/// </summary>
		[System.Data.Services.QueryInterceptorAttribute("SavedQuerySet")]
		public System.Linq.Expressions.Expression<System.Func<SavedQuery, bool>> InterceptQueryOnSavedQuerySet()
		{
			return this.InterceptQuery<SavedQuery>();
		}
		
		/// <summary>
		/// Change Intercept for SavedQueryVisualization Entity.
		/// </summary>
		[System.Data.Services.ChangeInterceptorAttribute("SavedQueryVisualizationSet")]
		public void InterceptChangeOnSavedQueryVisualizationSet(SavedQueryVisualization entity, System.Data.Services.UpdateOperations operations)
		{
			this.InterceptChange<SavedQueryVisualization>(entity, operations);
		}
		
		/// <summary>
		/// Query Intercept for SavedQueryVisualization Entity.
		/// </summary>
		[System.Data.Services.QueryInterceptorAttribute("SavedQueryVisualizationSet")]
		public System.Linq.Expressions.Expression<System.Func<SavedQueryVisualization, bool>> InterceptQueryOnSavedQueryVisualizationSet()
		{
			return this.InterceptQuery<SavedQueryVisualization>();
		}
		
		/// <summary>
		/// Change Intercept for SdkMessage Entity.
		/// </summary>
		[System.Data.Services.ChangeInterceptorAttribute("SdkMessageSet")]
		public void InterceptChangeOnSdkMessageSet(SdkMessage entity, System.Data.Services.UpdateOperations operations)
		{
			this.InterceptChange<SdkMessage>(entity, operations);
		}
		
		/// <summary>
		/// Query Intercept for SdkMessage Entity.
		/// </summary>
		[System.Data.Services.QueryInterceptorAttribute("SdkMessageSet")]
		public System.Linq.Expressions.Expression<System.Func<SdkMessage, bool>> InterceptQueryOnSdkMessageSet()
		{
			return this.InterceptQuery<SdkMessage>();
		}
		
		/// <summary>
		/// Change Intercept for SdkMessageFilter Entity.
		/// </summary>
		[System.Data.Services.ChangeInterceptorAttribute("SdkMessageFilterSet")]
		public void InterceptChangeOnSdkMessageFilterSet(SdkMessageFilter entity, System.Data.Services.UpdateOperations operations)
		{
			this.InterceptChange<SdkMessageFilter>(entity, operations);
		}
		
		/// <summary>
		/// Query Intercept for SdkMessageFilter Entity.
		/// </summary>
		[System.Data.Services.QueryInterceptorAttribute("SdkMessageFilterSet")]
		public System.Linq.Expressions.Expression<System.Func<SdkMessageFilter, bool>> InterceptQueryOnSdkMessageFilterSet()
		{
			return this.InterceptQuery<SdkMessageFilter>();
		}
		
		/// <summary>
		/// Change Intercept for SdkMessagePair Entity.
		/// </summary>
		[System.Data.Services.ChangeInterceptorAttribute("SdkMessagePairSet")]
		public void InterceptChangeOnSdkMessagePairSet(SdkMessagePair entity, System.Data.Services.UpdateOperations operations)
		{
			this.InterceptChange<SdkMessagePair>(entity, operations);
		}
		
		/// <summary>
		/// Query Intercept for SdkMessagePair Entity.
		/// </summary>
		[System.Data.Services.QueryInterceptorAttribute("SdkMessagePairSet")]
		public System.Linq.Expressions.Expression<System.Func<SdkMessagePair, bool>> InterceptQueryOnSdkMessagePairSet()
		{
			return this.InterceptQuery<SdkMessagePair>();
		}
		
		/// <summary>
		/// Change Intercept for SdkMessageProcessingStep Entity.
		/// </summary>
		[System.Data.Services.ChangeInterceptorAttribute("SdkMessageProcessingStepSet")]
		public void InterceptChangeOnSdkMessageProcessingStepSet(SdkMessageProcessingStep entity, System.Data.Services.UpdateOperations operations)
		{
			this.InterceptChange<SdkMessageProcessingStep>(entity, operations);
		}
		
		/// <summary>
		/// Query Intercept for SdkMessageProcessingStep Entity.
		/// </summary>
		[System.Data.Services.QueryInterceptorAttribute("SdkMessageProcessingStepSet")]
		public System.Linq.Expressions.Expression<System.Func<SdkMessageProcessingStep, bool>> InterceptQueryOnSdkMessageProcessingStepSet()
		{
			return this.InterceptQuery<SdkMessageProcessingStep>();
		}
		
		/// <summary>
		/// Change Intercept for SdkMessageProcessingStepImage Entity.
		/// </summary>
		[System.Data.Services.ChangeInterceptorAttribute("SdkMessageProcessingStepImageSet")]
		public void InterceptChangeOnSdkMessageProcessingStepImageSet(SdkMessageProcessingStepImage entity, System.Data.Services.UpdateOperations operations)
		{
			this.InterceptChange<SdkMessageProcessingStepImage>(entity, operations);
		}
		
		/// <summary>
		/// Query Intercept for SdkMessageProcessingStepImage Entity.
		/// </summary>
		[System.Data.Services.QueryInterceptorAttribute("SdkMessageProcessingStepImageSet")]
		public System.Linq.Expressions.Expression<System.Func<SdkMessageProcessingStepImage, bool>> InterceptQueryOnSdkMessageProcessingStepImageSet()
		{
			return this.InterceptQuery<SdkMessageProcessingStepImage>();
		}
		
		/// <summary>
		/// Change Intercept for SdkMessageProcessingStepSecureConfig Entity.
		/// </summary>
		[System.Data.Services.ChangeInterceptorAttribute("SdkMessageProcessingStepSecureConfigSet")]
		public void InterceptChangeOnSdkMessageProcessingStepSecureConfigSet(SdkMessageProcessingStepSecureConfig entity, System.Data.Services.UpdateOperations operations)
		{
			this.InterceptChange<SdkMessageProcessingStepSecureConfig>(entity, operations);
		}
		
		/// <summary>
		/// Query Intercept for SdkMessageProcessingStepSecureConfig Entity.
		/// </summary>
		[System.Data.Services.QueryInterceptorAttribute("SdkMessageProcessingStepSecureConfigSet")]
		public System.Linq.Expressions.Expression<System.Func<SdkMessageProcessingStepSecureConfig, bool>> InterceptQueryOnSdkMessageProcessingStepSecureConfigSet()
		{
			return this.InterceptQuery<SdkMessageProcessingStepSecureConfig>();
		}
		
		/// <summary>
		/// Change Intercept for SdkMessageRequest Entity.
		/// </summary>
		[System.Data.Services.ChangeInterceptorAttribute("SdkMessageRequestSet")]
		public void InterceptChangeOnSdkMessageRequestSet(SdkMessageRequest entity, System.Data.Services.UpdateOperations operations)
		{
			this.InterceptChange<SdkMessageRequest>(entity, operations);
		}
		
		/// <summary>
		/// Query Intercept for SdkMessageRequest Entity.
		/// </summary>
		[System.Data.Services.QueryInterceptorAttribute("SdkMessageRequestSet")]
		public System.Linq.Expressions.Expression<System.Func<SdkMessageRequest, bool>> InterceptQueryOnSdkMessageRequestSet()
		{
			return this.InterceptQuery<SdkMessageRequest>();
		}
		
		/// <summary>
		/// Change Intercept for SdkMessageRequestField Entity.
		/// </summary>
		[System.Data.Services.ChangeInterceptorAttribute("SdkMessageRequestFieldSet")]
		public void InterceptChangeOnSdkMessageRequestFieldSet(SdkMessageRequestField entity, System.Data.Services.UpdateOperations operations)
		{
			this.InterceptChange<SdkMessageRequestField>(entity, operations);
		}
		
		/// <summary>
		/// Query Intercept for SdkMessageRequestField Entity.
		/// </summary>
		[System.Data.Services.QueryInterceptorAttribute("SdkMessageRequestFieldSet")]
		public System.Linq.Expressions.Expression<System.Func<SdkMessageRequestField, bool>> InterceptQueryOnSdkMessageRequestFieldSet()
		{
			return this.InterceptQuery<SdkMessageRequestField>();
		}
		
		/// <summary>
		/// Change Intercept for SdkMessageResponse Entity.
		/// </summary>
		[System.Data.Services.ChangeInterceptorAttribute("SdkMessageResponseSet")]
		public void InterceptChangeOnSdkMessageResponseSet(SdkMessageResponse entity, System.Data.Services.UpdateOperations operations)
		{
			this.InterceptChange<SdkMessageResponse>(entity, operations);
		}
		
		/// <summary>
		/// Query Intercept for SdkMessageResponse Entity.
		/// </summary>
		[System.Data.Services.QueryInterceptorAttribute("SdkMessageResponseSet")]
		public System.Linq.Expressions.Expression<System.Func<SdkMessageResponse, bool>> InterceptQueryOnSdkMessageResponseSet()
		{
			return this.InterceptQuery<SdkMessageResponse>();
		}
		
		/// <summary>
		/// Change Intercept for SdkMessageResponseField Entity.
		/// </summary>
		[System.Data.Services.ChangeInterceptorAttribute("SdkMessageResponseFieldSet")]
		public void InterceptChangeOnSdkMessageResponseFieldSet(SdkMessageResponseField entity, System.Data.Services.UpdateOperations operations)
		{
			this.InterceptChange<SdkMessageResponseField>(entity, operations);
		}
		
		/// <summary>
		/// Query Intercept for SdkMessageResponseField Entity.
		/// </summary>
		[System.Data.Services.QueryInterceptorAttribute("SdkMessageResponseFieldSet")]
		public System.Linq.Expressions.Expression<System.Func<SdkMessageResponseField, bool>> InterceptQueryOnSdkMessageResponseFieldSet()
		{
			return this.InterceptQuery<SdkMessageResponseField>();
		}
		
		/// <summary>
		/// Change Intercept for SemiAnnualFiscalCalendar Entity.
		/// </summary>
		[System.Data.Services.ChangeInterceptorAttribute("SemiAnnualFiscalCalendarSet")]
		public void InterceptChangeOnSemiAnnualFiscalCalendarSet(SemiAnnualFiscalCalendar entity, System.Data.Services.UpdateOperations operations)
		{
			this.InterceptChange<SemiAnnualFiscalCalendar>(entity, operations);
		}
		
		/// <summary>
		/// Query Intercept for SemiAnnualFiscalCalendar Entity.
		/// </summary>
		[System.Data.Services.QueryInterceptorAttribute("SemiAnnualFiscalCalendarSet")]
		public System.Linq.Expressions.Expression<System.Func<SemiAnnualFiscalCalendar, bool>> InterceptQueryOnSemiAnnualFiscalCalendarSet()
		{
			return this.InterceptQuery<SemiAnnualFiscalCalendar>();
		}
		
		/// <summary>
		/// Change Intercept for Service Entity.
		/// </summary>
		[System.Data.Services.ChangeInterceptorAttribute("ServiceSet")]
		public void InterceptChangeOnServiceSet(Service entity, System.Data.Services.UpdateOperations operations)
		{
			this.InterceptChange<Service>(entity, operations);
		}
		
		/// <summary>
		/// Query Intercept for Service Entity.
		/// </summary>
		[System.Data.Services.QueryInterceptorAttribute("ServiceSet")]
		public System.Linq.Expressions.Expression<System.Func<Service, bool>> InterceptQueryOnServiceSet()
		{
			return this.InterceptQuery<Service>();
		}
		
		/// <summary>
		/// Change Intercept for ServiceAppointment Entity.
		/// </summary>
		[System.Data.Services.ChangeInterceptorAttribute("ServiceAppointmentSet")]
		public void InterceptChangeOnServiceAppointmentSet(ServiceAppointment entity, System.Data.Services.UpdateOperations operations)
		{
			this.InterceptChange<ServiceAppointment>(entity, operations);
		}
		
		/// <summary>
		/// Query Intercept for ServiceAppointment Entity.
		/// </summary>
		[System.Data.Services.QueryInterceptorAttribute("ServiceAppointmentSet")]
		public System.Linq.Expressions.Expression<System.Func<ServiceAppointment, bool>> InterceptQueryOnServiceAppointmentSet()
		{
			return this.InterceptQuery<ServiceAppointment>();
		}
		
		/// <summary>
		/// Change Intercept for ServiceContractContacts Entity.
		/// </summary>
		[System.Data.Services.ChangeInterceptorAttribute("ServiceContractContactsSet")]
		public void InterceptChangeOnServiceContractContactsSet(ServiceContractContacts entity, System.Data.Services.UpdateOperations operations)
		{
			this.InterceptChange<ServiceContractContacts>(entity, operations);
		}
		
		/// <summary>
		/// Query Intercept for ServiceContractContacts Entity.
		/// </summary>
		[System.Data.Services.QueryInterceptorAttribute("ServiceContractContactsSet")]
		public System.Linq.Expressions.Expression<System.Func<ServiceContractContacts, bool>> InterceptQueryOnServiceContractContactsSet()
		{
			return this.InterceptQuery<ServiceContractContacts>();
		}
		
		/// <summary>
		/// Change Intercept for ServiceEndpoint Entity.
		/// </summary>
		[System.Data.Services.ChangeInterceptorAttribute("ServiceEndpointSet")]
		public void InterceptChangeOnServiceEndpointSet(ServiceEndpoint entity, System.Data.Services.UpdateOperations operations)
		{
			this.InterceptChange<ServiceEndpoint>(entity, operations);
		}
		
		/// <summary>
		/// Query Intercept for ServiceEndpoint Entity.
		/// </summary>
		[System.Data.Services.QueryInterceptorAttribute("ServiceEndpointSet")]
		public System.Linq.Expressions.Expression<System.Func<ServiceEndpoint, bool>> InterceptQueryOnServiceEndpointSet()
		{
			return this.InterceptQuery<ServiceEndpoint>();
		}
		
		/// <summary>
		/// Change Intercept for SharePointDocumentLocation Entity.
		/// </summary>
		[System.Data.Services.ChangeInterceptorAttribute("SharePointDocumentLocationSet")]
		public void InterceptChangeOnSharePointDocumentLocationSet(SharePointDocumentLocation entity, System.Data.Services.UpdateOperations operations)
		{
			this.InterceptChange<SharePointDocumentLocation>(entity, operations);
		}
		
		/// <summary>
		/// Query Intercept for SharePointDocumentLocation Entity.
		/// </summary>
		[System.Data.Services.QueryInterceptorAttribute("SharePointDocumentLocationSet")]
		public System.Linq.Expressions.Expression<System.Func<SharePointDocumentLocation, bool>> InterceptQueryOnSharePointDocumentLocationSet()
		{
			return this.InterceptQuery<SharePointDocumentLocation>();
		}
		
		/// <summary>
		/// Change Intercept for SharePointSite Entity.
		/// </summary>
		[System.Data.Services.ChangeInterceptorAttribute("SharePointSiteSet")]
		public void InterceptChangeOnSharePointSiteSet(SharePointSite entity, System.Data.Services.UpdateOperations operations)
		{
			this.InterceptChange<SharePointSite>(entity, operations);
		}
		
		/// <summary>
		/// Query Intercept for SharePointSite Entity.
		/// </summary>
		[System.Data.Services.QueryInterceptorAttribute("SharePointSiteSet")]
		public System.Linq.Expressions.Expression<System.Func<SharePointSite, bool>> InterceptQueryOnSharePointSiteSet()
		{
			return this.InterceptQuery<SharePointSite>();
		}
		
		/// <summary>
		/// Change Intercept for Site Entity.
		/// </summary>
		[System.Data.Services.ChangeInterceptorAttribute("SiteSet")]
		public void InterceptChangeOnSiteSet(Site entity, System.Data.Services.UpdateOperations operations)
		{
			this.InterceptChange<Site>(entity, operations);
		}
		
		/// <summary>
		/// Query Intercept for Site Entity.
		/// </summary>
		[System.Data.Services.QueryInterceptorAttribute("SiteSet")]
		public System.Linq.Expressions.Expression<System.Func<Site, bool>> InterceptQueryOnSiteSet()
		{
			return this.InterceptQuery<Site>();
		}
		
		/// <summary>
		/// Change Intercept for SiteMap Entity.
		/// </summary>
		[System.Data.Services.ChangeInterceptorAttribute("SiteMapSet")]
		public void InterceptChangeOnSiteMapSet(SiteMap entity, System.Data.Services.UpdateOperations operations)
		{
			this.InterceptChange<SiteMap>(entity, operations);
		}
		
		/// <summary>
		/// Query Intercept for SiteMap Entity.
		/// </summary>
		[System.Data.Services.QueryInterceptorAttribute("SiteMapSet")]
		public System.Linq.Expressions.Expression<System.Func<SiteMap, bool>> InterceptQueryOnSiteMapSet()
		{
			return this.InterceptQuery<SiteMap>();
		}
		
		/// <summary>
		/// Change Intercept for Solution Entity.
		/// </summary>
		[System.Data.Services.ChangeInterceptorAttribute("SolutionSet")]
		public void InterceptChangeOnSolutionSet(Solution entity, System.Data.Services.UpdateOperations operations)
		{
			this.InterceptChange<Solution>(entity, operations);
		}
		
		/// <summary>
		/// Query Intercept for Solution Entity.
		/// </summary>
		[System.Data.Services.QueryInterceptorAttribute("SolutionSet")]
		public System.Linq.Expressions.Expression<System.Func<Solution, bool>> InterceptQueryOnSolutionSet()
		{
			return this.InterceptQuery<Solution>();
		}
		
		/// <summary>
		/// Change Intercept for SolutionComponent Entity.
		/// </summary>
		[System.Data.Services.ChangeInterceptorAttribute("SolutionComponentSet")]
		public void InterceptChangeOnSolutionComponentSet(SolutionComponent entity, System.Data.Services.UpdateOperations operations)
		{
			this.InterceptChange<SolutionComponent>(entity, operations);
		}
		
		/// <summary>
		/// Query Intercept for SolutionComponent Entity.
		/// </summary>
		[System.Data.Services.QueryInterceptorAttribute("SolutionComponentSet")]
		public System.Linq.Expressions.Expression<System.Func<SolutionComponent, bool>> InterceptQueryOnSolutionComponentSet()
		{
			return this.InterceptQuery<SolutionComponent>();
		}
		
		/// <summary>
		/// Change Intercept for Subject Entity.
		/// </summary>
		[System.Data.Services.ChangeInterceptorAttribute("SubjectSet")]
		public void InterceptChangeOnSubjectSet(Subject entity, System.Data.Services.UpdateOperations operations)
		{
			this.InterceptChange<Subject>(entity, operations);
		}
		
		/// <summary>
		/// Query Intercept for Subject Entity.
		/// </summary>
		[System.Data.Services.QueryInterceptorAttribute("SubjectSet")]
		public System.Linq.Expressions.Expression<System.Func<Subject, bool>> InterceptQueryOnSubjectSet()
		{
			return this.InterceptQuery<Subject>();
		}
		
		/// <summary>
		/// Change Intercept for SubscriptionManuallyTrackedObject Entity.
		/// </summary>
		[System.Data.Services.ChangeInterceptorAttribute("SubscriptionManuallyTrackedObjectSet")]
		public void InterceptChangeOnSubscriptionManuallyTrackedObjectSet(SubscriptionManuallyTrackedObject entity, System.Data.Services.UpdateOperations operations)
		{
			this.InterceptChange<SubscriptionManuallyTrackedObject>(entity, operations);
		}
		
		/// <summary>
		/// Query Intercept for SubscriptionManuallyTrackedObject Entity.
		/// </summary>
		[System.Data.Services.QueryInterceptorAttribute("SubscriptionManuallyTrackedObjectSet")]
		public System.Linq.Expressions.Expression<System.Func<SubscriptionManuallyTrackedObject, bool>> InterceptQueryOnSubscriptionManuallyTrackedObjectSet()
		{
			return this.InterceptQuery<SubscriptionManuallyTrackedObject>();
		}
		
		/// <summary>
		/// Change Intercept for SystemForm Entity.
		/// </summary>
		[System.Data.Services.ChangeInterceptorAttribute("SystemFormSet")]
		public void InterceptChangeOnSystemFormSet(SystemForm entity, System.Data.Services.UpdateOperations operations)
		{
			this.InterceptChange<SystemForm>(entity, operations);
		}
		
		/// <summary>
		/// Query Intercept for SystemForm Entity.
		/// </summary>
		[System.Data.Services.QueryInterceptorAttribute("SystemFormSet")]
		public System.Linq.Expressions.Expression<System.Func<SystemForm, bool>> InterceptQueryOnSystemFormSet()
		{
			return this.InterceptQuery<SystemForm>();
		}
		
		/// <summary>
		/// Change Intercept for SystemUser Entity.
		/// </summary>
		[System.Data.Services.ChangeInterceptorAttribute("SystemUserSet")]
		public void InterceptChangeOnSystemUserSet(SystemUser entity, System.Data.Services.UpdateOperations operations)
		{
			this.InterceptChange<SystemUser>(entity, operations);
		}
		
		/// <summary>
		/// Query Intercept for SystemUser Entity.
		/// </summary>
		[System.Data.Services.QueryInterceptorAttribute("SystemUserSet")]
		public System.Linq.Expressions.Expression<System.Func<SystemUser, bool>> InterceptQueryOnSystemUserSet()
		{
			return this.InterceptQuery<SystemUser>();
		}
		
		/// <summary>
		/// Change Intercept for SystemUserLicenses Entity.
		/// </summary>
		[System.Data.Services.ChangeInterceptorAttribute("SystemUserLicensesSet")]
		public void InterceptChangeOnSystemUserLicensesSet(SystemUserLicenses entity, System.Data.Services.UpdateOperations operations)
		{
			this.InterceptChange<SystemUserLicenses>(entity, operations);
		}
		
		/// <summary>
		/// Query Intercept for SystemUserLicenses Entity.
		/// </summary>
		[System.Data.Services.QueryInterceptorAttribute("SystemUserLicensesSet")]
		public System.Linq.Expressions.Expression<System.Func<SystemUserLicenses, bool>> InterceptQueryOnSystemUserLicensesSet()
		{
			return this.InterceptQuery<SystemUserLicenses>();
		}
		
		/// <summary>
		/// Change Intercept for SystemUserProfiles Entity.
		/// </summary>
		[System.Data.Services.ChangeInterceptorAttribute("SystemUserProfilesSet")]
		public void InterceptChangeOnSystemUserProfilesSet(SystemUserProfiles entity, System.Data.Services.UpdateOperations operations)
		{
			this.InterceptChange<SystemUserProfiles>(entity, operations);
		}
		
		/// <summary>
		/// Query Intercept for SystemUserProfiles Entity.
		/// </summary>
		[System.Data.Services.QueryInterceptorAttribute("SystemUserProfilesSet")]
		public System.Linq.Expressions.Expression<System.Func<SystemUserProfiles, bool>> InterceptQueryOnSystemUserProfilesSet()
		{
			return this.InterceptQuery<SystemUserProfiles>();
		}
		
		/// <summary>
		/// Change Intercept for SystemUserRoles Entity.
		/// </summary>
		[System.Data.Services.ChangeInterceptorAttribute("SystemUserRolesSet")]
		public void InterceptChangeOnSystemUserRolesSet(SystemUserRoles entity, System.Data.Services.UpdateOperations operations)
		{
			this.InterceptChange<SystemUserRoles>(entity, operations);
		}
		
		/// <summary>
		/// Query Intercept for SystemUserRoles Entity.
		/// </summary>
		[System.Data.Services.QueryInterceptorAttribute("SystemUserRolesSet")]
		public System.Linq.Expressions.Expression<System.Func<SystemUserRoles, bool>> InterceptQueryOnSystemUserRolesSet()
		{
			return this.InterceptQuery<SystemUserRoles>();
		}
		
		/// <summary>
		/// Change Intercept for Task Entity.
		/// </summary>
		[System.Data.Services.ChangeInterceptorAttribute("TaskSet")]
		public void InterceptChangeOnTaskSet(Task entity, System.Data.Services.UpdateOperations operations)
		{
			this.InterceptChange<Task>(entity, operations);
		}
		
		/// <summary>
		/// Query Intercept for Task Entity.
		/// </summary>
		[System.Data.Services.QueryInterceptorAttribute("TaskSet")]
		public System.Linq.Expressions.Expression<System.Func<Task, bool>> InterceptQueryOnTaskSet()
		{
			return this.InterceptQuery<Task>();
		}
		
		/// <summary>
		/// Change Intercept for Team Entity.
		/// </summary>
		[System.Data.Services.ChangeInterceptorAttribute("TeamSet")]
		public void InterceptChangeOnTeamSet(Team entity, System.Data.Services.UpdateOperations operations)
		{
			this.InterceptChange<Team>(entity, operations);
		}
		
		/// <summary>
		/// Query Intercept for Team Entity.
		/// </summary>
		[System.Data.Services.QueryInterceptorAttribute("TeamSet")]
		public System.Linq.Expressions.Expression<System.Func<Team, bool>> InterceptQueryOnTeamSet()
		{
			return this.InterceptQuery<Team>();
		}
		
		/// <summary>
		/// Change Intercept for TeamMembership Entity.
		/// </summary>
		[System.Data.Services.ChangeInterceptorAttribute("TeamMembershipSet")]
		public void InterceptChangeOnTeamMembershipSet(TeamMembership entity, System.Data.Services.UpdateOperations operations)
		{
			this.InterceptChange<TeamMembership>(entity, operations);
		}
		
		/// <summary>
		/// Query Intercept for TeamMembership Entity.
		/// </summary>
		[System.Data.Services.QueryInterceptorAttribute("TeamMembershipSet")]
		public System.Linq.Expressions.Expression<System.Func<TeamMembership, bool>> InterceptQueryOnTeamMembershipSet()
		{
			return this.InterceptQuery<TeamMembership>();
		}
		
		/// <summary>
		/// Change Intercept for TeamProfiles Entity.
		/// </summary>
		[System.Data.Services.ChangeInterceptorAttribute("TeamProfilesSet")]
		public void InterceptChangeOnTeamProfilesSet(TeamProfiles entity, System.Data.Services.UpdateOperations operations)
		{
			this.InterceptChange<TeamProfiles>(entity, operations);
		}
		
		/// <summary>
		/// Query Intercept for TeamProfiles Entity.
		/// </summary>
		[System.Data.Services.QueryInterceptorAttribute("TeamProfilesSet")]
		public System.Linq.Expressions.Expression<System.Func<TeamProfiles, bool>> InterceptQueryOnTeamProfilesSet()
		{
			return this.InterceptQuery<TeamProfiles>();
		}
		
		/// <summary>
		/// Change Intercept for TeamRoles Entity.
		/// </summary>
		[System.Data.Services.ChangeInterceptorAttribute("TeamRolesSet")]
		public void InterceptChangeOnTeamRolesSet(TeamRoles entity, System.Data.Services.UpdateOperations operations)
		{
			this.InterceptChange<TeamRoles>(entity, operations);
		}
		
		/// <summary>
		/// Query Intercept for TeamRoles Entity.
		/// </summary>
		[System.Data.Services.QueryInterceptorAttribute("TeamRolesSet")]
		public System.Linq.Expressions.Expression<System.Func<TeamRoles, bool>> InterceptQueryOnTeamRolesSet()
		{
			return this.InterceptQuery<TeamRoles>();
		}
		
		/// <summary>
		/// Change Intercept for Template Entity.
		/// </summary>
		[System.Data.Services.ChangeInterceptorAttribute("TemplateSet")]
		public void InterceptChangeOnTemplateSet(Template entity, System.Data.Services.UpdateOperations operations)
		{
			this.InterceptChange<Template>(entity, operations);
		}
		
		/// <summary>
		/// Query Intercept for Template Entity.
		/// </summary>
		[System.Data.Services.QueryInterceptorAttribute("TemplateSet")]
		public System.Linq.Expressions.Expression<System.Func<Template, bool>> InterceptQueryOnTemplateSet()
		{
			return this.InterceptQuery<Template>();
		}
		
		/// <summary>
		/// Change Intercept for Territory Entity.
		/// </summary>
		[System.Data.Services.ChangeInterceptorAttribute("TerritorySet")]
		public void InterceptChangeOnTerritorySet(Territory entity, System.Data.Services.UpdateOperations operations)
		{
			this.InterceptChange<Territory>(entity, operations);
		}
		
		/// <summary>
		/// Query Intercept for Territory Entity.
		/// </summary>
		[System.Data.Services.QueryInterceptorAttribute("TerritorySet")]
		public System.Linq.Expressions.Expression<System.Func<Territory, bool>> InterceptQueryOnTerritorySet()
		{
			return this.InterceptQuery<Territory>();
		}
		
		/// <summary>
		/// Change Intercept for TimeZoneDefinition Entity.
		/// </summary>
		[System.Data.Services.ChangeInterceptorAttribute("TimeZoneDefinitionSet")]
		public void InterceptChangeOnTimeZoneDefinitionSet(TimeZoneDefinition entity, System.Data.Services.UpdateOperations operations)
		{
			this.InterceptChange<TimeZoneDefinition>(entity, operations);
		}
		
		/// <summary>
		/// Query Intercept for TimeZoneDefinition Entity.
		/// </summary>
		[System.Data.Services.QueryInterceptorAttribute("TimeZoneDefinitionSet")]
		public System.Linq.Expressions.Expression<System.Func<TimeZoneDefinition, bool>> InterceptQueryOnTimeZoneDefinitionSet()
		{
			return this.InterceptQuery<TimeZoneDefinition>();
		}
		
		/// <summary>
		/// Change Intercept for TimeZoneLocalizedName Entity.
		/// </summary>
		[System.Data.Services.ChangeInterceptorAttribute("TimeZoneLocalizedNameSet")]
		public void InterceptChangeOnTimeZoneLocalizedNameSet(TimeZoneLocalizedName entity, System.Data.Services.UpdateOperations operations)
		{
			this.InterceptChange<TimeZoneLocalizedName>(entity, operations);
		}
		
		/// <summary>
		/// Query Intercept for TimeZoneLocalizedName Entity.
		/// </summary>
		[System.Data.Services.QueryInterceptorAttribute("TimeZoneLocalizedNameSet")]
		public System.Linq.Expressions.Expression<System.Func<TimeZoneLocalizedName, bool>> InterceptQueryOnTimeZoneLocalizedNameSet()
		{
			return this.InterceptQuery<TimeZoneLocalizedName>();
		}
		
		/// <summary>
		/// Change Intercept for TimeZoneRule Entity.
		/// </summary>
		[System.Data.Services.ChangeInterceptorAttribute("TimeZoneRuleSet")]
		public void InterceptChangeOnTimeZoneRuleSet(TimeZoneRule entity, System.Data.Services.UpdateOperations operations)
		{
			this.InterceptChange<TimeZoneRule>(entity, operations);
		}
		
		/// <summary>
		/// Query Intercept for TimeZoneRule Entity.
		/// </summary>
		[System.Data.Services.QueryInterceptorAttribute("TimeZoneRuleSet")]
		public System.Linq.Expressions.Expression<System.Func<TimeZoneRule, bool>> InterceptQueryOnTimeZoneRuleSet()
		{
			return this.InterceptQuery<TimeZoneRule>();
		}
		
		/// <summary>
		/// Change Intercept for TransactionCurrency Entity.
		/// </summary>
		[System.Data.Services.ChangeInterceptorAttribute("TransactionCurrencySet")]
		public void InterceptChangeOnTransactionCurrencySet(TransactionCurrency entity, System.Data.Services.UpdateOperations operations)
		{
			this.InterceptChange<TransactionCurrency>(entity, operations);
		}
		
		/// <summary>
		/// Query Intercept for TransactionCurrency Entity.
		/// </summary>
		[System.Data.Services.QueryInterceptorAttribute("TransactionCurrencySet")]
		public System.Linq.Expressions.Expression<System.Func<TransactionCurrency, bool>> InterceptQueryOnTransactionCurrencySet()
		{
			return this.InterceptQuery<TransactionCurrency>();
		}
		
		/// <summary>
		/// Change Intercept for TransformationMapping Entity.
		/// </summary>
		[System.Data.Services.ChangeInterceptorAttribute("TransformationMappingSet")]
		public void InterceptChangeOnTransformationMappingSet(TransformationMapping entity, System.Data.Services.UpdateOperations operations)
		{
			this.InterceptChange<TransformationMapping>(entity, operations);
		}
		
		/// <summary>
		/// Query Intercept for TransformationMapping Entity.
		/// </summary>
		[System.Data.Services.QueryInterceptorAttribute("TransformationMappingSet")]
		public System.Linq.Expressions.Expression<System.Func<TransformationMapping, bool>> InterceptQueryOnTransformationMappingSet()
		{
			return this.InterceptQuery<TransformationMapping>();
		}
		
		/// <summary>
		/// Change Intercept for TransformationParameterMapping Entity.
		/// </summary>
		[System.Data.Services.ChangeInterceptorAttribute("TransformationParameterMappingSet")]
		public void InterceptChangeOnTransformationParameterMappingSet(TransformationParameterMapping entity, System.Data.Services.UpdateOperations operations)
		{
			this.InterceptChange<TransformationParameterMapping>(entity, operations);
		}
		
		/// <summary>
		/// Query Intercept for TransformationParameterMapping Entity.
		/// </summary>
		[System.Data.Services.QueryInterceptorAttribute("TransformationParameterMappingSet")]
		public System.Linq.Expressions.Expression<System.Func<TransformationParameterMapping, bool>> InterceptQueryOnTransformationParameterMappingSet()
		{
			return this.InterceptQuery<TransformationParameterMapping>();
		}
		
		/// <summary>
		/// Change Intercept for UoM Entity.
		/// </summary>
		[System.Data.Services.ChangeInterceptorAttribute("UoMSet")]
		public void InterceptChangeOnUoMSet(UoM entity, System.Data.Services.UpdateOperations operations)
		{
			this.InterceptChange<UoM>(entity, operations);
		}
		
		/// <summary>
		/// Query Intercept for UoM Entity.
		/// </summary>
		[System.Data.Services.QueryInterceptorAttribute("UoMSet")]
		public System.Linq.Expressions.Expression<System.Func<UoM, bool>> InterceptQueryOnUoMSet()
		{
			return this.InterceptQuery<UoM>();
		}
		
		/// <summary>
		/// Change Intercept for UoMSchedule Entity.
		/// </summary>
		[System.Data.Services.ChangeInterceptorAttribute("UoMScheduleSet")]
		public void InterceptChangeOnUoMScheduleSet(UoMSchedule entity, System.Data.Services.UpdateOperations operations)
		{
			this.InterceptChange<UoMSchedule>(entity, operations);
		}
		
		/// <summary>
		/// Query Intercept for UoMSchedule Entity.
		/// </summary>
		[System.Data.Services.QueryInterceptorAttribute("UoMScheduleSet")]
		public System.Linq.Expressions.Expression<System.Func<UoMSchedule, bool>> InterceptQueryOnUoMScheduleSet()
		{
			return this.InterceptQuery<UoMSchedule>();
		}
		
		/// <summary>
		/// Change Intercept for UserEntityInstanceData Entity.
		/// </summary>
		[System.Data.Services.ChangeInterceptorAttribute("UserEntityInstanceDataSet")]
		public void InterceptChangeOnUserEntityInstanceDataSet(UserEntityInstanceData entity, System.Data.Services.UpdateOperations operations)
		{
			this.InterceptChange<UserEntityInstanceData>(entity, operations);
		}
		
		/// <summary>
		/// Query Intercept for UserEntityInstanceData Entity.
		/// </summary>
		[System.Data.Services.QueryInterceptorAttribute("UserEntityInstanceDataSet")]
		public System.Linq.Expressions.Expression<System.Func<UserEntityInstanceData, bool>> InterceptQueryOnUserEntityInstanceDataSet()
		{
			return this.InterceptQuery<UserEntityInstanceData>();
		}
		
		/// <summary>
		/// Change Intercept for UserEntityUISettings Entity.
		/// </summary>
		[System.Data.Services.ChangeInterceptorAttribute("UserEntityUISettingsSet")]
		public void InterceptChangeOnUserEntityUISettingsSet(UserEntityUISettings entity, System.Data.Services.UpdateOperations operations)
		{
			this.InterceptChange<UserEntityUISettings>(entity, operations);
		}
		
		/// <summary>
		/// Query Intercept for UserEntityUISettings Entity.
		/// </summary>
		[System.Data.Services.QueryInterceptorAttribute("UserEntityUISettingsSet")]
		public System.Linq.Expressions.Expression<System.Func<UserEntityUISettings, bool>> InterceptQueryOnUserEntityUISettingsSet()
		{
			return this.InterceptQuery<UserEntityUISettings>();
		}
		
		/// <summary>
		/// Change Intercept for UserForm Entity.
		/// </summary>
		[System.Data.Services.ChangeInterceptorAttribute("UserFormSet")]
		public void InterceptChangeOnUserFormSet(UserForm entity, System.Data.Services.UpdateOperations operations)
		{
			this.InterceptChange<UserForm>(entity, operations);
		}
		
		/// <summary>
		/// Query Intercept for UserForm Entity.
		/// </summary>
		[System.Data.Services.QueryInterceptorAttribute("UserFormSet")]
		public System.Linq.Expressions.Expression<System.Func<UserForm, bool>> InterceptQueryOnUserFormSet()
		{
			return this.InterceptQuery<UserForm>();
		}
		
		/// <summary>
		/// Change Intercept for UserQuery Entity.
		/// </summary>
		[System.Data.Services.ChangeInterceptorAttribute("UserQuerySet")]
		public void InterceptChangeOnUserQuerySet(UserQuery entity, System.Data.Services.UpdateOperations operations)
		{
			this.InterceptChange<UserQuery>(entity, operations);
		}
		
		/// <summary>
		/// Query Intercept for UserQuery Entity.
		/// </summary>
		[System.Data.Services.QueryInterceptorAttribute("UserQuerySet")]
		public System.Linq.Expressions.Expression<System.Func<UserQuery, bool>> InterceptQueryOnUserQuerySet()
		{
			return this.InterceptQuery<UserQuery>();
		}
		
		/// <summary>
		/// Change Intercept for UserQueryVisualization Entity.
		/// </summary>
		[System.Data.Services.ChangeInterceptorAttribute("UserQueryVisualizationSet")]
		public void InterceptChangeOnUserQueryVisualizationSet(UserQueryVisualization entity, System.Data.Services.UpdateOperations operations)
		{
			this.InterceptChange<UserQueryVisualization>(entity, operations);
		}
		
		/// <summary>
		/// Query Intercept for UserQueryVisualization Entity.
		/// </summary>
		[System.Data.Services.QueryInterceptorAttribute("UserQueryVisualizationSet")]
		public System.Linq.Expressions.Expression<System.Func<UserQueryVisualization, bool>> InterceptQueryOnUserQueryVisualizationSet()
		{
			return this.InterceptQuery<UserQueryVisualization>();
		}
		
		/// <summary>
		/// Change Intercept for UserSettings Entity.
		/// </summary>
		[System.Data.Services.ChangeInterceptorAttribute("UserSettingsSet")]
		public void InterceptChangeOnUserSettingsSet(UserSettings entity, System.Data.Services.UpdateOperations operations)
		{
			this.InterceptChange<UserSettings>(entity, operations);
		}
		
		/// <summary>
		/// Query Intercept for UserSettings Entity.
		/// </summary>
		[System.Data.Services.QueryInterceptorAttribute("UserSettingsSet")]
		public System.Linq.Expressions.Expression<System.Func<UserSettings, bool>> InterceptQueryOnUserSettingsSet()
		{
			return this.InterceptQuery<UserSettings>();
		}
		
		/// <summary>
		/// Change Intercept for WebResource Entity.
		/// </summary>
		[System.Data.Services.ChangeInterceptorAttribute("WebResourceSet")]
		public void InterceptChangeOnWebResourceSet(WebResource entity, System.Data.Services.UpdateOperations operations)
		{
			this.InterceptChange<WebResource>(entity, operations);
		}
		
		/// <summary>
		/// Query Intercept for WebResource Entity.
		/// </summary>
		[System.Data.Services.QueryInterceptorAttribute("WebResourceSet")]
		public System.Linq.Expressions.Expression<System.Func<WebResource, bool>> InterceptQueryOnWebResourceSet()
		{
			return this.InterceptQuery<WebResource>();
		}
		
		/// <summary>
		/// Change Intercept for Workflow Entity.
		/// </summary>
		[System.Data.Services.ChangeInterceptorAttribute("WorkflowSet")]
		public void InterceptChangeOnWorkflowSet(Workflow entity, System.Data.Services.UpdateOperations operations)
		{
			this.InterceptChange<Workflow>(entity, operations);
		}
		
		/// <summary>
		/// Query Intercept for Workflow Entity.
		/// </summary>
		[System.Data.Services.QueryInterceptorAttribute("WorkflowSet")]
		public System.Linq.Expressions.Expression<System.Func<Workflow, bool>> InterceptQueryOnWorkflowSet()
		{
			return this.InterceptQuery<Workflow>();
		}
		
		/// <summary>
		/// Change Intercept for WorkflowDependency Entity.
		/// </summary>
		[System.Data.Services.ChangeInterceptorAttribute("WorkflowDependencySet")]
		public void InterceptChangeOnWorkflowDependencySet(WorkflowDependency entity, System.Data.Services.UpdateOperations operations)
		{
			this.InterceptChange<WorkflowDependency>(entity, operations);
		}
		
		/// <summary>
		/// Query Intercept for WorkflowDependency Entity.
		/// </summary>
		[System.Data.Services.QueryInterceptorAttribute("WorkflowDependencySet")]
		public System.Linq.Expressions.Expression<System.Func<WorkflowDependency, bool>> InterceptQueryOnWorkflowDependencySet()
		{
			return this.InterceptQuery<WorkflowDependency>();
		}
		
		/// <summary>
		/// Change Intercept for WorkflowLog Entity.
		/// </summary>
		[System.Data.Services.ChangeInterceptorAttribute("WorkflowLogSet")]
		public void InterceptChangeOnWorkflowLogSet(WorkflowLog entity, System.Data.Services.UpdateOperations operations)
		{
			this.InterceptChange<WorkflowLog>(entity, operations);
		}
		
		/// <summary>
		/// Query Intercept for WorkflowLog Entity.
		/// </summary>
		[System.Data.Services.QueryInterceptorAttribute("WorkflowLogSet")]
		public System.Linq.Expressions.Expression<System.Func<WorkflowLog, bool>> InterceptQueryOnWorkflowLogSet()
		{
			return this.InterceptQuery<WorkflowLog>();
		}
	}
}
#pragma warning restore CS1591
