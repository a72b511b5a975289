namespace Xrm
{
	/// <summary>
	/// 'adx_website_list'.<br />
	/// 
	/// </summary>
	[Microsoft.Xrm.Sdk.Client.EntityLogicalName("adx_website_list")]
	[Microsoft.Xrm.Client.Metadata.Entity("adx_website_listSet")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "5.0.9688.583")]
	[System.Data.Services.Common.DataServiceKeyAttribute("Id")]
	[System.Data.Services.IgnorePropertiesAttribute("Item", "Attributes", "EntityState", "FormattedValues", "RelatedEntities", "ExtensionData")]
	[System.Runtime.Serialization.DataContractAttribute()]
	public class adx_website_list : Microsoft.Xrm.Client.CrmEntity
	{
		public const string EntityLogicalName = "adx_website_list";

		public const int EntityTypeCode = 10012;

		public adx_website_list() : 
				base(EntityLogicalName)
		{
		}
		
		[Microsoft.Xrm.Sdk.AttributeLogicalName("adx_website_listid")]
		public System.Nullable<System.Guid> adx_website_listId
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<System.Guid>>("adx_website_listid");
			}
		}
		
		[Microsoft.Xrm.Sdk.AttributeLogicalName("adx_website_listid")]
		public override System.Guid Id
		{
			get
			{
				return base.Id;
			}
			set
			{
				base.Id = value;
			}
		}
		
		[Microsoft.Xrm.Sdk.AttributeLogicalName("adx_websiteid")]
		public System.Nullable<System.Guid> adx_websiteid
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<System.Guid>>("adx_websiteid");
			}
		}
		
		[Microsoft.Xrm.Sdk.AttributeLogicalName("listid")]
		public System.Nullable<System.Guid> listid
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<System.Guid>>("listid");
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
		
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("adx_website_list")]
		public System.Collections.Generic.IEnumerable<Xrm.Adx_website> adx_website_list1
		{
			get
			{
				return this.GetRelatedEntities<Xrm.Adx_website>(EntityLogicalName, null);
			}
			set
			{
				this.SetRelatedEntities<Xrm.Adx_website>("adx_website_list1", EntityLogicalName, null, value);
			}
		}
	}
}
