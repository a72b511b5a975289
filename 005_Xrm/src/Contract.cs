namespace Xrm
{
	[System.Runtime.Serialization.DataContractAttribute()]
	[System.Data.Services.Common.DataServiceKeyAttribute("Id")]
	[System.Data.Services.IgnoreProperties("Item", "Attributes", "EntityState", "FormattedValues", "RelatedEntities", "ExtensionData")]
	[Microsoft.Xrm.Client.Metadata.Entity("ContractSet")]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalName("contract")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "5.0.9688.583")]
	public class Contract : Microsoft.Xrm.Client.CrmEntity
	{ 
		public Contract() : 
				base(EntityLogicalName)
		{
		}

		public const string EntityLogicalName = "contract";

		public const int EntityTypeCode = 1010;
		
		#region Attributes

		[Microsoft.Xrm.Sdk.AttributeLogicalName("accountid")]
		public Microsoft.Xrm.Client.CrmEntityReference AccountId
		{
			get
			{
				return (Microsoft.Xrm.Client.CrmEntityReference)this.GetAttributeValue<Microsoft.Xrm.Sdk.EntityReference>("accountid");
			}
		}
		
		[Microsoft.Xrm.Sdk.AttributeLogicalName("activeon")]
		public System.Nullable<System.DateTime> ActiveOn
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<System.DateTime>>("activeon");
			}
			set
			{
				this.SetAttributeValue<System.Nullable<System.DateTime>>("ActiveOn", "activeon", value);
			}
		}
		
		[Microsoft.Xrm.Sdk.AttributeLogicalName("allotmenttypecode")]
		public System.Nullable<int> AllotmentTypeCode
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<int>>("allotmenttypecode");
			}
			set
			{
				this.SetAttributeValue<Microsoft.Xrm.Sdk.OptionSetValue>("AllotmentTypeCode", "allotmenttypecode", value);
			}
		}

		[Microsoft.Xrm.Sdk.AttributeLogicalName("billingaccountid")]
		public Microsoft.Xrm.Client.CrmEntityReference BillingAccountId
		{
			get
			{
				return (Microsoft.Xrm.Client.CrmEntityReference)this.GetAttributeValue<Microsoft.Xrm.Sdk.EntityReference>("billingaccountid");
			}
		}

		[Microsoft.Xrm.Sdk.AttributeLogicalName("billingcontactid")]
		public Microsoft.Xrm.Client.CrmEntityReference BillingContactId
		{
			get
			{
				return (Microsoft.Xrm.Client.CrmEntityReference)this.GetAttributeValue<Microsoft.Xrm.Sdk.EntityReference>("billingcontactid");
			}
		}
		
		[Microsoft.Xrm.Sdk.AttributeLogicalName("billingcustomerid")]
		public Microsoft.Xrm.Client.CrmEntityReference BillingCustomerId
		{
			get
			{
				return (Microsoft.Xrm.Client.CrmEntityReference)this.GetAttributeValue<Microsoft.Xrm.Sdk.EntityReference>("billingcustomerid");
			}
			set
			{
				this.SetAttributeValue<Microsoft.Xrm.Sdk.EntityReference>("BillingCustomerId", "billingcustomerid", value);
			}
		}
		
		[Microsoft.Xrm.Sdk.AttributeLogicalName("billingendon")]
		public System.Nullable<System.DateTime> BillingEndOn
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<System.DateTime>>("billingendon");
			}
			set
			{
				this.SetAttributeValue<System.Nullable<System.DateTime>>("BillingEndOn", "billingendon", value);
			}
		}
		
		[Microsoft.Xrm.Sdk.AttributeLogicalName("billingfrequencycode")]
		public System.Nullable<int> BillingFrequencyCode
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<int>>("billingfrequencycode");
			}
			set
			{
				this.SetAttributeValue<Microsoft.Xrm.Sdk.OptionSetValue>("BillingFrequencyCode", "billingfrequencycode", value);
			}
		}
		
		[Microsoft.Xrm.Sdk.AttributeLogicalName("billingstarton")]
		public System.Nullable<System.DateTime> BillingStartOn
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<System.DateTime>>("billingstarton");
			}
			set
			{
				this.SetAttributeValue<System.Nullable<System.DateTime>>("BillingStartOn", "billingstarton", value);
			}
		}
		
		[Microsoft.Xrm.Sdk.AttributeLogicalName("billtoaddress")]
		public Microsoft.Xrm.Client.CrmEntityReference BillToAddress
		{
			get
			{
				return (Microsoft.Xrm.Client.CrmEntityReference)this.GetAttributeValue<Microsoft.Xrm.Sdk.EntityReference>("billtoaddress");
			}
			set
			{
				this.SetAttributeValue<Microsoft.Xrm.Sdk.EntityReference>("BillToAddress", "billtoaddress", value);
			}
		}
		
		[Microsoft.Xrm.Sdk.AttributeLogicalName("cancelon")]
		public System.Nullable<System.DateTime> CancelOn
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<System.DateTime>>("cancelon");
			}
		}
		
		[Microsoft.Xrm.Sdk.AttributeLogicalName("contactid")]
		public Microsoft.Xrm.Client.CrmEntityReference ContactId
		{
			get
			{
				return (Microsoft.Xrm.Client.CrmEntityReference)this.GetAttributeValue<Microsoft.Xrm.Sdk.EntityReference>("contactid");
			}
		}
		
		[Microsoft.Xrm.Sdk.AttributeLogicalName("contractid")]
		public System.Nullable<System.Guid> ContractId
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<System.Guid>>("contractid");
			}
			set
			{
				this.SetPrimaryIdAttributeValue<System.Nullable<System.Guid>>("ContractId", "contractid", value);
			}
		}
		
		[Microsoft.Xrm.Sdk.AttributeLogicalName("contractid")]
		public override System.Guid Id
		{
			get
			{
				return base.Id;
			}
			set
			{
				this.ContractId = value;
			}
		}
		
		[Microsoft.Xrm.Sdk.AttributeLogicalName("contractlanguage")]
		public string ContractLanguage
		{
			get
			{
				return this.GetAttributeValue<string>("contractlanguage");
			}
			set
			{
				this.SetAttributeValue<string>("ContractLanguage", "contractlanguage", value);
			}
		}
		
		[Microsoft.Xrm.Sdk.AttributeLogicalName("contractnumber")]
		public string ContractNumber
		{
			get
			{
				return this.GetAttributeValue<string>("contractnumber");
			}
			set
			{
				this.SetAttributeValue<string>("ContractNumber", "contractnumber", value);
			}
		}
		
		[Microsoft.Xrm.Sdk.AttributeLogicalName("contractservicelevelcode")]
		public System.Nullable<int> ContractServiceLevelCode
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<int>>("contractservicelevelcode");
			}
			set
			{
				this.SetAttributeValue<Microsoft.Xrm.Sdk.OptionSetValue>("ContractServiceLevelCode", "contractservicelevelcode", value);
			}
		}
		
		[Microsoft.Xrm.Sdk.AttributeLogicalName("contracttemplateabbreviation")]
		public string ContractTemplateAbbreviation
		{
			get
			{
				return this.GetAttributeValue<string>("contracttemplateabbreviation");
			}
		}
		
		[Microsoft.Xrm.Sdk.AttributeLogicalName("contracttemplateid")]
		public Microsoft.Xrm.Client.CrmEntityReference ContractTemplateId
		{
			get
			{
				return (Microsoft.Xrm.Client.CrmEntityReference)this.GetAttributeValue<Microsoft.Xrm.Sdk.EntityReference>("contracttemplateid");
			}
			set
			{
				this.SetAttributeValue<Microsoft.Xrm.Sdk.EntityReference>("ContractTemplateId", "contracttemplateid", value);
			}
		}
		
		[Microsoft.Xrm.Sdk.AttributeLogicalName("createdby")]
		public Microsoft.Xrm.Client.CrmEntityReference CreatedBy
		{
			get
			{
				return (Microsoft.Xrm.Client.CrmEntityReference)this.GetAttributeValue<Microsoft.Xrm.Sdk.EntityReference>("createdby");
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
				return (Microsoft.Xrm.Client.CrmEntityReference)this.GetAttributeValue<Microsoft.Xrm.Sdk.EntityReference>("createdonbehalfby");
			}
		}
		
		[Microsoft.Xrm.Sdk.AttributeLogicalName("customerid")]
		public Microsoft.Xrm.Client.CrmEntityReference CustomerId
		{
			get
			{
				return (Microsoft.Xrm.Client.CrmEntityReference)this.GetAttributeValue<Microsoft.Xrm.Sdk.EntityReference>("customerid");
			}
			set
			{
				this.SetAttributeValue<Microsoft.Xrm.Sdk.EntityReference>("CustomerId", "customerid", value);
			}
		}
		
		[Microsoft.Xrm.Sdk.AttributeLogicalName("duration")]
		public System.Nullable<int> Duration
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<int>>("duration");
			}
		}
		
		[Microsoft.Xrm.Sdk.AttributeLogicalName("effectivitycalendar")]
		public string EffectivityCalendar
		{
			get
			{
				return this.GetAttributeValue<string>("effectivitycalendar");
			}
			set
			{
				this.SetAttributeValue<string>("EffectivityCalendar", "effectivitycalendar", value);
			}
		}
		
		[Microsoft.Xrm.Sdk.AttributeLogicalName("exchangerate")]
		public System.Nullable<decimal> ExchangeRate
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<decimal>>("exchangerate");
			}
		}
		
		[Microsoft.Xrm.Sdk.AttributeLogicalName("expireson")]
		public System.Nullable<System.DateTime> ExpiresOn
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<System.DateTime>>("expireson");
			}
			set
			{
				this.SetAttributeValue<System.Nullable<System.DateTime>>("ExpiresOn", "expireson", value);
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
				return (Microsoft.Xrm.Client.CrmEntityReference)this.GetAttributeValue<Microsoft.Xrm.Sdk.EntityReference>("modifiedby");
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
				return (Microsoft.Xrm.Client.CrmEntityReference)this.GetAttributeValue<Microsoft.Xrm.Sdk.EntityReference>("modifiedonbehalfby");
			}
		}
		
		[Microsoft.Xrm.Sdk.AttributeLogicalName("netprice")]
		public System.Nullable<decimal> NetPrice
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<decimal>>("netprice");
			}
		}
		
		[Microsoft.Xrm.Sdk.AttributeLogicalName("netprice_base")]
		public System.Nullable<decimal> NetPrice_Base
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<decimal>>("netprice_base");
			}
		}
		
		[Microsoft.Xrm.Sdk.AttributeLogicalName("originatingcontract")]
		public Microsoft.Xrm.Client.CrmEntityReference OriginatingContract
		{
			get
			{
				return (Microsoft.Xrm.Client.CrmEntityReference)this.GetAttributeValue<Microsoft.Xrm.Sdk.EntityReference>("originatingcontract");
			}
			set
			{
				this.SetAttributeValue<Microsoft.Xrm.Sdk.EntityReference>("OriginatingContract", "originatingcontract", value);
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
				return (Microsoft.Xrm.Client.CrmEntityReference)this.GetAttributeValue<Microsoft.Xrm.Sdk.EntityReference>("ownerid");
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
				return (Microsoft.Xrm.Client.CrmEntityReference)this.GetAttributeValue<Microsoft.Xrm.Sdk.EntityReference>("owningbusinessunit");
			}
		}
		
		[Microsoft.Xrm.Sdk.AttributeLogicalName("owningteam")]
		public Microsoft.Xrm.Client.CrmEntityReference OwningTeam
		{
			get
			{
				return (Microsoft.Xrm.Client.CrmEntityReference)this.GetAttributeValue<Microsoft.Xrm.Sdk.EntityReference>("owningteam");
			}
		}
		
		[Microsoft.Xrm.Sdk.AttributeLogicalName("owninguser")]
		public Microsoft.Xrm.Client.CrmEntityReference OwningUser
		{
			get
			{
				return (Microsoft.Xrm.Client.CrmEntityReference)this.GetAttributeValue<Microsoft.Xrm.Sdk.EntityReference>("owninguser");
			}
		}
		
		[Microsoft.Xrm.Sdk.AttributeLogicalName("serviceaddress")]
		public Microsoft.Xrm.Client.CrmEntityReference ServiceAddress
		{
			get
			{
				return (Microsoft.Xrm.Client.CrmEntityReference)this.GetAttributeValue<Microsoft.Xrm.Sdk.EntityReference>("serviceaddress");
			}
			set
			{
				this.SetAttributeValue<Microsoft.Xrm.Sdk.EntityReference>("ServiceAddress", "serviceaddress", value);
			}
		}
		
		[Microsoft.Xrm.Sdk.AttributeLogicalName("statecode")]
		public System.Nullable<int> StateCode
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<int>>("statecode");
			}
		}
		
		[Microsoft.Xrm.Sdk.AttributeLogicalName("statuscode")]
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
		
		[Microsoft.Xrm.Sdk.AttributeLogicalName("title")]
		public string Title
		{
			get
			{
				return this.GetAttributeValue<string>("title");
			}
			set
			{
				this.SetAttributeValue<string>("Title", "title", value);
			}
		}
		
		[Microsoft.Xrm.Sdk.AttributeLogicalName("totaldiscount")]
		public System.Nullable<decimal> TotalDiscount
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<decimal>>("totaldiscount");
			}
		}
		
		[Microsoft.Xrm.Sdk.AttributeLogicalName("totaldiscount_base")]
		public System.Nullable<decimal> TotalDiscount_Base
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<decimal>>("totaldiscount_base");
			}
		}
		
		[Microsoft.Xrm.Sdk.AttributeLogicalName("totalprice")]
		public System.Nullable<decimal> TotalPrice
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<decimal>>("totalprice");
			}
		}
		
		[Microsoft.Xrm.Sdk.AttributeLogicalName("totalprice_base")]
		public System.Nullable<decimal> TotalPrice_Base
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<decimal>>("totalprice_base");
			}
		}
		
		[Microsoft.Xrm.Sdk.AttributeLogicalName("transactioncurrencyid")]
		public Microsoft.Xrm.Client.CrmEntityReference TransactionCurrencyId
		{
			get
			{
				return (Microsoft.Xrm.Client.CrmEntityReference)this.GetAttributeValue<Microsoft.Xrm.Sdk.EntityReference>("transactioncurrencyid");
			}
			set
			{
				this.SetAttributeValue<Microsoft.Xrm.Sdk.EntityReference>("TransactionCurrencyId", "transactioncurrencyid", value);
			}
		}
		
		[Microsoft.Xrm.Sdk.AttributeLogicalName("usediscountaspercentage")]
		public System.Nullable<bool> UseDiscountAsPercentage
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<bool>>("usediscountaspercentage");
			}
			set
			{
				this.SetAttributeValue<System.Nullable<bool>>("UseDiscountAsPercentage", "usediscountaspercentage", value);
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
		
		
		#endregion
		
		#region Relationships

		[Microsoft.Xrm.Sdk.RelationshipSchemaName("contract_activity_parties")]
		public System.Collections.Generic.IEnumerable<Xrm.ActivityParty> contract_activity_parties
		{
			get
			{
				return this.GetRelatedEntities<Xrm.ActivityParty>("contract_activity_parties", null);
			}
			set
			{
				this.SetRelatedEntities<Xrm.ActivityParty>("contract_activity_parties", "contract_activity_parties", null, value);
			}
		}
		
		[Microsoft.Xrm.Sdk.RelationshipSchemaName("Contract_ActivityPointers")]
		public System.Collections.Generic.IEnumerable<Xrm.ActivityPointer> Contract_ActivityPointers
		{
			get
			{
				return this.GetRelatedEntities<Xrm.ActivityPointer>("Contract_ActivityPointers", null);
			}
			set
			{
				this.SetRelatedEntities<Xrm.ActivityPointer>("Contract_ActivityPointers", "Contract_ActivityPointers", null, value);
			}
		}
		
		[Microsoft.Xrm.Sdk.RelationshipSchemaName("Contract_Annotation")]
		public System.Collections.Generic.IEnumerable<Xrm.Annotation> Contract_Annotation
		{
			get
			{
				return this.GetRelatedEntities<Xrm.Annotation>("Contract_Annotation", null);
			}
			set
			{
				this.SetRelatedEntities<Xrm.Annotation>("Contract_Annotation", "Contract_Annotation", null, value);
			}
		}
		
		[Microsoft.Xrm.Sdk.RelationshipSchemaName("Contract_Appointments")]
		public System.Collections.Generic.IEnumerable<Xrm.Appointment> Contract_Appointments
		{
			get
			{
				return this.GetRelatedEntities<Xrm.Appointment>("Contract_Appointments", null);
			}
			set
			{
				this.SetRelatedEntities<Xrm.Appointment>("Contract_Appointments", "Contract_Appointments", null, value);
			}
		}
		
		[Microsoft.Xrm.Sdk.RelationshipSchemaName("Contract_AsyncOperations")]
		public System.Collections.Generic.IEnumerable<Xrm.AsyncOperation> Contract_AsyncOperations
		{
			get
			{
				return this.GetRelatedEntities<Xrm.AsyncOperation>("Contract_AsyncOperations", null);
			}
			set
			{
				this.SetRelatedEntities<Xrm.AsyncOperation>("Contract_AsyncOperations", "Contract_AsyncOperations", null, value);
			}
		}
		
		[Microsoft.Xrm.Sdk.RelationshipSchemaName("Contract_BulkDeleteFailures")]
		public System.Collections.Generic.IEnumerable<Xrm.BulkDeleteFailure> Contract_BulkDeleteFailures
		{
			get
			{
				return this.GetRelatedEntities<Xrm.BulkDeleteFailure>("Contract_BulkDeleteFailures", null);
			}
			set
			{
				this.SetRelatedEntities<Xrm.BulkDeleteFailure>("Contract_BulkDeleteFailures", "Contract_BulkDeleteFailures", null, value);
			}
		}
		
		[Microsoft.Xrm.Sdk.RelationshipSchemaName("contract_cases")]
		public System.Collections.Generic.IEnumerable<Xrm.Incident> contract_cases
		{
			get
			{
				return this.GetRelatedEntities<Xrm.Incident>("contract_cases", null);
			}
			set
			{
				this.SetRelatedEntities<Xrm.Incident>("contract_cases", "contract_cases", null, value);
			}
		}
		
		[Microsoft.Xrm.Sdk.RelationshipSchemaName("contract_connections1")]
		public System.Collections.Generic.IEnumerable<Xrm.Connection> contract_connections1
		{
			get
			{
				return this.GetRelatedEntities<Xrm.Connection>("contract_connections1", null);
			}
			set
			{
				this.SetRelatedEntities<Xrm.Connection>("contract_connections1", "contract_connections1", null, value);
			}
		}
		
		[Microsoft.Xrm.Sdk.RelationshipSchemaName("contract_connections2")]
		public System.Collections.Generic.IEnumerable<Xrm.Connection> contract_connections2
		{
			get
			{
				return this.GetRelatedEntities<Xrm.Connection>("contract_connections2", null);
			}
			set
			{
				this.SetRelatedEntities<Xrm.Connection>("contract_connections2", "contract_connections2", null, value);
			}
		}
		
		[Microsoft.Xrm.Sdk.RelationshipSchemaName("Contract_DuplicateBaseRecord")]
		public System.Collections.Generic.IEnumerable<Xrm.DuplicateRecord> Contract_DuplicateBaseRecord
		{
			get
			{
				return this.GetRelatedEntities<Xrm.DuplicateRecord>("Contract_DuplicateBaseRecord", null);
			}
			set
			{
				this.SetRelatedEntities<Xrm.DuplicateRecord>("Contract_DuplicateBaseRecord", "Contract_DuplicateBaseRecord", null, value);
			}
		}
		
		[Microsoft.Xrm.Sdk.RelationshipSchemaName("Contract_DuplicateMatchingRecord")]
		public System.Collections.Generic.IEnumerable<Xrm.DuplicateRecord> Contract_DuplicateMatchingRecord
		{
			get
			{
				return this.GetRelatedEntities<Xrm.DuplicateRecord>("Contract_DuplicateMatchingRecord", null);
			}
			set
			{
				this.SetRelatedEntities<Xrm.DuplicateRecord>("Contract_DuplicateMatchingRecord", "Contract_DuplicateMatchingRecord", null, value);
			}
		}
		
		[Microsoft.Xrm.Sdk.RelationshipSchemaName("Contract_Emails")]
		public System.Collections.Generic.IEnumerable<Xrm.Email> Contract_Emails
		{
			get
			{
				return this.GetRelatedEntities<Xrm.Email>("Contract_Emails", null);
			}
			set
			{
				this.SetRelatedEntities<Xrm.Email>("Contract_Emails", "Contract_Emails", null, value);
			}
		}
		
		[Microsoft.Xrm.Sdk.RelationshipSchemaName("Contract_Faxes")]
		public System.Collections.Generic.IEnumerable<Xrm.Fax> Contract_Faxes
		{
			get
			{
				return this.GetRelatedEntities<Xrm.Fax>("Contract_Faxes", null);
			}
			set
			{
				this.SetRelatedEntities<Xrm.Fax>("Contract_Faxes", "Contract_Faxes", null, value);
			}
		}
		
		[Microsoft.Xrm.Sdk.RelationshipSchemaName("Contract_Letters")]
		public System.Collections.Generic.IEnumerable<Xrm.Letter> Contract_Letters
		{
			get
			{
				return this.GetRelatedEntities<Xrm.Letter>("Contract_Letters", null);
			}
			set
			{
				this.SetRelatedEntities<Xrm.Letter>("Contract_Letters", "Contract_Letters", null, value);
			}
		}
		
		[Microsoft.Xrm.Sdk.RelationshipSchemaName("contract_line_items")]
		public System.Collections.Generic.IEnumerable<Xrm.ContractDetail> contract_line_items
		{
			get
			{
				return this.GetRelatedEntities<Xrm.ContractDetail>("contract_line_items", null);
			}
			set
			{
				this.SetRelatedEntities<Xrm.ContractDetail>("contract_line_items", "contract_line_items", null, value);
			}
		}
		
		[Microsoft.Xrm.Sdk.RelationshipSchemaName("contract_originating_contract", Microsoft.Xrm.Sdk.EntityRole.Referenced)]
		public System.Collections.Generic.IEnumerable<Xrm.Contract> Referencedcontract_originating_contract
		{
			get
			{
				return this.GetRelatedEntities<Xrm.Contract>("contract_originating_contract", Microsoft.Xrm.Sdk.EntityRole.Referenced);
			}
			set
			{
				this.SetRelatedEntities<Xrm.Contract>("Referencedcontract_originating_contract", "contract_originating_contract", Microsoft.Xrm.Sdk.EntityRole.Referenced, value);
			}
		}
		
		[Microsoft.Xrm.Sdk.RelationshipSchemaName("Contract_Phonecalls")]
		public System.Collections.Generic.IEnumerable<Xrm.PhoneCall> Contract_Phonecalls
		{
			get
			{
				return this.GetRelatedEntities<Xrm.PhoneCall>("Contract_Phonecalls", null);
			}
			set
			{
				this.SetRelatedEntities<Xrm.PhoneCall>("Contract_Phonecalls", "Contract_Phonecalls", null, value);
			}
		}
		
		[Microsoft.Xrm.Sdk.RelationshipSchemaName("contract_principalobjectattributeaccess")]
		public System.Collections.Generic.IEnumerable<Xrm.PrincipalObjectAttributeAccess> contract_principalobjectattributeaccess
		{
			get
			{
				return this.GetRelatedEntities<Xrm.PrincipalObjectAttributeAccess>("contract_principalobjectattributeaccess", null);
			}
			set
			{
				this.SetRelatedEntities<Xrm.PrincipalObjectAttributeAccess>("contract_principalobjectattributeaccess", "contract_principalobjectattributeaccess", null, value);
			}
		}
		
		[Microsoft.Xrm.Sdk.RelationshipSchemaName("Contract_ProcessSessions")]
		public System.Collections.Generic.IEnumerable<Xrm.ProcessSession> Contract_ProcessSessions
		{
			get
			{
				return this.GetRelatedEntities<Xrm.ProcessSession>("Contract_ProcessSessions", null);
			}
			set
			{
				this.SetRelatedEntities<Xrm.ProcessSession>("Contract_ProcessSessions", "Contract_ProcessSessions", null, value);
			}
		}
		
		[Microsoft.Xrm.Sdk.RelationshipSchemaName("Contract_RecurringAppointmentMasters")]
		public System.Collections.Generic.IEnumerable<Xrm.RecurringAppointmentMaster> Contract_RecurringAppointmentMasters
		{
			get
			{
				return this.GetRelatedEntities<Xrm.RecurringAppointmentMaster>("Contract_RecurringAppointmentMasters", null);
			}
			set
			{
				this.SetRelatedEntities<Xrm.RecurringAppointmentMaster>("Contract_RecurringAppointmentMasters", "Contract_RecurringAppointmentMasters", null, value);
			}
		}
		
		[Microsoft.Xrm.Sdk.RelationshipSchemaName("Contract_ServiceAppointments")]
		public System.Collections.Generic.IEnumerable<Xrm.ServiceAppointment> Contract_ServiceAppointments
		{
			get
			{
				return this.GetRelatedEntities<Xrm.ServiceAppointment>("Contract_ServiceAppointments", null);
			}
			set
			{
				this.SetRelatedEntities<Xrm.ServiceAppointment>("Contract_ServiceAppointments", "Contract_ServiceAppointments", null, value);
			}
		}
		
		[Microsoft.Xrm.Sdk.RelationshipSchemaName("Contract_Tasks")]
		public System.Collections.Generic.IEnumerable<Xrm.Task> Contract_Tasks
		{
			get
			{
				return this.GetRelatedEntities<Xrm.Task>("Contract_Tasks", null);
			}
			set
			{
				this.SetRelatedEntities<Xrm.Task>("Contract_Tasks", "Contract_Tasks", null, value);
			}
		}
		
		[Microsoft.Xrm.Sdk.RelationshipSchemaName("userentityinstancedata_contract")]
		public System.Collections.Generic.IEnumerable<Xrm.UserEntityInstanceData> userentityinstancedata_contract
		{
			get
			{
				return this.GetRelatedEntities<Xrm.UserEntityInstanceData>("userentityinstancedata_contract", null);
			}
			set
			{
				this.SetRelatedEntities<Xrm.UserEntityInstanceData>("userentityinstancedata_contract", "userentityinstancedata_contract", null, value);
			}
		}
		
		[Microsoft.Xrm.Sdk.RelationshipSchemaName("servicecontractcontacts_association")]
		public System.Collections.Generic.IEnumerable<Xrm.Contact> servicecontractcontacts_association
		{
			get
			{
				return this.GetRelatedEntities<Xrm.Contact>("servicecontractcontacts_association", null);
			}
			set
			{
				this.SetRelatedEntities<Xrm.Contact>("servicecontractcontacts_association", "servicecontractcontacts_association", null, value);
			}
		}
		
		/// <summary>
		/// N:1, business_unit_service_contracts
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaName("business_unit_service_contracts")]
		[Microsoft.Xrm.Sdk.AttributeLogicalName("owningbusinessunit")]
		public Xrm.BusinessUnit business_unit_service_contracts
		{
			get
			{
				return this.GetRelatedEntity<Xrm.BusinessUnit>("business_unit_service_contracts", null);
			}
		}

		/// <summary>
		/// N:1, contract_billingcustomer_accounts
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaName("contract_billingcustomer_accounts")]
		[Microsoft.Xrm.Sdk.AttributeLogicalName("billingcustomerid")]
		public Xrm.Account contract_billingcustomer_accounts
		{
			get
			{
				return this.GetRelatedEntity<Xrm.Account>("contract_billingcustomer_accounts", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.Account>("contract_billingcustomer_accounts", "contract_billingcustomer_accounts", null, value);
			}
		}
		
		/// <summary>
		/// N:1, contract_billingcustomer_contacts
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaName("contract_billingcustomer_contacts")]
		[Microsoft.Xrm.Sdk.AttributeLogicalName("billingcustomerid")]
		public Xrm.Contact contract_billingcustomer_contacts
		{
			get
			{
				return this.GetRelatedEntity<Xrm.Contact>("contract_billingcustomer_contacts", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.Contact>("contract_billingcustomer_contacts", "contract_billingcustomer_contacts", null, value);
			}
		}
		
		/// <summary>
		/// N:1, contract_customer_accounts
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaName("contract_customer_accounts")]
		[Microsoft.Xrm.Sdk.AttributeLogicalName("customerid")]
		public Xrm.Account contract_customer_accounts
		{
			get
			{
				return this.GetRelatedEntity<Xrm.Account>("contract_customer_accounts", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.Account>("contract_customer_accounts", "contract_customer_accounts", null, value);
			}
		}
		
		/// <summary>
		/// N:1, contract_customer_contacts
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaName("contract_customer_contacts")]
		[Microsoft.Xrm.Sdk.AttributeLogicalName("customerid")]
		public Xrm.Contact contract_customer_contacts
		{
			get
			{
				return this.GetRelatedEntity<Xrm.Contact>("contract_customer_contacts", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.Contact>("contract_customer_contacts", "contract_customer_contacts", null, value);
			}
		}
		
		/// <summary>
		/// N:1, contract_originating_contract
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaName("contract_originating_contract", Microsoft.Xrm.Sdk.EntityRole.Referencing)]
		[Microsoft.Xrm.Sdk.AttributeLogicalName("originatingcontract")]
		public Xrm.Contract Referencingcontract_originating_contract
		{
			get
			{
				return this.GetRelatedEntity<Xrm.Contract>("contract_originating_contract", Microsoft.Xrm.Sdk.EntityRole.Referencing);
			}
			set
			{
				this.SetRelatedEntity<Xrm.Contract>("Referencingcontract_originating_contract", "contract_originating_contract", Microsoft.Xrm.Sdk.EntityRole.Referencing, value);
			}
		}

		/// <summary>
		/// N:1, contract_template_contracts
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaName("contract_template_contracts")]
		[Microsoft.Xrm.Sdk.AttributeLogicalName("contracttemplateid")]
		public Xrm.ContractTemplate contract_template_contracts
		{
			get
			{
				return this.GetRelatedEntity<Xrm.ContractTemplate>("contract_template_contracts", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.ContractTemplate>("contract_template_contracts", "contract_template_contracts", null, value);
			}
		}
		
		/// <summary>
		/// N:1, customer_address_contracts_as_billing_address
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaName("customer_address_contracts_as_billing_address")]
		[Microsoft.Xrm.Sdk.AttributeLogicalName("billtoaddress")]
		public Xrm.CustomerAddress customer_address_contracts_as_billing_address
		{
			get
			{
				return this.GetRelatedEntity<Xrm.CustomerAddress>("customer_address_contracts_as_billing_address", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.CustomerAddress>("customer_address_contracts_as_billing_address", "customer_address_contracts_as_billing_address", null, value);
			}
		}
		
		/// <summary>
		/// N:1, customer_address_contracts_as_service_address
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaName("customer_address_contracts_as_service_address")]
		[Microsoft.Xrm.Sdk.AttributeLogicalName("serviceaddress")]
		public Xrm.CustomerAddress customer_address_contracts_as_service_address
		{
			get
			{
				return this.GetRelatedEntity<Xrm.CustomerAddress>("customer_address_contracts_as_service_address", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.CustomerAddress>("customer_address_contracts_as_service_address", "customer_address_contracts_as_service_address", null, value);
			}
		}
		
		/// <summary>
		/// N:1, lk_contract_createdonbehalfby
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaName("lk_contract_createdonbehalfby")]
		[Microsoft.Xrm.Sdk.AttributeLogicalName("createdonbehalfby")]
		public Xrm.SystemUser lk_contract_createdonbehalfby
		{
			get
			{
				return this.GetRelatedEntity<Xrm.SystemUser>("lk_contract_createdonbehalfby", null);
			}
		}
		
		/// <summary>
		/// N:1, lk_contract_modifiedonbehalfby
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaName("lk_contract_modifiedonbehalfby")]
		[Microsoft.Xrm.Sdk.AttributeLogicalName("modifiedonbehalfby")]
		public Xrm.SystemUser lk_contract_modifiedonbehalfby
		{
			get
			{
				return this.GetRelatedEntity<Xrm.SystemUser>("lk_contract_modifiedonbehalfby", null);
			}
		}
		
		/// <summary>
		/// N:1, lk_contractbase_createdby
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaName("lk_contractbase_createdby")]
		[Microsoft.Xrm.Sdk.AttributeLogicalName("createdby")]
		public Xrm.SystemUser lk_contractbase_createdby
		{
			get
			{
				return this.GetRelatedEntity<Xrm.SystemUser>("lk_contractbase_createdby", null);
			}
		}
		
		/// <summary>
		/// N:1, lk_contractbase_modifiedby
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaName("lk_contractbase_modifiedby")]
		[Microsoft.Xrm.Sdk.AttributeLogicalName("modifiedby")]
		public Xrm.SystemUser lk_contractbase_modifiedby
		{
			get
			{
				return this.GetRelatedEntity<Xrm.SystemUser>("lk_contractbase_modifiedby", null);
			}
		}

		/// <summary>
		/// N:1, system_user_service_contracts
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaName("system_user_service_contracts")]
		[Microsoft.Xrm.Sdk.AttributeLogicalName("owninguser")]
		public Xrm.SystemUser system_user_service_contracts
		{
			get
			{
				return this.GetRelatedEntity<Xrm.SystemUser>("system_user_service_contracts", null);
			}
		}
		
		/// <summary>
		/// N:1, team_service_contracts
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaName("team_service_contracts")]
		[Microsoft.Xrm.Sdk.AttributeLogicalName("owningteam")]
		public Xrm.Team team_service_contracts
		{
			get
			{
				return this.GetRelatedEntity<Xrm.Team>("team_service_contracts", null);
			}
		}
		
		/// <summary>
		/// N:1, transactioncurrency_contract
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaName("transactioncurrency_contract")]
		[Microsoft.Xrm.Sdk.AttributeLogicalName("transactioncurrencyid")]
		public Xrm.TransactionCurrency transactioncurrency_contract
		{
			get
			{
				return this.GetRelatedEntity<Xrm.TransactionCurrency>("transactioncurrency_contract", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.TransactionCurrency>("transactioncurrency_contract", "transactioncurrency_contract", null, value);
			}
		}
		
		#endregion
	}
}
