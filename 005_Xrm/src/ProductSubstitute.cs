using System;
using System.Collections.Generic;
using System.Data.Services;
using System.Data.Services.Common;
using System.Runtime.Serialization;
using System.CodeDom.Compiler;
using Microsoft.Xrm.Client;
using Microsoft.Xrm.Sdk;
using Microsoft.Xrm.Sdk.Client;
using Microsoft.Xrm.Sdk.Messages;
using Microsoft.Xrm.Sdk.Query;
namespace Xrm
{
	/// <summary>
	/// 'ProductSubstitute'.<br />
	/// </summary>
	[DataContract]
	[IgnoreProperties(new string[] { "Item", "Attributes", "EntityState", "FormattedValues", "RelatedEntities", "ExtensionData" })]
	[DataServiceKey("Id")]
	[GeneratedCode("CrmSvcUtil", "5.0.9688.583")]
	[EntityLogicalName("productsubstitute")]
	[Microsoft.Xrm.Client.Metadata.Entity("ProductSubstituteSet")]
	public class ProductSubstitute : Microsoft.Xrm.Client.CrmEntity
	{
		
		public ProductSubstitute() : 
				base(EntityLogicalName)
		{
		}
		
		public const string EntityLogicalName = "productsubstitute";

		public const int EntityTypeCode = 1028;
		#region Attributes
		
		[AttributeLogicalName("productid")]
		public Guid? ProductId
		{
			get
			{
				return this.GetAttributeValue<Guid?>("productid");
			}
			set
			{
				this.SetAttributeValue<Guid?>("ProductId", "productid", value);
			}
		}
		
		[AttributeLogicalName("productsubstituteid")]
		public Guid? ProductSubstituteId
		{
			get
			{
				return this.GetAttributeValue<Guid?>("productsubstituteid");
			}
			set
			{
				this.SetPrimaryIdAttributeValue<Guid?>("ProductSubstituteId", "productsubstituteid", value);
			}
		}
		
		[AttributeLogicalName("productsubstituteid")]
		public override System.Guid Id
		{
			get
			{
				return base.Id;
			}
			set
			{
				this.ProductSubstituteId = value;
			}
		}
		
		[AttributeLogicalName("substitutedproductid")]
		public Guid? SubstitutedProductId
		{
			get
			{
				return this.GetAttributeValue<Guid?>("substitutedproductid");
			}
			set
			{
				this.SetAttributeValue<Guid?>("SubstitutedProductId", "substitutedproductid", value);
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
		
		/// <summary>
		/// N:N, 'userentityinstancedata_productsubstitute'
		/// </summary>
		[RelationshipSchemaName("userentityinstancedata_productsubstitute")]
		public IEnumerable<Xrm.UserEntityInstanceData> userentityinstancedata_productsubstitute
		{
			get
			{
				return base.GetRelatedEntities<Xrm.UserEntityInstanceData>("userentityinstancedata_productsubstitute", null);
			}
			set
			{
				this.SetRelatedEntities<Xrm.UserEntityInstanceData>("userentityinstancedata_productsubstitute", "userentityinstancedata_productsubstitute", null, value);
			}
		}
		
		/// <summary>
		/// N:N, 'productsubstitute_association'
		/// </summary>
		[RelationshipSchemaName("productsubstitute_association")]
		public IEnumerable<Xrm.Product> productsubstitute_association
		{
			get
			{
				return base.GetRelatedEntities<Xrm.Product>("productsubstitute_association", null);
			}
			set
			{
				this.SetRelatedEntities<Xrm.Product>("productsubstitute_association", "productsubstitute_association", null, value);
			}
		}
		#endregion
	}
}
