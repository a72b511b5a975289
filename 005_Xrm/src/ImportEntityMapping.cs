using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Data.Services;
using System.Data.Services.Common;
using System.Runtime.Serialization;
using Microsoft.Xrm.Client;
using Microsoft.Xrm.Client.Metadata;
using Microsoft.Xrm.Sdk;
using Microsoft.Xrm.Sdk.Client;

namespace Xrm
{
    [DataContract, EntityLogicalName("importentitymapping"), DataServiceKey("Id")]
    [GeneratedCode("CrmSvcUtil", "5.0.9688.583"), Entity("ImportEntityMappingSet"), IgnoreProperties("Item", "Attributes", "EntityState", "FormattedValues", "RelatedEntities", "ExtensionData")]
    public class ImportEntityMapping : CrmEntity
    {
        public ImportEntityMapping() : 
                base(EntityLogicalName)
        {
        }

        public const string EntityLogicalName = "importentitymapping";

        public const int EntityTypeCode = 4428;

        #region Attributes

        [AttributeLogicalName("createdby")]
        public CrmEntityReference CreatedBy
        {
            get
            {
                return (CrmEntityReference)this.GetAttributeValue<EntityReference>("createdby");
            }
        }

        [AttributeLogicalName("createdon")]
        public System.Nullable<System.DateTime> CreatedOn
        {
            get
            {
                return this.GetAttributeValue<System.Nullable<System.DateTime>>("createdon");
            }
        }

        [AttributeLogicalName("createdonbehalfby")]
        public CrmEntityReference CreatedOnBehalfBy
        {
            get
            {
                return (CrmEntityReference)this.GetAttributeValue<EntityReference>("createdonbehalfby");
            }
        }

        [AttributeLogicalName("dedupe")]
        public System.Nullable<int> DeDupe
        {
            get
            {
                return this.GetAttributeValue<System.Nullable<int>>("dedupe");
            }
            set
            {
                this.SetAttributeValue<OptionSetValue>("DeDupe", "dedupe", value);
            }
        }

        [AttributeLogicalName("importentitymappingid")]
        public System.Nullable<System.Guid> ImportEntityMappingId
        {
            get
            {
                return this.GetAttributeValue<System.Nullable<System.Guid>>("importentitymappingid");
            }
            set
            {
                this.SetPrimaryIdAttributeValue<System.Nullable<System.Guid>>("ImportEntityMappingId", "importentitymappingid", value);
            }
        }

        [AttributeLogicalName("importentitymappingid")]
        public override System.Guid Id
        {
            get
            {
                return base.Id;
            }
            set
            {
                ImportEntityMappingId = value;
            }
        }

        [AttributeLogicalName("importmapid")]
        public CrmEntityReference ImportMapId
        {
            get
            {
                return (CrmEntityReference)this.GetAttributeValue<EntityReference>("importmapid");
            }
            set
            {
                this.SetAttributeValue<EntityReference>("ImportMapId", "importmapid", value);
            }
        }

        [AttributeLogicalName("modifiedby")]
        public CrmEntityReference ModifiedBy
        {
            get
            {
                return (CrmEntityReference)this.GetAttributeValue<EntityReference>("modifiedby");
            }
        }

        [AttributeLogicalName("modifiedon")]
        public System.Nullable<System.DateTime> ModifiedOn
        {
            get
            {
                return this.GetAttributeValue<System.Nullable<System.DateTime>>("modifiedon");
            }
        }

        [AttributeLogicalName("modifiedonbehalfby")]
        public CrmEntityReference ModifiedOnBehalfBy
        {
            get
            {
                return (CrmEntityReference)this.GetAttributeValue<EntityReference>("modifiedonbehalfby");
            }
        }

        [AttributeLogicalName("processcode")]
        public System.Nullable<int> ProcessCode
        {
            get
            {
                return this.GetAttributeValue<System.Nullable<int>>("processcode");
            }
            set
            {
                this.SetAttributeValue<OptionSetValue>("ProcessCode", "processcode", value);
            }
        }

        [AttributeLogicalName("sourceentityname")]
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

        [AttributeLogicalName("statecode")]
        public System.Nullable<int> StateCode
        {
            get
            {
                return this.GetAttributeValue<System.Nullable<int>>("statecode");
            }
        }

        [AttributeLogicalName("statuscode")]
        public System.Nullable<int> StatusCode
        {
            get
            {
                return this.GetAttributeValue<System.Nullable<int>>("statuscode");
            }
            set
            {
                this.SetAttributeValue<OptionSetValue>("StatusCode", "statuscode", value);
            }
        }

        [AttributeLogicalName("targetentityname")]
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

        [RelationshipSchemaName("userentityinstancedata_importentitymapping")]
        public IEnumerable<Xrm.UserEntityInstanceData> userentityinstancedata_importentitymapping
        {
            get
            {
                return this.GetRelatedEntities<Xrm.UserEntityInstanceData>("userentityinstancedata_importentitymapping", null);
            }
            set
            {
                this.SetRelatedEntities<Xrm.UserEntityInstanceData>("userentityinstancedata_importentitymapping", "userentityinstancedata_importentitymapping", null, value);
            }
        }
        #endregion

        #region Relationships

        [RelationshipSchemaName("ImportEntityMapping_ImportMap"), AttributeLogicalName("importmapid")]
        public Xrm.ImportMap ImportEntityMapping_ImportMap
        {
            get
            {
                return this.GetRelatedEntity<Xrm.ImportMap>("ImportEntityMapping_ImportMap", null);
            }
            set
            {
                this.SetRelatedEntity<Xrm.ImportMap>("ImportEntityMapping_ImportMap", "ImportEntityMapping_ImportMap", null, value);
            }
        }

        [RelationshipSchemaName("lk_importentitymapping_createdby"), AttributeLogicalName("createdby")]
        public Xrm.SystemUser lk_importentitymapping_createdby
        {
            get
            {
                return this.GetRelatedEntity<Xrm.SystemUser>("lk_importentitymapping_createdby", null);
            }
        }

        [RelationshipSchemaName("lk_importentitymapping_createdonbehalfby"), AttributeLogicalName("createdonbehalfby")]
        public Xrm.SystemUser lk_importentitymapping_createdonbehalfby
        {
            get
            {
                return this.GetRelatedEntity<Xrm.SystemUser>("lk_importentitymapping_createdonbehalfby", null);
            }
        }

        [RelationshipSchemaName("lk_importentitymapping_modifiedby"), AttributeLogicalName("modifiedby")]
        public Xrm.SystemUser lk_importentitymapping_modifiedby
        {
            get
            {
                return this.GetRelatedEntity<Xrm.SystemUser>("lk_importentitymapping_modifiedby", null);
            }
        }

        [RelationshipSchemaName("lk_importentitymapping_modifiedonbehalfby"), AttributeLogicalName("modifiedonbehalfby")]
        public Xrm.SystemUser lk_importentitymapping_modifiedonbehalfby
        {
            get
            {
                return this.GetRelatedEntity<Xrm.SystemUser>("lk_importentitymapping_modifiedonbehalfby", null);
            }
        }
        #endregion
    }
}
