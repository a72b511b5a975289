#pragma warning disable CS1591

namespace Xrm
{
	/// <summary>
	/// Contains monthly information for the fiscal calendar.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalName("monthlyfiscalcalendar")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "5.0.9688.583")]
	[System.Data.Services.Common.DataServiceKey("Id")]
	[System.Data.Services.IgnorePropertiesAttribute(new string[] {
			"Item",
			"Attributes",
			"EntityState",
			"FormattedValues",
			"RelatedEntities",
			"ExtensionData"})]
	[Microsoft.Xrm.Client.Metadata.Entity("MonthlyFiscalCalendarSet")]
	public class MonthlyFiscalCalendar : Microsoft.Xrm.Client.CrmEntity
	{
		
		public MonthlyFiscalCalendar() : 
				base(EntityLogicalName)
		{
		}

		public const string EntityLogicalName = "monthlyfiscalcalendar";
		
		public const int EntityTypeCode = 2003;

		#region Attributes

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
		/// Shows date of applicable effectiveon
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
		public System.Nullable<decimal> ExchangeRate
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<decimal>>("exchangerate");
			}
		}

		/// <summary>
		/// Choose the type of time frame to define an individual sales period, such as month or quarter.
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
		/// Amount for month 1 of the fiscal calendar.
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalName("month1")]
		public System.Nullable<decimal> Month1
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<decimal>>("month1");
			}
			set
			{
				this.SetAttributeValue<Microsoft.Xrm.Sdk.Money>("Month1", "month1", value);
			}
		}

		/// <summary>
		/// Value of the Month 1 in base currency.
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalName("month1_base")]
		public System.Nullable<decimal> Month1_Base
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<decimal>>("month1_base");
			}
		}

		/// <summary>
		/// Amount for month 10 of the fiscal calendar.
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalName("month10")]
		public System.Nullable<decimal> Month10
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<decimal>>("month10");
			}
			set
			{
				this.SetAttributeValue<Microsoft.Xrm.Sdk.Money>("Month10", "month10", value);
			}
		}

		/// <summary>
		/// Value of the Month 10 in base currency.
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalName("month10_base")]
		public System.Nullable<decimal> Month10_Base
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<decimal>>("month10_base");
			}
		}

		/// <summary>
		/// Amount for month 11 of the fiscal calendar.
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalName("month11")]
		public System.Nullable<decimal> Month11
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<decimal>>("month11");
			}
			set
			{
				this.SetAttributeValue<Microsoft.Xrm.Sdk.Money>("Month11", "month11", value);
			}
		}

		/// <summary>
		/// Value of the Month 11 in base currency.
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalName("month11_base")]
		public System.Nullable<decimal> Month11_Base
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<decimal>>("month11_base");
			}
		}

		/// <summary>
		/// Amount for month 12 of the fiscal calendar.
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalName("month12")]
		public System.Nullable<decimal> Month12
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<decimal>>("month12");
			}
			set
			{
				this.SetAttributeValue<Microsoft.Xrm.Sdk.Money>("Month12", "month12", value);
			}
		}

		/// <summary>
		/// Value of the Month 12 in base currency.
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalName("month12_base")]
		public System.Nullable<decimal> Month12_Base
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<decimal>>("month12_base");
			}
		}

		/// <summary>
		/// Amount for month 2 of the fiscal calendar.
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalName("month2")]
		public System.Nullable<decimal> Month2
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<decimal>>("month2");
			}
			set
			{
				this.SetAttributeValue<Microsoft.Xrm.Sdk.Money>("Month2", "month2", value);
			}
		}

		/// <summary>
		/// Value of the Month 2 in base currency.
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalName("month2_base")]
		public System.Nullable<decimal> Month2_Base
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<decimal>>("month2_base");
			}
		}

		/// <summary>
		/// Amount for month 3 of the fiscal calendar.
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalName("month3")]
		public System.Nullable<decimal> Month3
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<decimal>>("month3");
			}
			set
			{
				this.SetAttributeValue<Microsoft.Xrm.Sdk.Money>("Month3", "month3", value);
			}
		}

		/// <summary>
		/// Value of the Month 3 in base currency.
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalName("month3_base")]
		public System.Nullable<decimal> Month3_Base
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<decimal>>("month3_base");
			}
		}

		/// <summary>
		/// Amount for month 4 of the fiscal calendar.
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalName("month4")]
		public System.Nullable<decimal> Month4
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<decimal>>("month4");
			}
			set
			{
				this.SetAttributeValue<Microsoft.Xrm.Sdk.Money>("Month4", "month4", value);
			}
		}

		/// <summary>
		/// Value of the Month 4 in base currency.
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalName("month4_base")]
		public System.Nullable<decimal> Month4_Base
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<decimal>>("month4_base");
			}
		}

		/// <summary>
		/// Amount for month 5 of the fiscal calendar.
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalName("month5")]
		public System.Nullable<decimal> Month5
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<decimal>>("month5");
			}
			set
			{
				this.SetAttributeValue<Microsoft.Xrm.Sdk.Money>("Month5", "month5", value);
			}
		}

		/// <summary>
		/// Value of the Month 5 in base currency.
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalName("month5_base")]
		public System.Nullable<decimal> Month5_Base
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<decimal>>("month5_base");
			}
		}

		/// <summary>
		/// Amount for month 6 of the fiscal calendar.
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalName("month6")]
		public System.Nullable<decimal> Month6
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<decimal>>("month6");
			}
			set
			{
				this.SetAttributeValue<Microsoft.Xrm.Sdk.Money>("Month6", "month6", value);
			}
		}

		/// <summary>
		/// Value of the Month 6 in base currency.
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalName("month6_base")]
		public System.Nullable<decimal> Month6_Base
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<decimal>>("month6_base");
			}
		}

		/// <summary>
		/// Amount for month 7 of the fiscal calendar.
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalName("month7")]
		public System.Nullable<decimal> Month7
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<decimal>>("month7");
			}
			set
			{
				this.SetAttributeValue<Microsoft.Xrm.Sdk.Money>("Month7", "month7", value);
			}
		}

		/// <summary>
		/// Value of the Month 7 in base currency.
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalName("month7_base")]
		public System.Nullable<decimal> Month7_Base
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<decimal>>("month7_base");
			}
		}

		/// <summary>
		/// Amount for month 8 of the fiscal calendar.
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalName("month8")]
		public System.Nullable<decimal> Month8
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<decimal>>("month8");
			}
			set
			{
				this.SetAttributeValue<Microsoft.Xrm.Sdk.Money>("Month8", "month8", value);
			}
		}

		/// <summary>
		/// Value of the Month 8 in base currency.
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalName("month8_base")]
		public System.Nullable<decimal> Month8_Base
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<decimal>>("month8_base");
			}
		}

		/// <summary>
		/// Amount for month 9 of the fiscal calendar.
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalName("month9")]
		public System.Nullable<decimal> Month9
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<decimal>>("month9");
			}
			set
			{
				this.SetAttributeValue<Microsoft.Xrm.Sdk.Money>("Month9", "month9", value);
			}
		}

		/// <summary>
		/// Value of the Month 9 in base currency.
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalName("month9_base")]
		public System.Nullable<decimal> Month9_Base
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<decimal>>("month9_base");
			}
		}

		/// <summary>
		/// Unique identifier of the user who is associated with the fiscal calendar.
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
		/// Shows the currency associated with the entity.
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
		/// Unique identifier for Monthly Fiscal Calendar.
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
		#endregion
	
		#region Relationships

		/// <summary>
		/// 1:N, MonthlyFiscalCalendar_AsyncOperations
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaName("MonthlyFiscalCalendar_AsyncOperations")]
		public System.Collections.Generic.IEnumerable<Xrm.AsyncOperation> MonthlyFiscalCalendar_AsyncOperations
		{
			get
			{
				return this.GetRelatedEntities<Xrm.AsyncOperation>("MonthlyFiscalCalendar_AsyncOperations", null);
			}
			set
			{
				this.SetRelatedEntities<Xrm.AsyncOperation>("MonthlyFiscalCalendar_AsyncOperations", "MonthlyFiscalCalendar_AsyncOperations", null, value);
			}
		}

		/// <summary>
		/// 1:N, MonthlyFiscalCalendar_BulkDeleteFailures
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaName("MonthlyFiscalCalendar_BulkDeleteFailures")]
		public System.Collections.Generic.IEnumerable<Xrm.BulkDeleteFailure> MonthlyFiscalCalendar_BulkDeleteFailures
		{
			get
			{
				return this.GetRelatedEntities<Xrm.BulkDeleteFailure>("MonthlyFiscalCalendar_BulkDeleteFailures", null);
			}
			set
			{
				this.SetRelatedEntities<Xrm.BulkDeleteFailure>("MonthlyFiscalCalendar_BulkDeleteFailures", "MonthlyFiscalCalendar_BulkDeleteFailures", null, value);
			}
		}

		/// <summary>
		/// N:1, lk_monthlyfiscalcalendar_createdby
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalName("createdby")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaName("lk_monthlyfiscalcalendar_createdby")]
		public Xrm.SystemUser lk_monthlyfiscalcalendar_createdby
		{
			get
			{
				return this.GetRelatedEntity<Xrm.SystemUser>("lk_monthlyfiscalcalendar_createdby", null);
			}
		}

		/// <summary>
		/// N:1, lk_monthlyfiscalcalendar_createdonbehalfby
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalName("createdonbehalfby")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaName("lk_monthlyfiscalcalendar_createdonbehalfby")]
		public Xrm.SystemUser lk_monthlyfiscalcalendar_createdonbehalfby
		{
			get
			{
				return this.GetRelatedEntity<Xrm.SystemUser>("lk_monthlyfiscalcalendar_createdonbehalfby", null);
			}
		}

		/// <summary>
		/// N:1, lk_monthlyfiscalcalendar_modifiedby
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalName("modifiedby")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaName("lk_monthlyfiscalcalendar_modifiedby")]
		public Xrm.SystemUser lk_monthlyfiscalcalendar_modifiedby
		{
			get
			{
				return this.GetRelatedEntity<Xrm.SystemUser>("lk_monthlyfiscalcalendar_modifiedby", null);
			}
		}

		/// <summary>
		/// N:1, lk_monthlyfiscalcalendar_modifiedonbehalfby
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalName("modifiedonbehalfby")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaName("lk_monthlyfiscalcalendar_modifiedonbehalfby")]
		public Xrm.SystemUser lk_monthlyfiscalcalendar_modifiedonbehalfby
		{
			get
			{
				return this.GetRelatedEntity<Xrm.SystemUser>("lk_monthlyfiscalcalendar_modifiedonbehalfby", null);
			}
		}

		/// <summary>
		/// N:1, lk_monthlyfiscalcalendar_salespersonid
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalName("salespersonid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaName("lk_monthlyfiscalcalendar_salespersonid")]
		public Xrm.SystemUser lk_monthlyfiscalcalendar_salespersonid
		{
			get
			{
				return this.GetRelatedEntity<Xrm.SystemUser>("lk_monthlyfiscalcalendar_salespersonid", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.SystemUser>("lk_monthlyfiscalcalendar_salespersonid", "lk_monthlyfiscalcalendar_salespersonid", null, value);
			}
		}

		/// <summary>
		/// N:1, transactioncurrency_monthlyfiscalcalendar
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaName("transactioncurrency_monthlyfiscalcalendar")]
		[Microsoft.Xrm.Sdk.AttributeLogicalName("transactioncurrencyid")]
		public Xrm.TransactionCurrency transactioncurrency_monthlyfiscalcalendar
		{
			get
			{
				return this.GetRelatedEntity<Xrm.TransactionCurrency>("transactioncurrency_monthlyfiscalcalendar", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.TransactionCurrency>("transactioncurrency_monthlyfiscalcalendar", "transactioncurrency_monthlyfiscalcalendar", null, value);
			}
		}
		
		#endregion
	}
}
#pragma warning restore CS1591
