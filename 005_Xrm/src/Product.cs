using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.Services;
using System.Data.Services.Common;
using System.Data.Services.Client;
using System.Linq;
using System.Runtime.Serialization;
using System.CodeDom.Compiler;
using Microsoft.Xrm.Sdk;
using Microsoft.Xrm.Sdk.Client;
using Microsoft.Xrm.Sdk.Messages;
using Microsoft.Xrm.Sdk.Query;
using Microsoft.Xrm.Client;
using Microsoft.Xrm.Client.Metadata;


#region Entities

#region Product

namespace Xrm
{
	/// <summary>
	/// Products are goods or services that your organization sells, such as computers and accounting services.
	/// </summary>
	[DataServiceKey("Id"), EntityLogicalName("product"), GeneratedCode("CrmSvcUtil", "5.0.9688.583")]
	[DataContract, IgnoreProperties("Item", "Attributes", "EntityState", "FormattedValues", "RelatedEntities", "ExtensionData")]
	[Entity("ProductSet")]
	public class Product: CrmEntity
	{
	
		/// <summary>
		/// The base constructor receives the "product" logical name, so every new instance is tied
		/// to that entity before any attribute is set. The class attributes make Id the
		/// data-service key, publish the records under "ProductSet", and hide the listed base
		/// members from the data service.
		/// </summary>
		public Product() : 
				base(EntityLogicalName)
		{
		}
		
		/// <summary>
		/// This must match the EntityLogicalName attribute on the class and the logical name on the
		/// server. The constructor passes it to the base, so a mismatch would bind new records to a
		/// different entity.
		/// </summary>
		public const string EntityLogicalName = "product";
	
		public const int EntityTypeCode = 1024;
	
		#region Attributes

		/// <summary>
		/// Unique identifier of the user who created the record.
		/// </summary>
		[AttributeLogicalName("createdby")]
		public CrmEntityReference  CreatedBy
		{
			get
			{
				// A lookup that is not set comes back as null and stays null through the cast.
				// This property has no setter, so a change to the creator cannot be staged through
				// this type.
				return ((CrmEntityReference)(GetAttributeValue<EntityReference>("createdby")));
			}
		}
		
		/// <summary>
		/// Date and time when the record was created.
		/// </summary>
		[AttributeLogicalName("createdon")]
		public System.Nullable<System.DateTime> CreatedOn
		{
			get
			{
				return GetAttributeValue<System.Nullable<System.DateTime>>("createdon");
			}
		}
		
		/// <summary>
		/// Unique identifier of the delegate user who created the record.
		/// </summary>
		[AttributeLogicalName("createdonbehalfby")]
		public CrmEntityReference  CreatedOnBehalfBy
		{
			get
			{
				return ((CrmEntityReference)(GetAttributeValue<EntityReference>("createdonbehalfby")));
			}
		}
		
		/// <summary>
		/// The current cost of the product.
		/// </summary>
		[AttributeLogicalName("currentcost")]
		public System.Nullable<decimal> CurrentCost
		{
			get
			{
				// The getter returns a plain decimal, while the setter below names Money as the
				// SDK type. Callers read and write decimals, and the attribute is stored as Money.
				return GetAttributeValue<System.Nullable<decimal>>("currentcost");
			}
			set
			{
				// The first argument is the property name and the second is the logical attribute
				// name. Keep both in step with the property and with its AttributeLogicalName if
				// either is renamed.
				SetAttributeValue<Microsoft.Xrm.Sdk.Money>("CurrentCost", "currentcost", value);
			}
		}
		
		/// <summary>
		/// Shows the Currency Cost ( Object Base ) converted to the system's default currency.
		/// </summary>
		[AttributeLogicalName("currentcost_base")]
		public System.Nullable<decimal> CurrentCost_Base
		{
			get
			{
				// This is read-only here, like the other "_base" amounts. It holds the cost
				// converted to the default currency using ExchangeRate, so it is not set directly.
				return GetAttributeValue<System.Nullable<decimal>>("currentcost_base");
			}
		}
		
		/// <summary>
		/// Unique identifier of the default unit of measure for the product.
		/// </summary>
		[AttributeLogicalName("defaultuomid")]
		public CrmEntityReference  DefaultUoMId
		{
			get
			{
				return ((CrmEntityReference)(GetAttributeValue<EntityReference>("defaultuomid")));
			}
			set
			{
				// Setting this lookup and setting unit_of_measurement_products both address
				// "defaultuomid", so the two properties describe the same link.
				SetAttributeValue<EntityReference>("DefaultUoMId", "defaultuomid", value);
			}
		}
		
		/// <summary>
		/// Unique identifier of the unit that can be used to compare the price of a product with other products in the same product group or category.
		/// </summary>
		[AttributeLogicalName("defaultuomscheduleid")]
		public CrmEntityReference  DefaultUoMScheduleId
		{
			get
			{
				return ((CrmEntityReference)(GetAttributeValue<EntityReference>("defaultuomscheduleid")));
			}
			set
			{
				SetAttributeValue<EntityReference>("DefaultUoMScheduleId", "defaultuomscheduleid", value);
			}
		}
		
		/// <summary>
		/// Type a description for the product.
		/// </summary>
		[AttributeLogicalName("description")]
		public string Description
		{
			get
			{
				return GetAttributeValue<string>("description");
			}
			set
			{
				SetAttributeValue<string>("Description", "description", value);
			}
		}
		
		/// <summary>
		/// Shows the conversion rate of the record's currency. The exchange rate is used to convert all money fields in the record from the local currency to the system's default currency.
		/// </summary>
		[AttributeLogicalName("exchangerate")]
		public System.Nullable<decimal> ExchangeRate
		{
			get
			{
				// This is read-only here. It drives the conversion from this record's currency
				// into the "_base" amounts.
				return GetAttributeValue<System.Nullable<decimal>>("exchangerate");
			}
		}
		
		/// <summary>
		/// Sequence number of the import that created this record.
		/// </summary>
		[AttributeLogicalName("importsequencenumber")]
		public System.Nullable<int> ImportSequenceNumber
		{
			get
			{
				return GetAttributeValue<System.Nullable<int>>("importsequencenumber");
			}
			set
			{
				SetAttributeValue<System.Nullable<int>>("ImportSequenceNumber", "importsequencenumber", value);
			}
		}
		
		/// <summary>
		/// Select whether the product is a primary product or is in a product bundle. This field is for internal system use only.
		/// </summary>
		[AttributeLogicalName("iskit")]
		public System.Nullable<bool> IsKit
		{
			get
			{
				return GetAttributeValue<System.Nullable<bool>>("iskit");
			}
			set
			{
				SetAttributeValue<System.Nullable<bool>>("IsKit", "iskit", value);
			}
		}
		
		/// <summary>
		/// Select whether the product is a stock item. This field is for internal system use only.
		/// </summary>
		[AttributeLogicalName("isstockitem")]
		public System.Nullable<bool> IsStockItem
		{
			get
			{
				return GetAttributeValue<System.Nullable<bool>>("isstockitem");
			}
			set
			{
				SetAttributeValue<System.Nullable<bool>>("IsStockItem", "isstockitem", value);
			}
		}
		
		/// <summary>
		/// Unique identifier of the user who modified the record.
		/// </summary>
		[AttributeLogicalName("modifiedby")]
		public CrmEntityReference  ModifiedBy
		{
			get
			{
				return ((CrmEntityReference)(GetAttributeValue<EntityReference>("modifiedby")));
			}
		}
		
		/// <summary>
		/// Date and time when the record was modified.
		/// </summary>
		[AttributeLogicalName("modifiedon")]
		public System.Nullable<System.DateTime> ModifiedOn
		{
			get
			{
				return GetAttributeValue<System.Nullable<System.DateTime>>("modifiedon");
			}
		}
		
		/// <summary>
		/// Unique identifier of the delegate user who modified the record.
		/// </summary>
		[AttributeLogicalName("modifiedonbehalfby")]
		public CrmEntityReference  ModifiedOnBehalfBy
		{
			get
			{
				return ((CrmEntityReference)(GetAttributeValue<EntityReference>("modifiedonbehalfby")));
			}
		}
		
		/// <summary>
		/// Type the product name.
		/// </summary>
		[AttributeLogicalName("name")]
		public string Name
		{
			get
			{
				return GetAttributeValue<string>("name");
			}
			set
			{
				SetAttributeValue<string>("Name", "name", value);
			}
		}
		
		/// <summary>
		/// Unique identifier for Organization associated with the entity.
		/// </summary>
		[AttributeLogicalName("organizationid")]
		public CrmEntityReference  OrganizationId
		{
			get
			{
				return ((CrmEntityReference)(GetAttributeValue<EntityReference>("organizationid")));
			}
		}
		
		/// <summary>
		/// Date and time that the record was migrated.
		/// </summary>
		[AttributeLogicalName("overriddencreatedon")]
		public System.Nullable<System.DateTime> OverriddenCreatedOn
		{
			get
			{
				return GetAttributeValue<System.Nullable<System.DateTime>>("overriddencreatedon");
			}
			set
			{
				// This is writable, unlike CreatedOn, which has only a getter. It is the field
				// that carries the migration date.
				SetAttributeValue<System.Nullable<System.DateTime>>("OverriddenCreatedOn", "overriddencreatedon", value);
			}
		}
		
		/// <summary>
		/// Select the default price of the product.
		/// </summary>
		[AttributeLogicalName("price")]
		public System.Nullable<decimal> Price
		{
			get
			{
				return GetAttributeValue<System.Nullable<decimal>>("price");
			}
			set
			{
				SetAttributeValue<Microsoft.Xrm.Sdk.Money>("Price", "price", value);
			}
		}
		
		/// <summary>
		/// Shows the Selling Price ( Object Base ) converted to the system's default currency.
		/// </summary>
		[AttributeLogicalName("price_base")]
		public System.Nullable<decimal> Price_Base
		{
			get
			{
				return GetAttributeValue<System.Nullable<decimal>>("price_base");
			}
		}
		
		/// <summary>
		/// Select the default price list for the product.
		/// </summary>
		[AttributeLogicalName("pricelevelid")]
		public CrmEntityReference  PriceLevelId
		{
			get
			{
				return ((CrmEntityReference)(GetAttributeValue<EntityReference>("pricelevelid")));
			}
			set
			{
				SetAttributeValue<EntityReference>("PriceLevelId", "pricelevelid", value);
			}
		}
		
		/// <summary>
		/// Unique identifier for entity instances
		/// </summary>
		[AttributeLogicalName("productid")]
		public System.Nullable<System.Guid> ProductId
		{
			get
			{
				// This is the same "productid" attribute that Id maps to.
				return GetAttributeValue<System.Nullable<System.Guid>>("productid");
			}
			set
			{
				// The primary-id helper is used instead of the plain attribute setter, because
				// this value is also the record's identity.
				SetPrimaryIdAttributeValue<System.Nullable<System.Guid>>("ProductId", "productid", value);
			}
		}
		
		/// <summary>
		/// Id and ProductId map to the same "productid" attribute.
		/// </summary>
		[AttributeLogicalName("productid")]
		public override System.Guid Id
		{
			get
			{
				// The getter reads the base identity, not the attribute. It reflects a new value
				// only because the setter goes through the primary-id helper.
				return base.Id;
			}
			set
			{
				// Assignments are routed through ProductId so that the key attribute and the
				// record identity are set by one path and cannot drift apart.
				ProductId = value;
			}
		}
		
		/// <summary>
		/// Type a unique number for the product to enable searching.
		/// </summary>
		[AttributeLogicalName("productnumber")]
		public string ProductNumber
		{
			get
			{
				return GetAttributeValue<string>("productnumber");
			}
			set
			{
				SetAttributeValue<string>("ProductNumber", "productnumber", value);
			}
		}
		
		[AttributeLogicalName("producttypecode")]
		public System.Nullable<int> ProductTypeCode
		{
			get
			{
				// This is an option-set attribute exposed as a plain int. The setter below names
				// OptionSetValue as the SDK type, so callers pass the option's number.
				return GetAttributeValue<System.Nullable<int>>("producttypecode");
			}
			set
			{
				// The int is stored as an OptionSetValue, matching how the server holds this
				// choice.
				SetAttributeValue<Microsoft.Xrm.Sdk.OptionSetValue>("ProductTypeCode", "producttypecode", value);
			}
		}
		
		/// <summary>
		/// Type the website URL for the product where customers can find more information.
		/// </summary>
		[AttributeLogicalName("producturl")]
		public string ProductUrl
		{
			get
			{
				return GetAttributeValue<string>("producturl");
			}
			set
			{
				SetAttributeValue<string>("ProductUrl", "producturl", value);
			}
		}
		
		/// <summary>
		/// Type the number of decimal points to use for the unit of the product.
		/// </summary>
		[AttributeLogicalName("quantitydecimal")]
		public System.Nullable<int> QuantityDecimal
		{
			get
			{
				// This is the number of decimal places allowed for quantities of this product. For
				// example, with 2 a quantity such as 3.75 fits, while 3.755 needs three places.
				return GetAttributeValue<System.Nullable<int>>("quantitydecimal");
			}
			set
			{
				SetAttributeValue<System.Nullable<int>>("QuantityDecimal", "quantitydecimal", value);
			}
		}
		
		/// <summary>
		/// Type the quantity for the product.
		/// </summary>
		[AttributeLogicalName("quantityonhand")]
		public System.Nullable<decimal> QuantityOnHand
		{
			get
			{
				return GetAttributeValue<System.Nullable<decimal>>("quantityonhand");
			}
			set
			{
				SetAttributeValue<System.Nullable<decimal>>("QuantityOnHand", "quantityonhand", value);
			}
		}
		
		/// <summary>
		/// Type the size for the product.
		/// </summary>
		[AttributeLogicalName("size")]
		public string Size
		{
			get
			{
				return GetAttributeValue<string>("size");
			}
			set
			{
				SetAttributeValue<string>("Size", "size", value);
			}
		}
		
		/// <summary>
		/// Select the standard cost of the product.
		/// </summary>
		[AttributeLogicalName("standardcost")]
		public System.Nullable<decimal> StandardCost
		{
			get
			{
				return GetAttributeValue<System.Nullable<decimal>>("standardcost");
			}
			set
			{
				SetAttributeValue<Microsoft.Xrm.Sdk.Money>("StandardCost", "standardcost", value);
			}
		}
		
		/// <summary>
		/// Shows the Currency Standard Cost ( Object Base ) converted to the system's default currency.
		/// </summary>
		[AttributeLogicalName("standardcost_base")]
		public System.Nullable<decimal> StandardCost_Base
		{
			get
			{
				return GetAttributeValue<System.Nullable<decimal>>("standardcost_base");
			}
		}
		
		/// <summary>
		/// Shows whether the product is active or retired. Retired products are read-only and can't be edited.
		/// </summary>
		[AttributeLogicalName("statecode")]
		public Nullable<int> StateCode
		{
			get
			{
				// This has only a getter, so the active or retired state cannot be changed by
				// assigning a property on this type. StatusCode, below, does have a setter.
				return GetAttributeValue<Nullable<int>>("statecode");
			}
		}
		
		/// <summary>
		/// Reason for the status of the product.
		/// </summary>
		[AttributeLogicalName("statuscode")]
		public System.Nullable<int> StatusCode
		{
			get
			{
				return GetAttributeValue<System.Nullable<int>>("statuscode");
			}
			set
			{
				// The status reason is stored as an OptionSetValue built from the int. Only its
				// number is passed here.
				SetAttributeValue<Microsoft.Xrm.Sdk.OptionSetValue>("StatusCode", "statuscode", value);
			}
		}
		
		/// <summary>
		/// Type the volume of the product the warehouse stocks.
		/// </summary>
		[AttributeLogicalName("stockvolume")]
		public System.Nullable<decimal> StockVolume
		{
			get
			{
				return GetAttributeValue<System.Nullable<decimal>>("stockvolume");
			}
			set
			{
				SetAttributeValue<System.Nullable<decimal>>("StockVolume", "stockvolume", value);
			}
		}
		
		/// <summary>
		/// Type the weight of the product the warehouse stocks.
		/// </summary>
		[AttributeLogicalName("stockweight")]
		public System.Nullable<decimal> StockWeight
		{
			get
			{
				return GetAttributeValue<System.Nullable<decimal>>("stockweight");
			}
			set
			{
				SetAttributeValue<System.Nullable<decimal>>("StockWeight", "stockweight", value);
			}
		}
		
		/// <summary>
		/// Unique identifier for Subject associated with Product.
		/// </summary>
		[AttributeLogicalName("subjectid")]
		public CrmEntityReference  SubjectId
		{
			get
			{
				return ((CrmEntityReference)(GetAttributeValue<EntityReference>("subjectid")));
			}
			set
			{
				SetAttributeValue<EntityReference>("SubjectId", "subjectid", value);
			}
		}
		
		/// <summary>
		/// Type the name of the main supplier for the product. Not required.
		/// </summary>
		[AttributeLogicalName("suppliername")]
		public string SupplierName
		{
			get
			{
				return GetAttributeValue<string>("suppliername");
			}
			set
			{
				SetAttributeValue<string>("SupplierName", "suppliername", value);
			}
		}
		
		/// <summary>
		/// For internal use only.
		/// </summary>
		[AttributeLogicalName("timezoneruleversionnumber")]
		public System.Nullable<int> TimeZoneRuleVersionNumber
		{
			get
			{
				return GetAttributeValue<System.Nullable<int>>("timezoneruleversionnumber");
			}
			set
			{
				SetAttributeValue<System.Nullable<int>>("TimeZoneRuleVersionNumber", "timezoneruleversionnumber", value);
			}
		}
		
		/// <summary>
		/// Unique identifier of the currency associated with the entity.
		/// </summary>
		[AttributeLogicalName("transactioncurrencyid")]
		public CrmEntityReference  TransactionCurrencyId
		{
			get
			{
				return ((CrmEntityReference)(GetAttributeValue<EntityReference>("transactioncurrencyid")));
			}
			set
			{
				SetAttributeValue<EntityReference>("TransactionCurrencyId", "transactioncurrencyid", value);
			}
		}
		
		/// <summary>
		/// For internal use only.
		/// </summary>
		[AttributeLogicalName("utcconversiontimezonecode")]
		public System.Nullable<int> UTCConversionTimeZoneCode
		{
			get
			{
				return GetAttributeValue<System.Nullable<int>>("utcconversiontimezonecode");
			}
			set
			{
				SetAttributeValue<System.Nullable<int>>("UTCConversionTimeZoneCode", "utcconversiontimezonecode", value);
			}
		}
		
		/// <summary>
		/// Type the name of the main vendor for the product. Not required.
		/// </summary>
		[AttributeLogicalName("vendorname")]
		public string VendorName
		{
			get
			{
				return GetAttributeValue<string>("vendorname");
			}
			set
			{
				SetAttributeValue<string>("VendorName", "vendorname", value);
			}
		}
		
		/// <summary>
		/// Type the unique identifier assigned to the product by the vendor.
		/// </summary>
		[AttributeLogicalName("vendorpartnumber")]
		public string VendorPartNumber
		{
			get
			{
				return GetAttributeValue<string>("vendorpartnumber");
			}
			set
			{
				SetAttributeValue<string>("VendorPartNumber", "vendorpartnumber", value);
			}
		}
		
		/// <summary>
		/// Version Number
		/// </summary>
		[AttributeLogicalName("versionnumber")]
		public System.Nullable<long> VersionNumber
		{
			get
			{
				return GetAttributeValue<System.Nullable<long>>("versionnumber");
			}
		}
		#endregion
		
		#region Relationships

		/// <summary>
		/// 1:N, "opportunity_products"
		/// </summary>
		[RelationshipSchemaName("opportunity_products")]
		public System.Collections.Generic.IEnumerable<Xrm.OpportunityProduct> opportunity_products
		{
			get
			{
				// A null role is passed because this relationship links two different entities, so
				// there is only one side to read.
				return GetRelatedEntities<Xrm.OpportunityProduct>("opportunity_products", null);
			}
			set
			{
				// The first argument is the property name and the second is the relationship
				// schema name. Here they are the same, but on the self-referencing product links
				// they differ.
				SetRelatedEntities<Xrm.OpportunityProduct>("opportunity_products", "opportunity_products", null, value);
			}
		}

		/// <summary>
		/// 1:N, "Product_Annotation"
		/// </summary>
		[RelationshipSchemaName("Product_Annotation")]
		public System.Collections.Generic.IEnumerable<Xrm.Annotation> Product_Annotation
		{
			get
			{
				return GetRelatedEntities<Xrm.Annotation>("Product_Annotation", null);
			}
			set
			{
				SetRelatedEntities<Xrm.Annotation>("Product_Annotation", "Product_Annotation", null, value);
			}
		}

		/// <summary>
		/// 1:N, "Product_AsyncOperations"
		/// </summary>
		[RelationshipSchemaName("Product_AsyncOperations")]
		public System.Collections.Generic.IEnumerable<Xrm.AsyncOperation> Product_AsyncOperations
		{
			get
			{
				return GetRelatedEntities<Xrm.AsyncOperation>("Product_AsyncOperations", null);
			}
			set
			{
				SetRelatedEntities<Xrm.AsyncOperation>("Product_AsyncOperations", "Product_AsyncOperations", null, value);
			}
		}

		/// <summary>
		/// 1:N, "Product_BulkDeleteFailures"
		/// </summary>
		[RelationshipSchemaName("Product_BulkDeleteFailures")]
		public System.Collections.Generic.IEnumerable<Xrm.BulkDeleteFailure> Product_BulkDeleteFailures
		{
			get
			{
				return GetRelatedEntities<Xrm.BulkDeleteFailure>("Product_BulkDeleteFailures", null);
			}
			set
			{
				SetRelatedEntities<Xrm.BulkDeleteFailure>("Product_BulkDeleteFailures", "Product_BulkDeleteFailures", null, value);
			}
		}

		/// <summary>
		/// 1:N, "product_contract_line_items"
		/// </summary>
		[RelationshipSchemaName("product_contract_line_items")]
		public System.Collections.Generic.IEnumerable<Xrm.ContractDetail> product_contract_line_items
		{
			get
			{
				return GetRelatedEntities<Xrm.ContractDetail>("product_contract_line_items", null);
			}
			set
			{
				SetRelatedEntities<Xrm.ContractDetail>("product_contract_line_items", "product_contract_line_items", null, value);
			}
		}

		/// <summary>
		/// 1:N, "product_incidents"
		/// </summary>
		[RelationshipSchemaName("product_incidents")]
		public System.Collections.Generic.IEnumerable<Xrm.Incident> product_incidents
		{
			get
			{
				return GetRelatedEntities<Xrm.Incident>("product_incidents", null);
			}
			set
			{
				SetRelatedEntities<Xrm.Incident>("product_incidents", "product_incidents", null, value);
			}
		}

		/// <summary>
		/// 1:N, "product_invoice_details"
		/// </summary>
		[RelationshipSchemaName("product_invoice_details")]
		public System.Collections.Generic.IEnumerable<Xrm.InvoiceDetail> product_invoice_details
		{
			get
			{
				return GetRelatedEntities<Xrm.InvoiceDetail>("product_invoice_details", null);
			}
			set
			{
				SetRelatedEntities<Xrm.InvoiceDetail>("product_invoice_details", "product_invoice_details", null, value);
			}
		}

		/// <summary>
		/// 1:N, "product_order_details"
		/// </summary>
		[RelationshipSchemaName("product_order_details")]
		public System.Collections.Generic.IEnumerable<Xrm.SalesOrderDetail> product_order_details
		{
			get
			{
				return GetRelatedEntities<Xrm.SalesOrderDetail>("product_order_details", null);
			}
			set
			{
				SetRelatedEntities<Xrm.SalesOrderDetail>("product_order_details", "product_order_details", null, value);
			}
		}

		/// <summary>
		/// 1:N, "product_price_levels"
		/// </summary>
		[RelationshipSchemaName("product_price_levels")]
		public System.Collections.Generic.IEnumerable<Xrm.ProductPriceLevel> product_price_levels
		{
			get
			{
				return GetRelatedEntities<Xrm.ProductPriceLevel>("product_price_levels", null);
			}
			set
			{
				SetRelatedEntities<Xrm.ProductPriceLevel>("product_price_levels", "product_price_levels", null, value);
			}
		}

		/// <summary>
		/// 1:N, "product_principalobjectattributeaccess"
		/// </summary>
		[RelationshipSchemaName("product_principalobjectattributeaccess")]
		public System.Collections.Generic.IEnumerable<Xrm.PrincipalObjectAttributeAccess> product_principalobjectattributeaccess
		{
			get
			{
				return GetRelatedEntities<Xrm.PrincipalObjectAttributeAccess>("product_principalobjectattributeaccess", null);
			}
			set
			{
				SetRelatedEntities<Xrm.PrincipalObjectAttributeAccess>("product_principalobjectattributeaccess", "product_principalobjectattributeaccess", null, value);
			}
		}

		/// <summary>
		/// 1:N, "Product_ProcessSessions"
		/// </summary>
		[RelationshipSchemaName("Product_ProcessSessions")]
		public System.Collections.Generic.IEnumerable<Xrm.ProcessSession> Product_ProcessSessions
		{
			get
			{
				return GetRelatedEntities<Xrm.ProcessSession>("Product_ProcessSessions", null);
			}
			set
			{
				SetRelatedEntities<Xrm.ProcessSession>("Product_ProcessSessions", "Product_ProcessSessions", null, value);
			}
		}

		/// <summary>
		/// 1:N, "product_quote_details"
		/// </summary>
		[RelationshipSchemaName("product_quote_details")]
		public System.Collections.Generic.IEnumerable<Xrm.QuoteDetail> product_quote_details
		{
			get
			{
				return GetRelatedEntities<Xrm.QuoteDetail>("product_quote_details", null);
			}
			set
			{
				SetRelatedEntities<Xrm.QuoteDetail>("product_quote_details", "product_quote_details", null, value);
			}
		}

		/// <summary>
		/// 1:N, "Product_SharepointDocumentLocation"
		/// </summary>
		[RelationshipSchemaName("Product_SharepointDocumentLocation")]
		public System.Collections.Generic.IEnumerable<Xrm.SharePointDocumentLocation> Product_SharepointDocumentLocation
		{
			get
			{
				return GetRelatedEntities<Xrm.SharePointDocumentLocation>("Product_SharepointDocumentLocation", null);
			}
			set
			{
				SetRelatedEntities<Xrm.SharePointDocumentLocation>("Product_SharepointDocumentLocation", "Product_SharepointDocumentLocation", null, value);
			}
		}

		/// <summary>
		/// 1:N, "userentityinstancedata_product"
		/// </summary>
		[RelationshipSchemaName("userentityinstancedata_product")]
		public System.Collections.Generic.IEnumerable<Xrm.UserEntityInstanceData> userentityinstancedata_product
		{
			get
			{
				return GetRelatedEntities<Xrm.UserEntityInstanceData>("userentityinstancedata_product", null);
			}
			set
			{
				SetRelatedEntities<Xrm.UserEntityInstanceData>("userentityinstancedata_product", "userentityinstancedata_product", null, value);
			}
		}

		/// <summary>
		/// N:N, "campaignproduct_association"
		/// </summary>
		[RelationshipSchemaName("campaignproduct_association")]
		public System.Collections.Generic.IEnumerable<Xrm.Campaign> campaignproduct_association
		{
			get
			{
				return GetRelatedEntities<Xrm.Campaign>("campaignproduct_association", null);
			}
			set
			{
				SetRelatedEntities<Xrm.Campaign>("campaignproduct_association", "campaignproduct_association", null, value);
			}
		}

		/// <summary>
		/// N:N, "competitorproduct_association"
		/// </summary>
		[RelationshipSchemaName("competitorproduct_association")]
		public System.Collections.Generic.IEnumerable<Xrm.Competitor> competitorproduct_association
		{
			get
			{
				return GetRelatedEntities<Xrm.Competitor>("competitorproduct_association", null);
			}
			set
			{
				SetRelatedEntities<Xrm.Competitor>("competitorproduct_association", "competitorproduct_association", null, value);
			}
		}

		/// <summary>
		/// N:N, "leadproduct_association"
		/// </summary>
		[RelationshipSchemaName("leadproduct_association")]
		public System.Collections.Generic.IEnumerable<Xrm.Lead> leadproduct_association
		{
			get
			{
				return GetRelatedEntities<Xrm.Lead>("leadproduct_association", null);
			}
			set
			{
				SetRelatedEntities<Xrm.Lead>("leadproduct_association", "leadproduct_association", null, value);
			}
		}

		/// <summary>
		/// N:N, "productassociation_association"
		/// </summary>
		[RelationshipSchemaName("productassociation_association", EntityRole.Referencing)]
		public System.Collections.Generic.IEnumerable<Xrm.Product> Referencingproductassociation_association
		{
			get
			{
				// This relationship joins product to product, so the schema name alone names both
				// sides. The Referencing role selects this side, and the property below reads the
				// Referenced side.
				return GetRelatedEntities<Xrm.Product>("productassociation_association", EntityRole.Referencing);
			}
			set
			{
				// The first argument is this property's name, not the schema name. It must stay
				// "Referencingproductassociation_association" even though both sides share the
				// schema name.
				SetRelatedEntities<Xrm.Product>("Referencingproductassociation_association", "productassociation_association", EntityRole.Referencing, value);
			}
		}

		/// <summary>
		/// N:N, "productassociation_association"
		/// </summary>
		[RelationshipSchemaName("productassociation_association", EntityRole.Referenced)]
		public System.Collections.Generic.IEnumerable<Xrm.Product> Referencedproductassociation_association
		{
			get
			{
				// This is the Referenced side of the same product-to-product relationship as
				// Referencingproductassociation_association. Without the role, the two properties
				// could not be told apart.
				return GetRelatedEntities<Xrm.Product>("productassociation_association", EntityRole.Referenced);
			}
			set
			{
				// The property name passed first differs from the one on the Referencing side,
				// while the schema name passed second is the same.
				SetRelatedEntities<Xrm.Product>("Referencedproductassociation_association", "productassociation_association", EntityRole.Referenced, value);
			}
		}

		/// <summary>
		/// N:N, "productsalesliterature_association"
		/// </summary>
		[RelationshipSchemaName("productsalesliterature_association")]
		public System.Collections.Generic.IEnumerable<Xrm.SalesLiterature> productsalesliterature_association
		{
			get
			{
				return GetRelatedEntities<Xrm.SalesLiterature>("productsalesliterature_association", null);
			}
			set
			{
				SetRelatedEntities<Xrm.SalesLiterature>("productsalesliterature_association", "productsalesliterature_association", null, value);
			}
		}

		/// <summary>
		/// N:N, "productsubstitute_association"
		/// </summary>
		[RelationshipSchemaName("productsubstitute_association", EntityRole.Referencing)]
		public System.Collections.Generic.IEnumerable<Xrm.Product> Referencingproductsubstitute_association
		{
			get
			{
				// This is the Referencing side of the product-substitute relationship. The role is
				// needed because both ends are products.
				return GetRelatedEntities<Xrm.Product>("productsubstitute_association", EntityRole.Referencing);
			}
			set
			{
				// The property name is passed first and the shared schema name second, as on the
				// product-association pair.
				SetRelatedEntities<Xrm.Product>("Referencingproductsubstitute_association", "productsubstitute_association", EntityRole.Referencing, value);
			}
		}

		/// <summary>
		/// N:N, "productsubstitute_association"
		/// </summary>
		[RelationshipSchemaName("productsubstitute_association", EntityRole.Referenced)]
		public System.Collections.Generic.IEnumerable<Xrm.Product> Referencedproductsubstitute_association
		{
			get
			{
				// This is the Referenced side of the product-substitute relationship, paired with
				// Referencingproductsubstitute_association.
				return GetRelatedEntities<Xrm.Product>("productsubstitute_association", EntityRole.Referenced);
			}
			set
			{
				SetRelatedEntities<Xrm.Product>("Referencedproductsubstitute_association", "productsubstitute_association", EntityRole.Referenced, value);
			}
		}

		/// <summary>
		/// N:1, "lk_product_createdonbehalfby"
		/// </summary>
		[RelationshipSchemaName("lk_product_createdonbehalfby"), AttributeLogicalName("createdonbehalfby")]
		public Xrm.SystemUser lk_product_createdonbehalfby
		{
			get
			{
				// This is tied to the "createdonbehalfby" lookup that CreatedOnBehalfBy reads.
				// Like that property, it has no setter here.
				return GetRelatedEntity<Xrm.SystemUser>("lk_product_createdonbehalfby", null);
			}
		}

		/// <summary>
		/// N:1, "lk_product_modifiedonbehalfby"
		/// </summary>
		[RelationshipSchemaName("lk_product_modifiedonbehalfby"), AttributeLogicalName("modifiedonbehalfby")]
		public Xrm.SystemUser lk_product_modifiedonbehalfby
		{
			get
			{
				return GetRelatedEntity<Xrm.SystemUser>("lk_product_modifiedonbehalfby", null);
			}
		}

		/// <summary>
		/// N:1, "lk_productbase_createdby"
		/// </summary>
		[RelationshipSchemaName("lk_productbase_createdby"), AttributeLogicalName("createdby")]
		public Xrm.SystemUser lk_productbase_createdby
		{
			get
			{
				// This is tied to the "createdby" lookup behind CreatedBy. It is read-only for the
				// same reason as that property.
				return GetRelatedEntity<Xrm.SystemUser>("lk_productbase_createdby", null);
			}
		}

		/// <summary>
		/// N:1, "lk_productbase_modifiedby"
		/// </summary>
		[RelationshipSchemaName("lk_productbase_modifiedby"), AttributeLogicalName("modifiedby")]
		public Xrm.SystemUser lk_productbase_modifiedby
		{
			get
			{
				return GetRelatedEntity<Xrm.SystemUser>("lk_productbase_modifiedby", null);
			}
		}

		/// <summary>
		/// N:1, "organization_products"
		/// </summary>
		[RelationshipSchemaName("organization_products"), AttributeLogicalName("organizationid")]
		public Xrm.Organization organization_products
		{
			get
			{
				// This is tied to the "organizationid" lookup behind OrganizationId. That property
				// has no setter, and neither does this one.
				return GetRelatedEntity<Xrm.Organization>("organization_products", null);
			}
		}

		/// <summary>
		/// N:1, "price_level_products"
		/// </summary>
		[RelationshipSchemaName("price_level_products"), AttributeLogicalName("pricelevelid")]
		public Xrm.PriceLevel price_level_products
		{
			get
			{
				// This relationship and PriceLevelId both address "pricelevelid", so the record
				// can be linked to a price list through either property.
				return GetRelatedEntity<Xrm.PriceLevel>("price_level_products", null);
			}
			set
			{
				// The first argument is this property's name and the second is the relationship
				// schema name. They match here.
				SetRelatedEntity<Xrm.PriceLevel>("price_level_products", "price_level_products", null, value);
			}
		}

		/// <summary>
		/// N:1, "subject_products"
		/// </summary>
		[RelationshipSchemaName("subject_products"), AttributeLogicalName("subjectid")]
		public Xrm.Subject subject_products
		{
			get
			{
				return GetRelatedEntity<Xrm.Subject>("subject_products", null);
			}
			set
			{
				SetRelatedEntity<Xrm.Subject>("subject_products", "subject_products", null, value);
			}
		}

		/// <summary>
		/// N:1, "transactioncurrency_product"
		/// </summary>
		[RelationshipSchemaName("transactioncurrency_product"), AttributeLogicalName("transactioncurrencyid")]
		public Xrm.TransactionCurrency transactioncurrency_product
		{
			get
			{
				// This relationship and TransactionCurrencyId share "transactioncurrencyid". That
				// currency is the one the money fields and ExchangeRate refer to.
				return GetRelatedEntity<Xrm.TransactionCurrency>("transactioncurrency_product", null);
			}
			set
			{
				SetRelatedEntity<Xrm.TransactionCurrency>("transactioncurrency_product", "transactioncurrency_product", null, value);
			}
		}

		/// <summary>
		/// N:1, "unit_of_measurement_products"
		/// </summary>
		[RelationshipSchemaName("unit_of_measurement_products"), AttributeLogicalName("defaultuomid")]
		public Xrm.UoM unit_of_measurement_products
		{
			get
			{
				// This relationship shares "defaultuomid" with DefaultUoMId.
				return GetRelatedEntity<Xrm.UoM>("unit_of_measurement_products", null);
			}
			set
			{
				SetRelatedEntity<Xrm.UoM>("unit_of_measurement_products", "unit_of_measurement_products", null, value);
			}
		}

		/// <summary>
		/// N:1, "unit_of_measurement_schedule_products"
		/// </summary>
		[RelationshipSchemaName("unit_of_measurement_schedule_products"), AttributeLogicalName("defaultuomscheduleid")]
		public Xrm.UoMSchedule unit_of_measurement_schedule_products
		{
			get
			{
				// This relationship shares "defaultuomscheduleid" with DefaultUoMScheduleId.
				return GetRelatedEntity<Xrm.UoMSchedule>("unit_of_measurement_schedule_products", null);
			}
			set
			{
				SetRelatedEntity<Xrm.UoMSchedule>("unit_of_measurement_schedule_products", "unit_of_measurement_schedule_products", null, value);
			}
		}
		#endregion
	}
}
#endregion

#endregion
