namespace Xrm
{
	/// <summary>
	/// Create an invoice for products or services you have provided to a customer, or generate an invoice from an existing quote or order.
	/// </summary>
	[Microsoft.Xrm.Sdk.Client.EntityLogicalName("invoice")]
	[System.Data.Services.Common.DataServiceKeyAttribute("Id")]
	[System.Data.Services.IgnorePropertiesAttribute(new string[] {
			"Item",
			"Attributes",
			"EntityState",
			"FormattedValues",
			"RelatedEntities",
			"ExtensionData"})]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "5.0.9688.583")]
	[Microsoft.Xrm.Client.Metadata.Entity("InvoiceSet")]
	[System.Runtime.Serialization.DataContractAttribute()]
	public class Invoice : Microsoft.Xrm.Client.CrmEntity
	{
		public const string EntityLogicalName = "invoice";
		
		public const int EntityTypeCode = 1090;
		
		public Invoice() : 
				base(EntityLogicalName)
		{
		}
		
		/// <summary>
		/// Unique identifier of the account associated with the invoice.
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalName("accountid")]
		public Microsoft.Xrm.Client.CrmEntityReference AccountId
		{
			get
			{
				return ((Microsoft.Xrm.Client.CrmEntityReference)(this.GetAttributeValue<Microsoft.Xrm.Sdk.EntityReference>("accountid")));
			}
		}
		
		/// <summary>
		/// City for the billing address.
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalName("billto_city")]
		public string BillTo_City
		{
			get
			{
				return this.GetAttributeValue<string>("billto_city");
			}
			set
			{
				this.SetAttributeValue<string>("BillTo_City", "billto_city", value);
			}
		}
		
		/// <summary>
		/// Country or region for the billing address.
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalName("billto_country")]
		public string BillTo_Country
		{
			get
			{
				return this.GetAttributeValue<string>("billto_country");
			}
			set
			{
				this.SetAttributeValue<string>("BillTo_Country", "billto_country", value);
			}
		}
		
		/// <summary>
		/// Fax number associated with billing.
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalName("billto_fax")]
		public string BillTo_Fax
		{
			get
			{
				return this.GetAttributeValue<string>("billto_fax");
			}
			set
			{
				this.SetAttributeValue<string>("BillTo_Fax", "billto_fax", value);
			}
		}
		
		/// <summary>
		/// First line of the billing address.
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalName("billto_line1")]
		public string BillTo_Line1
		{
			get
			{
				return this.GetAttributeValue<string>("billto_line1");
			}
			set
			{
				this.SetAttributeValue<string>("BillTo_Line1", "billto_line1", value);
			}
		}
		
		/// <summary>
		/// Second line of the billing address.
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalName("billto_line2")]
		public string BillTo_Line2
		{
			get
			{
				return this.GetAttributeValue<string>("billto_line2");
			}
			set
			{
				this.SetAttributeValue<string>("BillTo_Line2", "billto_line2", value);
			}
		}
		
		/// <summary>
		/// Third line of the billing address.
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalName("billto_line3")]
		public string BillTo_Line3
		{
			get
			{
				return this.GetAttributeValue<string>("billto_line3");
			}
			set
			{
				this.SetAttributeValue<string>("BillTo_Line3", "billto_line3", value);
			}
		}
		
		/// <summary>
		/// Alternate or other name associated with billing.
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalName("billto_name")]
		public string BillTo_Name
		{
			get
			{
				return this.GetAttributeValue<string>("billto_name");
			}
			set
			{
				this.SetAttributeValue<string>("BillTo_Name", "billto_name", value);
			}
		}
		
		/// <summary>
		/// ZIP Code or postal code for the billing address.
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalName("billto_postalcode")]
		public string BillTo_PostalCode
		{
			get
			{
				return this.GetAttributeValue<string>("billto_postalcode");
			}
			set
			{
				this.SetAttributeValue<string>("BillTo_PostalCode", "billto_postalcode", value);
			}
		}
		
		/// <summary>
		/// State or province for the billing address.
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalName("billto_stateorprovince")]
		public string BillTo_StateOrProvince
		{
			get
			{
				return this.GetAttributeValue<string>("billto_stateorprovince");
			}
			set
			{
				this.SetAttributeValue<string>("BillTo_StateOrProvince", "billto_stateorprovince", value);
			}
		}
		
		/// <summary>
		/// Main phone number associated with billing.
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalName("billto_telephone")]
		public string BillTo_Telephone
		{
			get
			{
				return this.GetAttributeValue<string>("billto_telephone");
			}
			set
			{
				this.SetAttributeValue<string>("BillTo_Telephone", "billto_telephone", value);
			}
		}
		
		/// <summary>
		/// Unique identifier of the contact associated with the invoice.
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalName("contactid")]
		public Microsoft.Xrm.Client.CrmEntityReference ContactId
		{
			get
			{
				return ((Microsoft.Xrm.Client.CrmEntityReference)(this.GetAttributeValue<Microsoft.Xrm.Sdk.EntityReference>("contactid")));
			}
		}
		
		/// <summary>
		/// Shows who created the record.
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
		/// Shows the date and time when the record was created. The date and time are displayed in the time zone selected in Microsoft Dynamics 365 options.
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
		/// Shows who created the record on behalf of another user.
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
		/// Unique identifier of the account or contact with whom the invoice is associated.
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalName("customerid")]
		public Microsoft.Xrm.Client.CrmEntityReference CustomerId
		{
			get
			{
				return ((Microsoft.Xrm.Client.CrmEntityReference)(this.GetAttributeValue<Microsoft.Xrm.Sdk.EntityReference>("customerid")));
			}
			set
			{
				this.SetAttributeValue<Microsoft.Xrm.Sdk.EntityReference>("CustomerId", "customerid", value);
			}
		}
		
		/// <summary>
		/// Enter the date that the invoice was shipped to or delivered to the customer for tracking purposes.
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalName("datedelivered")]
		public System.Nullable<System.DateTime> DateDelivered
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<System.DateTime>>("datedelivered");
			}
			set
			{
				this.SetAttributeValue<System.Nullable<System.DateTime>>("DateDelivered", "datedelivered", value);
			}
		}
		
		/// <summary>
		/// Type additional information to describe the invoice, such as the products or services you provided.
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalName("description")]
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
		
		/// <summary>
		/// Type the invoice discount amount to apply to the invoice.
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalName("discountamount")]
		public System.Nullable<decimal> DiscountAmount
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<decimal>>("discountamount");
			}
			set
			{
				this.SetAttributeValue<Microsoft.Xrm.Sdk.Money>("DiscountAmount", "discountamount", value);
			}
		}
		
		/// <summary>
		/// Shows the Discount Amount converted to the system's default currency.
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalName("discountamount_base")]
		public System.Nullable<decimal> DiscountAmount_Base
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<decimal>>("discountamount_base");
			}
		}
		
		/// <summary>
		/// Type a percentage the invoice amount discounted to enforcing discounting rules.
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalName("discountpercentage")]
		public System.Nullable<decimal> DiscountPercentage
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<decimal>>("discountpercentage");
			}
			set
			{
				this.SetAttributeValue<System.Nullable<decimal>>("DiscountPercentage", "discountpercentage", value);
			}
		}
		
		/// <summary>
		/// Last date for payment of the invoice.
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalName("duedate")]
		public System.Nullable<System.DateTime> DueDate
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<System.DateTime>>("duedate");
			}
			set
			{
				this.SetAttributeValue<System.Nullable<System.DateTime>>("DueDate", "duedate", value);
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
		/// Type a freight charge to be applied to the invoice, if relevant.
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalName("freightamount")]
		public System.Nullable<decimal> FreightAmount
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<decimal>>("freightamount");
			}
			set
			{
				this.SetAttributeValue<Microsoft.Xrm.Sdk.Money>("FreightAmount", "freightamount", value);
			}
		}
		
		/// <summary>
		/// Shows the Freight Amount converted to the system's default currency.
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalName("freightamount_base")]
		public System.Nullable<decimal> FreightAmount_Base
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<decimal>>("freightamount_base");
			}
		}
		
		/// <summary>
		/// Sequence number of the import that created this record.
		/// </summary>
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
		
		/// <summary>
		/// Invoice identifier.
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalName("invoiceid")]
		public System.Nullable<System.Guid> InvoiceId
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<System.Guid>>("invoiceid");
			}
			set
			{
				this.SetPrimaryIdAttributeValue<System.Nullable<System.Guid>>("InvoiceId", "invoiceid", value);
			}
		}
		
		[Microsoft.Xrm.Sdk.AttributeLogicalName("invoiceid")]
		public override System.Guid Id
		{
			get
			{
				return base.Id;
			}
			set
			{
				this.InvoiceId = value;
			}
		}
		
		/// <summary>
		/// Unique invoice number for tracking and reference.
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalName("invoicenumber")]
		public string InvoiceNumber
		{
			get
			{
				return this.GetAttributeValue<string>("invoicenumber");
			}
			set
			{
				this.SetAttributeValue<string>("InvoiceNumber", "invoicenumber", value);
			}
		}
		
		/// <summary>
		/// Shows whether the invoice prices are locked. This field can't be edited.
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalName("ispricelocked")]
		public System.Nullable<bool> IsPriceLocked
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<bool>>("ispricelocked");
			}
		}
		
		/// <summary>
		/// Shows when the record was last sent to Microsoft Dynamics 365 Project Service Automation or Microsoft Dynamics 365 Field Service. The system uses this data internally.
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalName("lastbackofficesubmit")]
		public System.Nullable<System.DateTime> LastBackofficeSubmit
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<System.DateTime>>("lastbackofficesubmit");
			}
			set
			{
				this.SetAttributeValue<System.Nullable<System.DateTime>>("LastBackofficeSubmit", "lastbackofficesubmit", value);
			}
		}
		
		/// <summary>
		/// Shows who last updated the record.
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
		/// Shows the date and time when the record was last modified. The date and time are displayed in the time zone selected in Microsoft Dynamics 365 options.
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
		/// Shows who last updated the record on behalf of another user.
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
		/// Type a descriptive name for the invoice.
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalName("name")]
		public string Name
		{
			get
			{
				return this.GetAttributeValue<string>("name");
			}
			set
			{
				this.SetAttributeValue<string>("Name", "name", value);
			}
		}
		
		/// <summary>
		/// Unique identifier of the associated opportunity.
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalName("opportunityid")]
		public Microsoft.Xrm.Client.CrmEntityReference OpportunityId
		{
			get
			{
				return ((Microsoft.Xrm.Client.CrmEntityReference)(this.GetAttributeValue<Microsoft.Xrm.Sdk.EntityReference>("opportunityid")));
			}
			set
			{
				this.SetAttributeValue<Microsoft.Xrm.Sdk.EntityReference>("OpportunityId", "opportunityid", value);
			}
		}
		
		/// <summary>
		/// Date and time that the record was migrated.
		/// </summary>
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
		
		/// <summary>
		/// Select the record owner, either an individual or a team. Owners can view and edit records they own.
		/// </summary>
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
		
		/// <summary>
		/// Unique identifier for the business unit that owns the record
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalName("owningbusinessunit")]
		public Microsoft.Xrm.Client.CrmEntityReference OwningBusinessUnit
		{
			get
			{
				return ((Microsoft.Xrm.Client.CrmEntityReference)(this.GetAttributeValue<Microsoft.Xrm.Sdk.EntityReference>("owningbusinessunit")));
			}
		}
		
		/// <summary>
		/// Unique identifier for the team that owns the record.
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalName("owningteam")]
		public Microsoft.Xrm.Client.CrmEntityReference OwningTeam
		{
			get
			{
				return ((Microsoft.Xrm.Client.CrmEntityReference)(this.GetAttributeValue<Microsoft.Xrm.Sdk.EntityReference>("owningteam")));
			}
		}
		
		/// <summary>
		/// Unique identifier for the user that owns the record.
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalName("owninguser")]
		public Microsoft.Xrm.Client.CrmEntityReference OwningUser
		{
			get
			{
				return ((Microsoft.Xrm.Client.CrmEntityReference)(this.GetAttributeValue<Microsoft.Xrm.Sdk.EntityReference>("owninguser")));
			}
		}
		
		/// <summary>
		/// Select the invoice payment terms, such as Due on receipt, Net 15, or Net 30.
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalName("paymenttermscode")]
		public System.Nullable<int> PaymentTermsCode
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<int>>("paymenttermscode");
			}
			set
			{
				this.SetAttributeValue<Microsoft.Xrm.Sdk.OptionSetValue>("PaymentTermsCode", "paymenttermscode", value);
			}
		}
		
		/// <summary>
		/// Choose the price list associated with this record to make sure the product associated with the record is offered, and to determine the correct currency and pricing for the product on the active record.
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalName("pricelevelid")]
		public Microsoft.Xrm.Client.CrmEntityReference PriceLevelId
		{
			get
			{
				return ((Microsoft.Xrm.Client.CrmEntityReference)(this.GetAttributeValue<Microsoft.Xrm.Sdk.EntityReference>("pricelevelid")));
			}
			set
			{
				this.SetAttributeValue<Microsoft.Xrm.Sdk.EntityReference>("PriceLevelId", "pricelevelid", value);
			}
		}
		
		/// <summary>
		/// Shows pricing error codes, if any.
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalName("pricingerrorcode")]
		public System.Nullable<int> PricingErrorCode
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<int>>("pricingerrorcode");
			}
			set
			{
				this.SetAttributeValue<Microsoft.Xrm.Sdk.OptionSetValue>("PricingErrorCode", "pricingerrorcode", value);
			}
		}
		
		/// <summary>
		/// Select the priority of the invoice for follow-up.
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalName("prioritycode")]
		public System.Nullable<int> PriorityCode
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<int>>("prioritycode");
			}
			set
			{
				this.SetAttributeValue<Microsoft.Xrm.Sdk.OptionSetValue>("PriorityCode", "prioritycode", value);
			}
		}
		
		/// <summary>
		/// Choose the sales order that the invoice was generated from, if applicable.
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalName("salesorderid")]
		public Microsoft.Xrm.Client.CrmEntityReference SalesOrderId
		{
			get
			{
				return ((Microsoft.Xrm.Client.CrmEntityReference)(this.GetAttributeValue<Microsoft.Xrm.Sdk.EntityReference>("salesorderid")));
			}
			set
			{
				this.SetAttributeValue<Microsoft.Xrm.Sdk.EntityReference>("SalesOrderId", "salesorderid", value);
			}
		}
		
		/// <summary>
		/// Select the shipping method for the invoice.
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalName("shippingmethodcode")]
		public System.Nullable<int> ShippingMethodCode
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<int>>("shippingmethodcode");
			}
			set
			{
				this.SetAttributeValue<Microsoft.Xrm.Sdk.OptionSetValue>("ShippingMethodCode", "shippingmethodcode", value);
			}
		}
		
		/// <summary>
		/// City for the shipping address.
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalName("shipto_city")]
		public string ShipTo_City
		{
			get
			{
				return this.GetAttributeValue<string>("shipto_city");
			}
			set
			{
				this.SetAttributeValue<string>("ShipTo_City", "shipto_city", value);
			}
		}
		
		/// <summary>
		/// Country or region for the shipping address.
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalName("shipto_country")]
		public string ShipTo_Country
		{
			get
			{
				return this.GetAttributeValue<string>("shipto_country");
			}
			set
			{
				this.SetAttributeValue<string>("ShipTo_Country", "shipto_country", value);
			}
		}
		
		/// <summary>
		/// Fax number associated with the shipping address.
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalName("shipto_fax")]
		public string ShipTo_Fax
		{
			get
			{
				return this.GetAttributeValue<string>("shipto_fax");
			}
			set
			{
				this.SetAttributeValue<string>("ShipTo_Fax", "shipto_fax", value);
			}
		}
		
		/// <summary>
		/// Select the freight terms for the shipping address so that shipping orders process correctly.
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalName("shipto_freighttermscode")]
		public System.Nullable<int> ShipTo_FreightTermsCode
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<int>>("shipto_freighttermscode");
			}
			set
			{
				this.SetAttributeValue<Microsoft.Xrm.Sdk.OptionSetValue>("ShipTo_FreightTermsCode", "shipto_freighttermscode", value);
			}
		}
		
		/// <summary>
		/// First line of the shipping address.
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalName("shipto_line1")]
		public string ShipTo_Line1
		{
			get
			{
				return this.GetAttributeValue<string>("shipto_line1");
			}
			set
			{
				this.SetAttributeValue<string>("ShipTo_Line1", "shipto_line1", value);
			}
		}
		
		/// <summary>
		/// Second line of the shipping address.
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalName("shipto_line2")]
		public string ShipTo_Line2
		{
			get
			{
				return this.GetAttributeValue<string>("shipto_line2");
			}
			set
			{
				this.SetAttributeValue<string>("ShipTo_Line2", "shipto_line2", value);
			}
		}
		
		/// <summary>
		/// Third line of the shipping address.
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalName("shipto_line3")]
		public string ShipTo_Line3
		{
			get
			{
				return this.GetAttributeValue<string>("shipto_line3");
			}
			set
			{
				this.SetAttributeValue<string>("ShipTo_Line3", "shipto_line3", value);
			}
		}
		
		/// <summary>
		/// Name of the recipient for the invoice. Default is the customer name from the invoice.
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalName("shipto_name")]
		public string ShipTo_Name
		{
			get
			{
				return this.GetAttributeValue<string>("shipto_name");
			}
			set
			{
				this.SetAttributeValue<string>("ShipTo_Name", "shipto_name", value);
			}
		}
		
		/// <summary>
		/// ZIP Code or postal code of the recipient for the invoice.
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalName("shipto_postalcode")]
		public string ShipTo_PostalCode
		{
			get
			{
				return this.GetAttributeValue<string>("shipto_postalcode");
			}
			set
			{
				this.SetAttributeValue<string>("ShipTo_PostalCode", "shipto_postalcode", value);
			}
		}
		
		/// <summary>
		/// State or province for the shipping address.
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalName("shipto_stateorprovince")]
		public string ShipTo_StateOrProvince
		{
			get
			{
				return this.GetAttributeValue<string>("shipto_stateorprovince");
			}
			set
			{
				this.SetAttributeValue<string>("ShipTo_StateOrProvince", "shipto_stateorprovince", value);
			}
		}
		
		/// <summary>
		/// Main phone number for the recipient of the invoice.
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalName("shipto_telephone")]
		public string ShipTo_Telephone
		{
			get
			{
				return this.GetAttributeValue<string>("shipto_telephone");
			}
			set
			{
				this.SetAttributeValue<string>("ShipTo_Telephone", "shipto_telephone", value);
			}
		}
		
		/// <summary>
		/// Shows whether the invoice is Active, Complete, or Canceled. Complete and Canceled are read-only and can't be edited.
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalName("statecode")]
		public System.Nullable<int> StateCode
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<int>>("statecode");
			}
		}
		
		/// <summary>
		/// Select the invoice's status.
		/// </summary>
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
		/// Shows the total of the detail amounts in the invoice for all products, sales tax, and freight.
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalName("totalamount")]
		public System.Nullable<decimal> TotalAmount
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<decimal>>("totalamount");
			}
		}
		
		/// <summary>
		/// Shows the Total Amount converted to the system's default currency.
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalName("totalamount_base")]
		public System.Nullable<decimal> TotalAmount_Base
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<decimal>>("totalamount_base");
			}
		}
		
		/// <summary>
		/// Shows the total amount due, minus any freight charges.
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalName("totalamountlessfreight")]
		public System.Nullable<decimal> TotalAmountLessFreight
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<decimal>>("totalamountlessfreight");
			}
		}
		
		/// <summary>
		/// Shows the totalamountlessfreight expressed in the system's default currency.
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalName("totalamountlessfreight_base")]
		public System.Nullable<decimal> TotalAmountLessFreight_Base
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<decimal>>("totalamountlessfreight_base");
			}
		}
		
		/// <summary>
		/// Shows the total of the manual and/or volume discounts for the invoice. This field is read-only.
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalName("totaldiscountamount")]
		public System.Nullable<decimal> TotalDiscountAmount
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<decimal>>("totaldiscountamount");
			}
		}
		
		/// <summary>
		/// Shows the value of the totaldiscountamount field converted to the system's default base currency.
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalName("totaldiscountamount_base")]
		public System.Nullable<decimal> TotalDiscountAmount_Base
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<decimal>>("totaldiscountamount_base");
			}
		}
		
		/// <summary>
		/// Shows the sum of the detail amounts in the invoice for all products. This field is read-only.
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalName("totallineitemamount")]
		public System.Nullable<decimal> TotalLineItemAmount
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<decimal>>("totallineitemamount");
			}
		}
		
		/// <summary>
		/// Shows the value of the totallineitemamount field converted to the system's default base currency.
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalName("totallineitemamount_base")]
		public System.Nullable<decimal> TotalLineItemAmount_Base
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<decimal>>("totallineitemamount_base");
			}
		}
		
		/// <summary>
		/// Shows the sum of the quote detail level discounts in the invoice.
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalName("totallineitemdiscountamount")]
		public System.Nullable<decimal> TotalLineItemDiscountAmount
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<decimal>>("totallineitemdiscountamount");
			}
		}
		
		/// <summary>
		/// Shows the value of the totallineitemdiscountamount field converted to the system's default base currency.
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalName("totallineitemdiscountamount_base")]
		public System.Nullable<decimal> TotalLineItemDiscountAmount_Base
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<decimal>>("totallineitemdiscountamount_base");
			}
		}
		
		/// <summary>
		/// Shows the total tax on the invoice. This field is read-only.
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalName("totaltax")]
		public System.Nullable<decimal> TotalTax
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<decimal>>("totaltax");
			}
		}
		
		/// <summary>
		/// Shows the sum of the totaltax fields of the invoice detail records in the system's default currency.
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalName("totaltax_base")]
		public System.Nullable<decimal> TotalTax_Base
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<decimal>>("totaltax_base");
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
		/// Version number of the invoice.
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalName("versionnumber")]
		public System.Nullable<long> VersionNumber
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<long>>("versionnumber");
			}
		}
		
		/// <summary>
		/// Select whether the customer will pick up the shipment, if applicable.
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalName("willcall")]
		public System.Nullable<bool> WillCall
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<bool>>("willcall");
			}
			set
			{
				this.SetAttributeValue<System.Nullable<bool>>("WillCall", "willcall", value);
			}
		}
		
		/// <summary>
		/// Activity Party displayed when used in a relationship where SchemaName is invoice_activity_parties
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaName("invoice_activity_parties")]
		public System.Collections.Generic.IEnumerable<Xrm.ActivityParty> invoice_activity_parties
		{
			get
			{
				return this.GetRelatedEntities<Xrm.ActivityParty>("invoice_activity_parties", null);
			}
			set
			{
				this.SetRelatedEntities<Xrm.ActivityParty>("invoice_activity_parties", "invoice_activity_parties", null, value);
			}
		}
		
		/// <summary>
		/// ActivityPointer displayed when used in a relationship where SchemaName is Invoice_ActivityPointers
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaName("Invoice_ActivityPointers")]
		public System.Collections.Generic.IEnumerable<Xrm.ActivityPointer> Invoice_ActivityPointers
		{
			get
			{
				return this.GetRelatedEntities<Xrm.ActivityPointer>("Invoice_ActivityPointers", null);
			}
			set
			{
				this.SetRelatedEntities<Xrm.ActivityPointer>("Invoice_ActivityPointers", "Invoice_ActivityPointers", null, value);
			}
		}
		
		/// <summary>
		/// Annotation displayed when used in a relationship where SchemaName is Invoice_Annotation
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaName("Invoice_Annotation")]
		public System.Collections.Generic.IEnumerable<Xrm.Annotation> Invoice_Annotation
		{
			get
			{
				return this.GetRelatedEntities<Xrm.Annotation>("Invoice_Annotation", null);
			}
			set
			{
				this.SetRelatedEntities<Xrm.Annotation>("Invoice_Annotation", "Invoice_Annotation", null, value);
			}
		}
		
		/// <summary>
		/// Appointment displayed when used in a relationship where SchemaName is Invoice_Appointments
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaName("Invoice_Appointments")]
		public System.Collections.Generic.IEnumerable<Xrm.Appointment> Invoice_Appointments
		{
			get
			{
				return this.GetRelatedEntities<Xrm.Appointment>("Invoice_Appointments", null);
			}
			set
			{
				this.SetRelatedEntities<Xrm.Appointment>("Invoice_Appointments", "Invoice_Appointments", null, value);
			}
		}
		
		/// <summary>
		/// AsyncOperation displayed when used in a relationship where SchemaName is Invoice_AsyncOperations
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaName("Invoice_AsyncOperations")]
		public System.Collections.Generic.IEnumerable<Xrm.AsyncOperation> Invoice_AsyncOperations
		{
			get
			{
				return this.GetRelatedEntities<Xrm.AsyncOperation>("Invoice_AsyncOperations", null);
			}
			set
			{
				this.SetRelatedEntities<Xrm.AsyncOperation>("Invoice_AsyncOperations", "Invoice_AsyncOperations", null, value);
			}
		}
		
		/// <summary>
		/// BulkDeleteFailure displayed when used in a relationship where SchemaName is Invoice_BulkDeleteFailures
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaName("Invoice_BulkDeleteFailures")]
		public System.Collections.Generic.IEnumerable<Xrm.BulkDeleteFailure> Invoice_BulkDeleteFailures
		{
			get
			{
				return this.GetRelatedEntities<Xrm.BulkDeleteFailure>("Invoice_BulkDeleteFailures", null);
			}
			set
			{
				this.SetRelatedEntities<Xrm.BulkDeleteFailure>("Invoice_BulkDeleteFailures", "Invoice_BulkDeleteFailures", null, value);
			}
		}
		
		/// <summary>
		/// Connection displayed when used in a relationship where SchemaName is invoice_connections1
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaName("invoice_connections1")]
		public System.Collections.Generic.IEnumerable<Xrm.Connection> invoice_connections1
		{
			get
			{
				return this.GetRelatedEntities<Xrm.Connection>("invoice_connections1", null);
			}
			set
			{
				this.SetRelatedEntities<Xrm.Connection>("invoice_connections1", "invoice_connections1", null, value);
			}
		}
		
		/// <summary>
		/// Connection displayed when used in a relationship where SchemaName is invoice_connections2
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaName("invoice_connections2")]
		public System.Collections.Generic.IEnumerable<Xrm.Connection> invoice_connections2
		{
			get
			{
				return this.GetRelatedEntities<Xrm.Connection>("invoice_connections2", null);
			}
			set
			{
				this.SetRelatedEntities<Xrm.Connection>("invoice_connections2", "invoice_connections2", null, value);
			}
		}
		
		/// <summary>
		/// InvoiceDetail displayed when used in a relationship where SchemaName is invoice_details
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaName("invoice_details")]
		public System.Collections.Generic.IEnumerable<Xrm.InvoiceDetail> invoice_details
		{
			get
			{
				return this.GetRelatedEntities<Xrm.InvoiceDetail>("invoice_details", null);
			}
			set
			{
				this.SetRelatedEntities<Xrm.InvoiceDetail>("invoice_details", "invoice_details", null, value);
			}
		}
		
		/// <summary>
		/// Email displayed when used in a relationship where SchemaName is Invoice_Emails
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaName("Invoice_Emails")]
		public System.Collections.Generic.IEnumerable<Xrm.Email> Invoice_Emails
		{
			get
			{
				return this.GetRelatedEntities<Xrm.Email>("Invoice_Emails", null);
			}
			set
			{
				this.SetRelatedEntities<Xrm.Email>("Invoice_Emails", "Invoice_Emails", null, value);
			}
		}
		
		/// <summary>
		/// Fax displayed when used in a relationship where SchemaName is Invoice_Faxes
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaName("Invoice_Faxes")]
		public System.Collections.Generic.IEnumerable<Xrm.Fax> Invoice_Faxes
		{
			get
			{
				return this.GetRelatedEntities<Xrm.Fax>("Invoice_Faxes", null);
			}
			set
			{
				this.SetRelatedEntities<Xrm.Fax>("Invoice_Faxes", "Invoice_Faxes", null, value);
			}
		}
		
		/// <summary>
		/// Letter displayed when used in a relationship where SchemaName is Invoice_Letters
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaName("Invoice_Letters")]
		public System.Collections.Generic.IEnumerable<Xrm.Letter> Invoice_Letters
		{
			get
			{
				return this.GetRelatedEntities<Xrm.Letter>("Invoice_Letters", null);
			}
			set
			{
				this.SetRelatedEntities<Xrm.Letter>("Invoice_Letters", "Invoice_Letters", null, value);
			}
		}
		
		/// <summary>
		/// PhoneCall displayed when used in a relationship where SchemaName is Invoice_Phonecalls
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaName("Invoice_Phonecalls")]
		public System.Collections.Generic.IEnumerable<Xrm.PhoneCall> Invoice_Phonecalls
		{
			get
			{
				return this.GetRelatedEntities<Xrm.PhoneCall>("Invoice_Phonecalls", null);
			}
			set
			{
				this.SetRelatedEntities<Xrm.PhoneCall>("Invoice_Phonecalls", "Invoice_Phonecalls", null, value);
			}
		}
		
		/// <summary>
		/// PrincipalObjectAttributeAccess displayed when used in a relationship where SchemaName is invoice_principalobjectattributeaccess
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaName("invoice_principalobjectattributeaccess")]
		public System.Collections.Generic.IEnumerable<Xrm.PrincipalObjectAttributeAccess> invoice_principalobjectattributeaccess
		{
			get
			{
				return this.GetRelatedEntities<Xrm.PrincipalObjectAttributeAccess>("invoice_principalobjectattributeaccess", null);
			}
			set
			{
				this.SetRelatedEntities<Xrm.PrincipalObjectAttributeAccess>("invoice_principalobjectattributeaccess", "invoice_principalobjectattributeaccess", null, value);
			}
		}
		
		/// <summary>
		/// ProcessSession displayed when used in a relationship where SchemaName is Invoice_ProcessSessions
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaName("Invoice_ProcessSessions")]
		public System.Collections.Generic.IEnumerable<Xrm.ProcessSession> Invoice_ProcessSessions
		{
			get
			{
				return this.GetRelatedEntities<Xrm.ProcessSession>("Invoice_ProcessSessions", null);
			}
			set
			{
				this.SetRelatedEntities<Xrm.ProcessSession>("Invoice_ProcessSessions", "Invoice_ProcessSessions", null, value);
			}
		}
		
		/// <summary>
		/// RecurringAppointmentMaster displayed when used in a relationship where SchemaName is Invoice_RecurringAppointmentMasters
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaName("Invoice_RecurringAppointmentMasters")]
		public System.Collections.Generic.IEnumerable<Xrm.RecurringAppointmentMaster> Invoice_RecurringAppointmentMasters
		{
			get
			{
				return this.GetRelatedEntities<Xrm.RecurringAppointmentMaster>("Invoice_RecurringAppointmentMasters", null);
			}
			set
			{
				this.SetRelatedEntities<Xrm.RecurringAppointmentMaster>("Invoice_RecurringAppointmentMasters", "Invoice_RecurringAppointmentMasters", null, value);
			}
		}
		
		/// <summary>
		/// ServiceAppointment displayed when used in a relationship where SchemaName is Invoice_ServiceAppointments
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaName("Invoice_ServiceAppointments")]
		public System.Collections.Generic.IEnumerable<Xrm.ServiceAppointment> Invoice_ServiceAppointments
		{
			get
			{
				return this.GetRelatedEntities<Xrm.ServiceAppointment>("Invoice_ServiceAppointments", null);
			}
			set
			{
				this.SetRelatedEntities<Xrm.ServiceAppointment>("Invoice_ServiceAppointments", "Invoice_ServiceAppointments", null, value);
			}
		}
		
		/// <summary>
		/// Task displayed when used in a relationship where SchemaName is Invoice_Tasks
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaName("Invoice_Tasks")]
		public System.Collections.Generic.IEnumerable<Xrm.Task> Invoice_Tasks
		{
			get
			{
				return this.GetRelatedEntities<Xrm.Task>("Invoice_Tasks", null);
			}
			set
			{
				this.SetRelatedEntities<Xrm.Task>("Invoice_Tasks", "Invoice_Tasks", null, value);
			}
		}
		
		/// <summary>
		/// UserEntityInstanceData displayed when used in a relationship where SchemaName is userentityinstancedata_invoice
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaName("userentityinstancedata_invoice")]
		public System.Collections.Generic.IEnumerable<Xrm.UserEntityInstanceData> userentityinstancedata_invoice
		{
			get
			{
				return this.GetRelatedEntities<Xrm.UserEntityInstanceData>("userentityinstancedata_invoice", null);
			}
			set
			{
				this.SetRelatedEntities<Xrm.UserEntityInstanceData>("userentityinstancedata_invoice", "userentityinstancedata_invoice", null, value);
			}
		}
		
		/// <summary>
		/// Contact displayed when used in a relationship where SchemaName is contactinvoices_association
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaName("contactinvoices_association")]
		public System.Collections.Generic.IEnumerable<Xrm.Contact> contactinvoices_association
		{
			get
			{
				return this.GetRelatedEntities<Xrm.Contact>("contactinvoices_association", null);
			}
			set
			{
				this.SetRelatedEntities<Xrm.Contact>("contactinvoices_association", "contactinvoices_association", null, value);
			}
		}
		
		/// <summary>
		/// BusinessUnit displayed when used in a relationship where SchemaName is business_unit_invoices
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalName("owningbusinessunit")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaName("business_unit_invoices")]
		public Xrm.BusinessUnit business_unit_invoices
		{
			get
			{
				return this.GetRelatedEntity<Xrm.BusinessUnit>("business_unit_invoices", null);
			}
		}
		
		/// <summary>
		/// Account displayed when used in a relationship where SchemaName is invoice_customer_accounts
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalName("customerid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaName("invoice_customer_accounts")]
		public Xrm.Account invoice_customer_accounts
		{
			get
			{
				return this.GetRelatedEntity<Xrm.Account>("invoice_customer_accounts", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.Account>("invoice_customer_accounts", "invoice_customer_accounts", null, value);
			}
		}
		
		/// <summary>
		/// Contact displayed when used in a relationship where SchemaName is invoice_customer_contacts
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalName("customerid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaName("invoice_customer_contacts")]
		public Xrm.Contact invoice_customer_contacts
		{
			get
			{
				return this.GetRelatedEntity<Xrm.Contact>("invoice_customer_contacts", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.Contact>("invoice_customer_contacts", "invoice_customer_contacts", null, value);
			}
		}
		
		/// <summary>
		/// SystemUser displayed when used in a relationship where SchemaName is lk_invoice_createdonbehalfby
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalName("createdonbehalfby")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaName("lk_invoice_createdonbehalfby")]
		public Xrm.SystemUser lk_invoice_createdonbehalfby
		{
			get
			{
				return this.GetRelatedEntity<Xrm.SystemUser>("lk_invoice_createdonbehalfby", null);
			}
		}
		
		/// <summary>
		/// SystemUser displayed when used in a relationship where SchemaName is lk_invoice_modifiedonbehalfby
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalName("modifiedonbehalfby")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaName("lk_invoice_modifiedonbehalfby")]
		public Xrm.SystemUser lk_invoice_modifiedonbehalfby
		{
			get
			{
				return this.GetRelatedEntity<Xrm.SystemUser>("lk_invoice_modifiedonbehalfby", null);
			}
		}
		
		/// <summary>
		/// SystemUser displayed when used in a relationship where SchemaName is lk_invoicebase_createdby
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalName("createdby")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaName("lk_invoicebase_createdby")]
		public Xrm.SystemUser lk_invoicebase_createdby
		{
			get
			{
				return this.GetRelatedEntity<Xrm.SystemUser>("lk_invoicebase_createdby", null);
			}
		}
		
		/// <summary>
		/// SystemUser displayed when used in a relationship where SchemaName is lk_invoicebase_modifiedby
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalName("modifiedby")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaName("lk_invoicebase_modifiedby")]
		public Xrm.SystemUser lk_invoicebase_modifiedby
		{
			get
			{
				return this.GetRelatedEntity<Xrm.SystemUser>("lk_invoicebase_modifiedby", null);
			}
		}
		
		/// <summary>
		/// Opportunity displayed when used in a relationship where SchemaName is opportunity_invoices
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaName("opportunity_invoices")]
		[Microsoft.Xrm.Sdk.AttributeLogicalName("opportunityid")]
		public Xrm.Opportunity opportunity_invoices
		{
			get
			{
				return this.GetRelatedEntity<Xrm.Opportunity>("opportunity_invoices", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.Opportunity>("opportunity_invoices", "opportunity_invoices", null, value);
			}
		}
		
		/// <summary>
		/// SalesOrder displayed when used in a relationship where SchemaName is order_invoices
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalName("salesorderid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaName("order_invoices")]
		public Xrm.SalesOrder order_invoices
		{
			get
			{
				return this.GetRelatedEntity<Xrm.SalesOrder>("order_invoices", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.SalesOrder>("order_invoices", "order_invoices", null, value);
			}
		}
		
		/// <summary>
		/// PriceLevel displayed when used in a relationship where SchemaName is price_level_invoices
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalName("pricelevelid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaName("price_level_invoices")]
		public Xrm.PriceLevel price_level_invoices
		{
			get
			{
				return this.GetRelatedEntity<Xrm.PriceLevel>("price_level_invoices", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.PriceLevel>("price_level_invoices", "price_level_invoices", null, value);
			}
		}
		
		/// <summary>
		/// SystemUser displayed when used in a relationship where SchemaName is system_user_invoices
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalName("owninguser")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaName("system_user_invoices")]
		public Xrm.SystemUser system_user_invoices
		{
			get
			{
				return this.GetRelatedEntity<Xrm.SystemUser>("system_user_invoices", null);
			}
		}
		
		/// <summary>
		/// Team displayed when used in a relationship where SchemaName is team_invoices
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalName("owningteam")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaName("team_invoices")]
		public Xrm.Team team_invoices
		{
			get
			{
				return this.GetRelatedEntity<Xrm.Team>("team_invoices", null);
			}
		}
		
		/// <summary>
		/// TransactionCurrency displayed when used in a relationship where SchemaName is transactioncurrency_invoice
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalName("transactioncurrencyid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaName("transactioncurrency_invoice")]
		public Xrm.TransactionCurrency transactioncurrency_invoice
		{
			get
			{
				return this.GetRelatedEntity<Xrm.TransactionCurrency>("transactioncurrency_invoice", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.TransactionCurrency>("transactioncurrency_invoice", "transactioncurrency_invoice", null, value);
			}
		}
	}
}
