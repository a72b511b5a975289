#pragma warning disable CS1591

namespace Xrm
{
	/// <summary>
	/// Contains information about the current annual fiscal calendar and the period and year that are associated with the calendar.
	/// </summary>
	[Microsoft.Xrm.Sdk.Client.EntityLogicalName("annualfiscalcalendar")]
	[Microsoft.Xrm.Client.Metadata.Entity("AnnualFiscalCalendarSet")]
	[System.Runtime.Serialization.DataContractAttribute()]
	[System.Data.Services.IgnorePropertiesAttribute(new string[] {
			"Item",
			"Attributes",
			"EntityState",
			"FormattedValues",
			"RelatedEntities",
			"ExtensionData"})]
	[System.Data.Services.Common.DataServiceKeyAttribute("Id")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "5.0.9688.583")]
	public class AnnualFiscalCalendar : Microsoft.Xrm.Client.CrmEntity
	{
		public const string EntityLogicalName = "annualfiscalcalendar";
		public const int EntityTypeCode = 2000;
		public AnnualFiscalCalendar() : 
				base(EntityLogicalName)
		{
		}
		
		/// <summary>
		/// Shows the current fiscal year as an annual amount. This is used as the default quota amount for salespersons.
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalName("annual")]
		public decimal? Annual
		{
			get
			{
				return this.GetAttributeValue<decimal?>("annual");
			}
			set
			{
				this.SetAttributeValue<Microsoft.Xrm.Sdk.Money>("Annual", "annual", value);
			}
		}
		
		/// <summary>
		/// Shows the Annual field converted to the system's default base currency.
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalName("annual_base")]
		public decimal? Annual_Base
		{
			get
			{
				return this.GetAttributeValue<decimal?>("annual_base");
			}
		}
		
		/// <summary>
		/// Unique identifier of the business unit with which the user is associated.
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalName("businessunitid")]
		public Microsoft.Xrm.Client.CrmEntityReference BusinessUnitId
		{
			get
			{
				return ((Microsoft.Xrm.Client.CrmEntityReference)(this.GetAttributeValue<Microsoft.Xrm.Sdk.EntityReference>("businessunitid")));
			}
		}
		
		/// <summary>
		/// Unique identifier of the user who created the record.
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalName("createdby")]
		public Microsoft.Xrm.Client.CrmEntityReference CreatedBy
		{
			get
			{
				return ((Microsoft.Xrm.Client.CrmEntityReference)(this.GetAttributeValue<Microsoft.Xrm.Sdk.EntityReference>("createdby")));
			}
		}
		
		/// <summary>
		/// Date and time when the record was created.
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalName("createdon")]
		public System.Nullable<System.DateTime> CreatedOn
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<System.DateTime>>("createdon");
			}
		}
		
		/// <summary>
		/// Unique identifier of the delegate user who created the record.
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalName("createdonbehalfby")]
		public Microsoft.Xrm.Client.CrmEntityReference CreatedOnBehalfBy
		{
			get
			{
				return ((Microsoft.Xrm.Client.CrmEntityReference)(this.GetAttributeValue<Microsoft.Xrm.Sdk.EntityReference>("createdonbehalfby")));
			}
		}
		
		/// <summary>
		/// Date when the fiscal calendar becomes effective. Typically, but not necessarily, this is the start date of the fiscal year.
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalName("effectiveon")]
		public System.Nullable<System.DateTime> EffectiveOn
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<System.DateTime>>("effectiveon");
			}
			set
			{
				this.SetAttributeValue<System.Nullable<System.DateTime>>("EffectiveOn", "effectiveon", value);
			}
		}
		
		/// <summary>
		/// Shows the conversion rate of the record's currency. The exchange rate is used to convert all money fields in the record from the local currency to the system's default currency.
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalName("exchangerate")]
		public decimal? ExchangeRate
		{
			get
			{
				return this.GetAttributeValue<decimal?>("exchangerate");
			}
		}
		
		/// <summary>
		/// Select the fiscal period the quarter is based on.
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalName("fiscalperiodtype")]
		public System.Nullable<int> FiscalPeriodType
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<int>>("fiscalperiodtype");
			}
		}
		
		/// <summary>
		/// Unique identifier of the user who modified the record.
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalName("modifiedby")]
		public Microsoft.Xrm.Client.CrmEntityReference ModifiedBy
		{
			get
			{
				return ((Microsoft.Xrm.Client.CrmEntityReference)(this.GetAttributeValue<Microsoft.Xrm.Sdk.EntityReference>("modifiedby")));
			}
		}
		
		/// <summary>
		/// Date and time when the record was modified.
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalName("modifiedon")]
		public System.Nullable<System.DateTime> ModifiedOn
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<System.DateTime>>("modifiedon");
			}
		}
		
		/// <summary>
		/// Unique identifier of the delegate user who modified the record.
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalName("modifiedonbehalfby")]
		public Microsoft.Xrm.Client.CrmEntityReference ModifiedOnBehalfBy
		{
			get
			{
				return ((Microsoft.Xrm.Client.CrmEntityReference)(this.GetAttributeValue<Microsoft.Xrm.Sdk.EntityReference>("modifiedonbehalfby")));
			}
		}
		
		/// <summary>
		/// Select the salesperson who is the owner of the fiscal calendar.
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalName("salespersonid")]
		public Microsoft.Xrm.Client.CrmEntityReference SalesPersonId
		{
			get
			{
				return ((Microsoft.Xrm.Client.CrmEntityReference)(this.GetAttributeValue<Microsoft.Xrm.Sdk.EntityReference>("salespersonid")));
			}
			set
			{
				this.SetAttributeValue<Microsoft.Xrm.Sdk.EntityReference>("SalesPersonId", "salespersonid", value);
			}
		}
		
		/// <summary>
		/// For internal use only.
		/// </summary>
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
		
		/// <summary>
		/// Unique identifier of the currency associated with the entity.
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalName("transactioncurrencyid")]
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
		
		/// <summary>
		/// Unique identifier for annual fiscal calendar.
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalName("userfiscalcalendarid")]
		public System.Nullable<System.Guid> UserFiscalCalendarId
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<System.Guid>>("userfiscalcalendarid");
			}
			set
			{
				this.SetPrimaryIdAttributeValue<System.Nullable<System.Guid>>("UserFiscalCalendarId", "userfiscalcalendarid", value);
			}
		}
		
		/// <summary>
		/// Unique identifier for annual fiscal calendar.
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalName("userfiscalcalendarid")]
		public override System.Guid Id
		{
			get
			{
				return base.Id;
			}
			set
			{
				this.UserFiscalCalendarId = value;
			}
		}
		
		/// <summary>
		/// Time zone code that was in use when the record was created.
		/// </summary>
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
		
		/// <summary>
		/// 1:N, AnnualFiscalCalendar_AsyncOperations
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaName("AnnualFiscalCalendar_AsyncOperations")]
		public System.Collections.Generic.IEnumerable<Xrm.AsyncOperation> AnnualFiscalCalendar_AsyncOperations
		{
			get
			{
				return this.GetRelatedEntities<Xrm.AsyncOperation>("AnnualFiscalCalendar_AsyncOperations", null);
			}
			set
			{
				this.SetRelatedEntities<Xrm.AsyncOperation>("AnnualFiscalCalendar_AsyncOperations", "AnnualFiscalCalendar_AsyncOperations", null, value);
			}
		}
		
		/// <summary>
		/// 1:N, AnnualFiscalCalendar_BulkDeleteFailures
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaName("AnnualFiscalCalendar_BulkDeleteFailures")]
		public System.Collections.Generic.IEnumerable<Xrm.BulkDeleteFailure> AnnualFiscalCalendar_BulkDeleteFailures
		{
			get
			{
				return this.GetRelatedEntities<Xrm.BulkDeleteFailure>("AnnualFiscalCalendar_BulkDeleteFailures", null);
			}
			set
			{
				this.SetRelatedEntities<Xrm.BulkDeleteFailure>("AnnualFiscalCalendar_BulkDeleteFailures", "AnnualFiscalCalendar_BulkDeleteFailures", null, value);
			}
		}
		
		/// <summary>
		/// N:1, lk_annualfiscalcalendar_createdby
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalName("createdby")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaName("lk_annualfiscalcalendar_createdby")]
		public Xrm.SystemUser lk_annualfiscalcalendar_createdby
		{
			get
			{
				return this.GetRelatedEntity<Xrm.SystemUser>("lk_annualfiscalcalendar_createdby", null);
			}
		}
		
		/// <summary>
		/// N:1, lk_annualfiscalcalendar_createdonbehalfby
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalName("createdonbehalfby")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaName("lk_annualfiscalcalendar_createdonbehalfby")]
		public Xrm.SystemUser lk_annualfiscalcalendar_createdonbehalfby
		{
			get
			{
				return this.GetRelatedEntity<Xrm.SystemUser>("lk_annualfiscalcalendar_createdonbehalfby", null);
			}
		}
		
		/// <summary>
		/// N:1, lk_annualfiscalcalendar_modifiedby
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalName("modifiedby")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaName("lk_annualfiscalcalendar_modifiedby")]
		public Xrm.SystemUser lk_annualfiscalcalendar_modifiedby
		{
			get
			{
				return this.GetRelatedEntity<Xrm.SystemUser>("lk_annualfiscalcalendar_modifiedby", null);
			}
		}
		
		/// <summary>
		/// N:1, lk_annualfiscalcalendar_modifiedonbehalfby
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalName("modifiedonbehalfby")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaName("lk_annualfiscalcalendar_modifiedonbehalfby")]
		public Xrm.SystemUser lk_annualfiscalcalendar_modifiedonbehalfby
		{
			get
			{
				return this.GetRelatedEntity<Xrm.SystemUser>("lk_annualfiscalcalendar_modifiedonbehalfby", null);
			}
		}
		
		/// <summary>
		/// N:1, lk_annualfiscalcalendar_salespersonid
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalName("salespersonid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaName("lk_annualfiscalcalendar_salespersonid")]
		public Xrm.SystemUser lk_annualfiscalcalendar_salespersonid
		{
			get
			{
				return this.GetRelatedEntity<Xrm.SystemUser>("lk_annualfiscalcalendar_salespersonid", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.SystemUser>("lk_annualfiscalcalendar_salespersonid", "lk_annualfiscalcalendar_salespersonid", null, value);
			}
		}
		
		/// <summary>
		/// N:1, transactioncurrency_annualfiscalcalendar
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalName("transactioncurrencyid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaName("transactioncurrency_annualfiscalcalendar")]
		public Xrm.TransactionCurrency transactioncurrency_annualfiscalcalendar
		{
			get
			{
				return this.GetRelatedEntity<Xrm.TransactionCurrency>("transactioncurrency_annualfiscalcalendar", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.TransactionCurrency>("transactioncurrency_annualfiscalcalendar", "transactioncurrency_annualfiscalcalendar", null, value);
			}
		}
	}
}
#pragma warning restore CS1591
