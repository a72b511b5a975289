namespace Xrm
{
	/// <summary>
	/// 'TransformationMapping'.<br />
	/// 
	/// </summary>
	[System.Data.Services.IgnorePropertiesAttribute(new string[] {
			"Item",
			"Attributes",
			"EntityState",
			"FormattedValues",
			"RelatedEntities",
			"ExtensionData"})]
	[Microsoft.Xrm.Client.Metadata.Entity("TransformationMappingSet")]
	[System.Data.Services.Common.DataServiceKey("Id")]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalName("transformationmapping")]
	[System.Runtime.Serialization.DataContractAttribute()]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "5.0.9688.583")]
	public class TransformationMapping : Microsoft.Xrm.Client.CrmEntity
	{
		public const string EntityLogicalName = "transformationmapping";
		
		public const int EntityTypeCode = 4426;
		public TransformationMapping() : 
				base(EntityLogicalName)
		{
		}

		#region Attributes
		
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

		[Microsoft.Xrm.Sdk.AttributeLogicalName("importmapid")]
		public Microsoft.Xrm.Client.CrmEntityReference ImportMapId
		{
			get
			{
				return (Microsoft.Xrm.Client.CrmEntityReference)this.GetAttributeValue<Microsoft.Xrm.Sdk.EntityReference>("importmapid");
			}
			set
			{
				this.SetAttributeValue<Microsoft.Xrm.Sdk.EntityReference>("ImportMapId", "importmapid", value);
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

		[Microsoft.Xrm.Sdk.AttributeLogicalName("processcode")]
		public System.Nullable<int> ProcessCode
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<int>>("processcode");
			}
			set
			{
				this.SetAttributeValue<Microsoft.Xrm.Sdk.OptionSetValue>("ProcessCode", "processcode", value);
			}
		}

		[Microsoft.Xrm.Sdk.AttributeLogicalName("sourceentityname")]
		public string SourceEntityName
		{
			get
			{
				return this.GetAttributeValue<string>("sourceentityname");
			}
			set
			{
				this.SetAttributeValue<string>("SourceEntityName", "sourceentityname", value);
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

		[Microsoft.Xrm.Sdk.AttributeLogicalName("targetentityname")]
		public string TargetEntityName
		{
			get
			{
				return this.GetAttributeValue<string>("targetentityname");
			}
			set
			{
				this.SetAttributeValue<string>("TargetEntityName", "targetentityname", value);
			}
		}

		[Microsoft.Xrm.Sdk.AttributeLogicalName("transformationmappingid")]
		public System.Nullable<System.Guid> TransformationMappingId
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<System.Guid>>("transformationmappingid");
			}
			set
			{
				this.SetPrimaryIdAttributeValue<System.Nullable<System.Guid>>("TransformationMappingId", "transformationmappingid", value);
			}
		}

		[Microsoft.Xrm.Sdk.AttributeLogicalName("transformationmappingid")]
		public override System.Guid Id
		{
			get
			{
				return base.Id;
			}
			set
			{
				TransformationMappingId = value;
			}
		}

		[Microsoft.Xrm.Sdk.AttributeLogicalName("transformationtypename")]
		public string TransformationTypeName
		{
			get
			{
				return this.GetAttributeValue<string>("transformationtypename");
			}
			set
			{
				this.SetAttributeValue<string>("TransformationTypeName", "transformationtypename", value);
			}
		}

		#endregion
		
		#region Relationships

		/// <summary>
		/// 1:N, 'TransformationParameterMapping_TransformationMapping'
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaName("TransformationParameterMapping_TransformationMapping")]
		public System.Collections.Generic.IEnumerable<Xrm.TransformationParameterMapping> TransformationParameterMapping_TransformationMapping
		{
			get
			{
				return this.GetRelatedEntities<Xrm.TransformationParameterMapping>("TransformationParameterMapping_TransformationMapping", null);
			}
			set
			{
				this.SetRelatedEntities<Xrm.TransformationParameterMapping>("TransformationParameterMapping_TransformationMapping", "TransformationParameterMapping_TransformationMapping", null, value);
			}
		}
		
		[Microsoft.Xrm.Sdk.RelationshipSchemaName("userentityinstancedata_transformationmapping")]
		public System.Collections.Generic.IEnumerable<Xrm.UserEntityInstanceData> userentityinstancedata_transformationmapping
		{
			get
			{
				return this.GetRelatedEntities<Xrm.UserEntityInstanceData>("userentityinstancedata_transformationmapping", null);
			}
			set
			{
				this.SetRelatedEntities<Xrm.UserEntityInstanceData>("userentityinstancedata_transformationmapping", "userentityinstancedata_transformationmapping", null, value);
			}
		}
		
		/// <summary>
		/// N:1, 'lk_transformationmapping_createdby'
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaName("lk_transformationmapping_createdby")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("createdby")]
		public Xrm.SystemUser lk_transformationmapping_createdby
		{
			get
			{
				return this.GetRelatedEntity<Xrm.SystemUser>("lk_transformationmapping_createdby", null);
			}
		}
		
		/// <summary>
		/// N:1, 'lk_transformationmapping_createdonbehalfby'
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaName("lk_transformationmapping_createdonbehalfby")]
		[Microsoft.Xrm.Sdk.AttributeLogicalName("createdonbehalfby")]
		public Xrm.SystemUser lk_transformationmapping_createdonbehalfby
		{
			get
			{
				return this.GetRelatedEntity<Xrm.SystemUser>("lk_transformationmapping_createdonbehalfby", null);
			}
		}
		
		/// <summary>
		/// N:1, 'lk_transformationmapping_modifiedby'
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaName("lk_transformationmapping_modifiedby")]
		[Microsoft.Xrm.Sdk.AttributeLogicalName("modifiedby")]
		public Xrm.SystemUser lk_transformationmapping_modifiedby
		{
			get
			{
				return this.GetRelatedEntity<Xrm.SystemUser>("lk_transformationmapping_modifiedby", null);
			}
		}
		
		/// <summary>
		/// N:1, 'lk_transformationmapping_modifiedonbehalfby'
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaName("lk_transformationmapping_modifiedonbehalfby")]
		[Microsoft.Xrm.Sdk.AttributeLogicalName("modifiedonbehalfby")]
		public Xrm.SystemUser lk_transformationmapping_modifiedonbehalfby
		{
			get
			{
				return this.GetRelatedEntity<Xrm.SystemUser>("lk_transformationmapping_modifiedonbehalfby", null);
			}
		}
		
		/// <summary>
		/// N:1, 'TransformationMapping_ImportMap'
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaName("TransformationMapping_ImportMap")]
		[Microsoft.Xrm.Sdk.AttributeLogicalName("importmapid")]
		public Xrm.ImportMap TransformationMapping_ImportMap
		{
			get
			{
				return this.GetRelatedEntity<Xrm.ImportMap>("TransformationMapping_ImportMap", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.ImportMap>("TransformationMapping_ImportMap", "TransformationMapping_ImportMap", null, value);
			}
		}
		
		#endregion
	}
	
	/// <summary>
	/// 'TransformationParameterMapping'.<br />
	/// 
	/// </summary>
	[System.Data.Services.IgnorePropertiesAttribute(new string[] {
			"Item",
			"Attributes",
			"EntityState",
			"FormattedValues",
			"RelatedEntities",
			"ExtensionData"})]
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalName("transformationparametermapping")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "5.0.9688.583")]
	[System.Data.Services.Common.DataServiceKey("Id")]
	[Microsoft.Xrm.Client.Metadata.Entity("TransformationParameterMappingSet")]
	public class TransformationParameterMapping : Microsoft.Xrm.Client.CrmEntity
	{
		public const string EntityLogicalName = "transformationparametermapping";
		
		public const int EntityTypeCode = 4427;
		public TransformationParameterMapping() : 
				base(EntityLogicalName)
		{
		}

		#region Attributes
		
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

		[Microsoft.Xrm.Sdk.AttributeLogicalName("data")]
		public string Data
		{
			get
			{
				return this.GetAttributeValue<string>("data");
			}
			set
			{
				this.SetAttributeValue<string>("Data", "data", value);
			}
		}

		[Microsoft.Xrm.Sdk.AttributeLogicalName("datatypecode")]
		public System.Nullable<int> DataTypeCode
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<int>>("datatypecode");
			}
			set
			{
				this.SetAttributeValue<Microsoft.Xrm.Sdk.OptionSetValue>("DataTypeCode", "datatypecode", value);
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

		[Microsoft.Xrm.Sdk.AttributeLogicalName("parameterarrayindex")]
		public System.Nullable<int> ParameterArrayIndex
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<int>>("parameterarrayindex");
			}
			set
			{
				this.SetAttributeValue<System.Nullable<int>>("ParameterArrayIndex", "parameterarrayindex", value);
			}
		}

		[Microsoft.Xrm.Sdk.AttributeLogicalName("parametersequence")]
		public System.Nullable<int> ParameterSequence
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<int>>("parametersequence");
			}
			set
			{
				this.SetAttributeValue<System.Nullable<int>>("ParameterSequence", "parametersequence", value);
			}
		}

		[Microsoft.Xrm.Sdk.AttributeLogicalName("parametertypecode")]
		public System.Nullable<int> ParameterTypeCode
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<int>>("parametertypecode");
			}
			set
			{
				this.SetAttributeValue<Microsoft.Xrm.Sdk.OptionSetValue>("ParameterTypeCode", "parametertypecode", value);
			}
		}

		[Microsoft.Xrm.Sdk.AttributeLogicalName("transformationmappingid")]
		public Microsoft.Xrm.Client.CrmEntityReference TransformationMappingId
		{
			get
			{
				return (Microsoft.Xrm.Client.CrmEntityReference)this.GetAttributeValue<Microsoft.Xrm.Sdk.EntityReference>("transformationmappingid");
			}
			set
			{
				this.SetAttributeValue<Microsoft.Xrm.Sdk.EntityReference>("TransformationMappingId", "transformationmappingid", value);
			}
		}

		[Microsoft.Xrm.Sdk.AttributeLogicalName("transformationparametermappingid")]
		public System.Nullable<System.Guid> TransformationParameterMappingId
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<System.Guid>>("transformationparametermappingid");
			}
			set
			{
				this.SetPrimaryIdAttributeValue<System.Nullable<System.Guid>>("TransformationParameterMappingId", "transformationparametermappingid", value);
			}
		}

		[Microsoft.Xrm.Sdk.AttributeLogicalName("transformationparametermappingid")]
		public override System.Guid Id
		{
			get
			{
				return base.Id;
			}
			set
			{
				TransformationParameterMappingId = value;
			}
		}

		#endregion
		
		#region Relationships

		/// <summary>[1:N, 'LookUpMapping_TransformationParameterMapping', 'transformationparametermapping', 'transformationparametermappingid']</summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaName("LookUpMapping_TransformationParameterMapping")]
		public System.Collections.Generic.IEnumerable<Xrm.LookUpMapping> LookUpMapping_TransformationParameterMapping
		{
			get
			{
				return this.GetRelatedEntities<Xrm.LookUpMapping>("LookUpMapping_TransformationParameterMapping", null);
			}
			set
			{
				this.SetRelatedEntities<Xrm.LookUpMapping>("LookUpMapping_TransformationParameterMapping", "LookUpMapping_TransformationParameterMapping", null, value);
			}
		}
		
		[Microsoft.Xrm.Sdk.RelationshipSchemaName("userentityinstancedata_transformationparametermapping")]
		public System.Collections.Generic.IEnumerable<Xrm.UserEntityInstanceData> userentityinstancedata_transformationparametermapping
		{
			get
			{
				return this.GetRelatedEntities<Xrm.UserEntityInstanceData>("userentityinstancedata_transformationparametermapping", null);
			}
			set
			{
				this.SetRelatedEntities<Xrm.UserEntityInstanceData>("userentityinstancedata_transformationparametermapping", "userentityinstancedata_transformationparametermapping", null, value);
			}
		}
		
		/// <summary>
		/// N:1, 'lk_transformationparametermapping_createdby'
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaName("lk_transformationparametermapping_createdby")]
		[Microsoft.Xrm.Sdk.AttributeLogicalName("createdby")]
		public Xrm.SystemUser lk_transformationparametermapping_createdby
		{
			get
			{
				return this.GetRelatedEntity<Xrm.SystemUser>("lk_transformationparametermapping_createdby", null);
			}
		}
		
		/// <summary>
		/// N:1, 'lk_transformationparametermapping_createdonbehalfby'
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaName("lk_transformationparametermapping_createdonbehalfby")]
		[Microsoft.Xrm.Sdk.AttributeLogicalName("createdonbehalfby")]
		public Xrm.SystemUser lk_transformationparametermapping_createdonbehalfby
		{
			get
			{
				return this.GetRelatedEntity<Xrm.SystemUser>("lk_transformationparametermapping_createdonbehalfby", null);
			}
		}
		
		/// <summary>
		/// N:1, 'lk_transformationparametermapping_modifiedby'
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaName("lk_transformationparametermapping_modifiedby")]
		[Microsoft.Xrm.Sdk.AttributeLogicalName("modifiedby")]
		public Xrm.SystemUser lk_transformationparametermapping_modifiedby
		{
			get
			{
				return this.GetRelatedEntity<Xrm.SystemUser>("lk_transformationparametermapping_modifiedby", null);
			}
		}
		
		/// <summary>
		/// N:1, 'lk_transformationparametermapping_modifiedonbehalfby'
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaName("lk_transformationparametermapping_modifiedonbehalfby")]
		[Microsoft.Xrm.Sdk.AttributeLogicalName("modifiedonbehalfby")]
		public Xrm.SystemUser lk_transformationparametermapping_modifiedonbehalfby
		{
			get
			{
				return this.GetRelatedEntity<Xrm.SystemUser>("lk_transformationparametermapping_modifiedonbehalfby", null);
			}
		}
		
		/// <summary>
		/// N:1, 'TransformationParameterMapping_TransformationMapping'
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaName("TransformationParameterMapping_TransformationMapping")]
		[Microsoft.Xrm.Sdk.AttributeLogicalName("transformationmappingid")]
		public Xrm.TransformationMapping TransformationParameterMapping_TransformationMapping
		{
			get
			{
				return this.GetRelatedEntity<Xrm.TransformationMapping>("TransformationParameterMapping_TransformationMapping", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.TransformationMapping>("TransformationParameterMapping_TransformationMapping", "TransformationParameterMapping_TransformationMapping", null, value);
			}
		}
		
		#endregion
	}
}
