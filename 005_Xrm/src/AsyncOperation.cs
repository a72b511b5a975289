namespace Xrm
{
	/// <summary>
	/// Represents a message and its associated system job that has either succeeded, failed, or was canceled.
	/// </summary>
	[System.Data.Services.Common.DataServiceKeyAttribute("Id")]
	[System.Data.Services.IgnorePropertiesAttribute("Item", "Attributes", "EntityState", "FormattedValues", "RelatedEntities", "ExtensionData")]
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("asyncoperation")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "5.0.9688.583")]
	[Microsoft.Xrm.Client.Metadata.EntityAttribute("AsyncOperationSet")]
	public class AsyncOperation : Microsoft.Xrm.Client.CrmEntity
	{
		public AsyncOperation() : 
				base(EntityLogicalName)
		{
		}

		public const string EntityLogicalName = "asyncoperation";

		public const int EntityTypeCode = 4700;

		#region Attributes

		[Microsoft.Xrm.Sdk.AttributeLogicalName("asyncoperationid")]
		public System.Nullable<System.Guid> AsyncOperationId
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<System.Guid>>("asyncoperationid");
			}
			set
			{
				this.SetPrimaryIdAttributeValue<System.Nullable<System.Guid>>("AsyncOperationId", "asyncoperationid", value);
			}
		}

		[Microsoft.Xrm.Sdk.AttributeLogicalName("asyncoperationid")]
		public override System.Guid Id
		{
			get
			{
				return base.Id;
			}
			set
			{
				this.AsyncOperationId = value;
			}
		}

		[Microsoft.Xrm.Sdk.AttributeLogicalName("completedon")]
		public System.Nullable<System.DateTime> CompletedOn
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<System.DateTime>>("completedon");
			}
		}

		[Microsoft.Xrm.Sdk.AttributeLogicalName("correlationid")]
		public System.Nullable<System.Guid> CorrelationId
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<System.Guid>>("correlationid");
			}
			set
			{
				this.SetAttributeValue<System.Nullable<System.Guid>>("CorrelationId", "correlationid", value);
			}
		}

		[Microsoft.Xrm.Sdk.AttributeLogicalName("correlationupdatedtime")]
		public System.Nullable<System.DateTime> CorrelationUpdatedTime
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<System.DateTime>>("correlationupdatedtime");
			}
			set
			{
				this.SetAttributeValue<System.Nullable<System.DateTime>>("CorrelationUpdatedTime", "correlationupdatedtime", value);
			}
		}

		[Microsoft.Xrm.Sdk.AttributeLogicalName("createdby")]
		public Microsoft.Xrm.Client.CrmEntityReference CreatedBy
		{
			get
			{
				return ((Microsoft.Xrm.Client.CrmEntityReference)(this.GetAttributeValue<Microsoft.Xrm.Sdk.EntityReference>("createdby")));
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
				return ((Microsoft.Xrm.Client.CrmEntityReference)(this.GetAttributeValue<Microsoft.Xrm.Sdk.EntityReference>("createdonbehalfby")));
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

		[Microsoft.Xrm.Sdk.AttributeLogicalName("dependencytoken")]
		public string DependencyToken
		{
			get
			{
				return this.GetAttributeValue<string>("dependencytoken");
			}
			set
			{
				this.SetAttributeValue<string>("DependencyToken", "dependencytoken", value);
			}
		}

		[Microsoft.Xrm.Sdk.AttributeLogicalName("depth")]
		public System.Nullable<int> Depth
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<int>>("depth");
			}
			set
			{
				this.SetAttributeValue<System.Nullable<int>>("Depth", "depth", value);
			}
		}

		[Microsoft.Xrm.Sdk.AttributeLogicalName("errorcode")]
		public System.Nullable<int> ErrorCode
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<int>>("errorcode");
			}
		}

		[Microsoft.Xrm.Sdk.AttributeLogicalName("executiontimespan")]
		public System.Nullable<double> ExecutionTimeSpan
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<double>>("executiontimespan");
			}
		}

		[Microsoft.Xrm.Sdk.AttributeLogicalName("friendlymessage")]
		public string FriendlyMessage
		{
			get
			{
				return this.GetAttributeValue<string>("friendlymessage");
			}
			set
			{
				this.SetAttributeValue<string>("FriendlyMessage", "friendlymessage", value);
			}
		}

		[Microsoft.Xrm.Sdk.AttributeLogicalName("hostid")]
		public string HostId
		{
			get
			{
				return this.GetAttributeValue<string>("hostid");
			}
			set
			{
				this.SetAttributeValue<string>("HostId", "hostid", value);
			}
		}

		[Microsoft.Xrm.Sdk.AttributeLogicalName("iswaitingforevent")]
		public System.Nullable<bool> IsWaitingForEvent
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<bool>>("iswaitingforevent");
			}
		}

		[Microsoft.Xrm.Sdk.AttributeLogicalName("message")]
		public string Message
		{
			get
			{
				return this.GetAttributeValue<string>("message");
			}
		}

		[Microsoft.Xrm.Sdk.AttributeLogicalName("messagename")]
		public string MessageName
		{
			get
			{
				return this.GetAttributeValue<string>("messagename");
			}
			set
			{
				this.SetAttributeValue<string>("MessageName", "messagename", value);
			}
		}

		[Microsoft.Xrm.Sdk.AttributeLogicalName("modifiedby")]
		public Microsoft.Xrm.Client.CrmEntityReference ModifiedBy
		{
			get
			{
				return ((Microsoft.Xrm.Client.CrmEntityReference)(this.GetAttributeValue<Microsoft.Xrm.Sdk.EntityReference>("modifiedby")));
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
				return ((Microsoft.Xrm.Client.CrmEntityReference)(this.GetAttributeValue<Microsoft.Xrm.Sdk.EntityReference>("modifiedonbehalfby")));
			}
		}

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

		[Microsoft.Xrm.Sdk.AttributeLogicalName("operationtype")]
		public System.Nullable<int> OperationType
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<int>>("operationtype");
			}
			set
			{
				this.SetAttributeValue<Microsoft.Xrm.Sdk.OptionSetValue>("OperationType", "operationtype", value);
			}
		}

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

		[Microsoft.Xrm.Sdk.AttributeLogicalName("owningbusinessunit")]
		public Microsoft.Xrm.Client.CrmEntityReference OwningBusinessUnit
		{
			get
			{
				return ((Microsoft.Xrm.Client.CrmEntityReference)(this.GetAttributeValue<Microsoft.Xrm.Sdk.EntityReference>("owningbusinessunit")));
			}
		}

		[Microsoft.Xrm.Sdk.AttributeLogicalName("owningextensionid")]
		public Microsoft.Xrm.Client.CrmEntityReference OwningExtensionId
		{
			get
			{
				return ((Microsoft.Xrm.Client.CrmEntityReference)(this.GetAttributeValue<Microsoft.Xrm.Sdk.EntityReference>("owningextensionid")));
			}
			set
			{
				this.SetAttributeValue<Microsoft.Xrm.Sdk.EntityReference>("OwningExtensionId", "owningextensionid", value);
			}
		}

		[Microsoft.Xrm.Sdk.AttributeLogicalName("owningteam")]
		public Microsoft.Xrm.Client.CrmEntityReference OwningTeam
		{
			get
			{
				return ((Microsoft.Xrm.Client.CrmEntityReference)(this.GetAttributeValue<Microsoft.Xrm.Sdk.EntityReference>("owningteam")));
			}
		}

		[Microsoft.Xrm.Sdk.AttributeLogicalName("owninguser")]
		public Microsoft.Xrm.Client.CrmEntityReference OwningUser
		{
			get
			{
				return ((Microsoft.Xrm.Client.CrmEntityReference)(this.GetAttributeValue<Microsoft.Xrm.Sdk.EntityReference>("owninguser")));
			}
		}

		[Microsoft.Xrm.Sdk.AttributeLogicalName("postponeuntil")]
		public System.Nullable<System.DateTime> PostponeUntil
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<System.DateTime>>("postponeuntil");
			}
			set
			{
				this.SetAttributeValue<System.Nullable<System.DateTime>>("PostponeUntil", "postponeuntil", value);
			}
		}

		[Microsoft.Xrm.Sdk.AttributeLogicalName("primaryentitytype")]
		public string PrimaryEntityType
		{
			get
			{
				return this.GetAttributeValue<string>("primaryentitytype");
			}
			set
			{
				this.SetAttributeValue<string>("PrimaryEntityType", "primaryentitytype", value);
			}
		}

		[Microsoft.Xrm.Sdk.AttributeLogicalName("recurrencepattern")]
		public string RecurrencePattern
		{
			get
			{
				return this.GetAttributeValue<string>("recurrencepattern");
			}
			set
			{
				this.SetAttributeValue<string>("RecurrencePattern", "recurrencepattern", value);
			}
		}

		[Microsoft.Xrm.Sdk.AttributeLogicalName("recurrencestarttime")]
		public System.Nullable<System.DateTime> RecurrenceStartTime
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<System.DateTime>>("recurrencestarttime");
			}
			set
			{
				this.SetAttributeValue<System.Nullable<System.DateTime>>("RecurrenceStartTime", "recurrencestarttime", value);
			}
		}

		[Microsoft.Xrm.Sdk.AttributeLogicalName("regardingobjectid")]
		public Microsoft.Xrm.Client.CrmEntityReference RegardingObjectId
		{
			get
			{
				return ((Microsoft.Xrm.Client.CrmEntityReference)(this.GetAttributeValue<Microsoft.Xrm.Sdk.EntityReference>("regardingobjectid")));
			}
			set
			{
				this.SetAttributeValue<Microsoft.Xrm.Sdk.EntityReference>("RegardingObjectId", "regardingobjectid", value);
			}
		}

		[Microsoft.Xrm.Sdk.AttributeLogicalName("requestid")]
		public System.Nullable<System.Guid> RequestId
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<System.Guid>>("requestid");
			}
			set
			{
				this.SetAttributeValue<System.Nullable<System.Guid>>("RequestId", "requestid", value);
			}
		}

		[Microsoft.Xrm.Sdk.AttributeLogicalName("retrycount")]
		public System.Nullable<int> RetryCount
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<int>>("retrycount");
			}
		}

		[Microsoft.Xrm.Sdk.AttributeLogicalName("sequence")]
		public System.Nullable<long> Sequence
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<long>>("sequence");
			}
		}

		[Microsoft.Xrm.Sdk.AttributeLogicalName("startedon")]
		public System.Nullable<System.DateTime> StartedOn
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<System.DateTime>>("startedon");
			}
		}

		[Microsoft.Xrm.Sdk.AttributeLogicalName("statecode")]
		public System.Nullable<int> StateCode
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<int>>("statecode");
			}
			set
			{
				this.SetAttributeValue<Microsoft.Xrm.Sdk.OptionSetValue>("StateCode", "statecode", value);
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

		[Microsoft.Xrm.Sdk.AttributeLogicalName("workflowactivationid")]
		public Microsoft.Xrm.Client.CrmEntityReference WorkflowActivationId
		{
			get
			{
				return ((Microsoft.Xrm.Client.CrmEntityReference)(this.GetAttributeValue<Microsoft.Xrm.Sdk.EntityReference>("workflowactivationid")));
			}
			set
			{
				this.SetAttributeValue<Microsoft.Xrm.Sdk.EntityReference>("WorkflowActivationId", "workflowactivationid", value);
			}
		}

		[Microsoft.Xrm.Sdk.AttributeLogicalName("workflowstagename")]
		public string WorkflowStageName
		{
			get
			{
				return this.GetAttributeValue<string>("workflowstagename");
			}
		}

		#endregion

		#region Relationships

		/// <summary>
		/// 1:N, AsyncOperation_BulkDeleteOperation
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("AsyncOperation_BulkDeleteOperation")]
		public System.Collections.Generic.IEnumerable<Xrm.BulkDeleteOperation> AsyncOperation_BulkDeleteOperation
		{
			get
			{
				return this.GetRelatedEntities<Xrm.BulkDeleteOperation>("AsyncOperation_BulkDeleteOperation", null);
			}
			set
			{
				this.SetRelatedEntities<Xrm.BulkDeleteOperation>("AsyncOperation_BulkDeleteOperation", "AsyncOperation_BulkDeleteOperation", null, value);
			}
		}

		/// <summary>
		/// 1:N, AsyncOperation_DuplicateBaseRecord
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("AsyncOperation_DuplicateBaseRecord")]
		public System.Collections.Generic.IEnumerable<Xrm.DuplicateRecord> AsyncOperation_DuplicateBaseRecord
		{
			get
			{
				return this.GetRelatedEntities<Xrm.DuplicateRecord>("AsyncOperation_DuplicateBaseRecord", null);
			}
			set
			{
				this.SetRelatedEntities<Xrm.DuplicateRecord>("AsyncOperation_DuplicateBaseRecord", "AsyncOperation_DuplicateBaseRecord", null, value);
			}
		}

		/// <summary>
		/// 1:N, AsyncOperation_Emails
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("AsyncOperation_Emails")]
		public System.Collections.Generic.IEnumerable<Xrm.Email> AsyncOperation_Emails
		{
			get
			{
				return this.GetRelatedEntities<Xrm.Email>("AsyncOperation_Emails", null);
			}
			set
			{
				this.SetRelatedEntities<Xrm.Email>("AsyncOperation_Emails", "AsyncOperation_Emails", null, value);
			}
		}

		/// <summary>
		/// 1:N, lk_workflowlog_asyncoperation_childworkflow
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("lk_workflowlog_asyncoperation_childworkflow")]
		public System.Collections.Generic.IEnumerable<Xrm.WorkflowLog> lk_workflowlog_asyncoperation_childworkflow
		{
			get
			{
				return this.GetRelatedEntities<Xrm.WorkflowLog>("lk_workflowlog_asyncoperation_childworkflow", null);
			}
			set
			{
				this.SetRelatedEntities<Xrm.WorkflowLog>("lk_workflowlog_asyncoperation_childworkflow", "lk_workflowlog_asyncoperation_childworkflow", null, value);
			}
		}

		/// <summary>
		/// 1:N, lk_workflowlog_asyncoperations
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("lk_workflowlog_asyncoperations")]
		public System.Collections.Generic.IEnumerable<Xrm.WorkflowLog> lk_workflowlog_asyncoperations
		{
			get
			{
				return this.GetRelatedEntities<Xrm.WorkflowLog>("lk_workflowlog_asyncoperations", null);
			}
			set
			{
				this.SetRelatedEntities<Xrm.WorkflowLog>("lk_workflowlog_asyncoperations", "lk_workflowlog_asyncoperations", null, value);
			}
		}

		/// <summary>
		/// 1:N, userentityinstancedata_asyncoperation
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("userentityinstancedata_asyncoperation")]
		public System.Collections.Generic.IEnumerable<Xrm.UserEntityInstanceData> userentityinstancedata_asyncoperation
		{
			get
			{
				return this.GetRelatedEntities<Xrm.UserEntityInstanceData>("userentityinstancedata_asyncoperation", null);
			}
			set
			{
				this.SetRelatedEntities<Xrm.UserEntityInstanceData>("userentityinstancedata_asyncoperation", "userentityinstancedata_asyncoperation", null, value);
			}
		}

		/// <summary>
		/// N:1, Account_AsyncOperations
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("Account_AsyncOperations")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		public Xrm.Account Account_AsyncOperations
		{
			get
			{
				return this.GetRelatedEntity<Xrm.Account>("Account_AsyncOperations", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.Account>("Account_AsyncOperations", "Account_AsyncOperations", null, value);
			}
		}

		/// <summary>
		/// N:1, ActivityMimeAttachment_AsyncOperations
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("ActivityMimeAttachment_AsyncOperations")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		public Xrm.ActivityMimeAttachment ActivityMimeAttachment_AsyncOperations
		{
			get
			{
				return this.GetRelatedEntity<Xrm.ActivityMimeAttachment>("ActivityMimeAttachment_AsyncOperations", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.ActivityMimeAttachment>("ActivityMimeAttachment_AsyncOperations", "ActivityMimeAttachment_AsyncOperations", null, value);
			}
		}

		/// <summary>
		/// N:1, ActivityPointer_AsyncOperations
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("ActivityPointer_AsyncOperations")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		public Xrm.ActivityPointer ActivityPointer_AsyncOperations
		{
			get
			{
				return this.GetRelatedEntity<Xrm.ActivityPointer>("ActivityPointer_AsyncOperations", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.ActivityPointer>("ActivityPointer_AsyncOperations", "ActivityPointer_AsyncOperations", null, value);
			}
		}

		/// <summary>
		/// N:1, adx_contentsnippet_AsyncOperations
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("adx_contentsnippet_AsyncOperations")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		public Xrm.Adx_contentsnippet adx_contentsnippet_AsyncOperations
		{
			get
			{
				return this.GetRelatedEntity<Xrm.Adx_contentsnippet>("adx_contentsnippet_AsyncOperations", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.Adx_contentsnippet>("adx_contentsnippet_AsyncOperations", "adx_contentsnippet_AsyncOperations", null, value);
			}
		}

		/// <summary>
		/// N:1, adx_pagetemplate_AsyncOperations
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("adx_pagetemplate_AsyncOperations")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		public Xrm.Adx_pagetemplate adx_pagetemplate_AsyncOperations
		{
			get
			{
				return this.GetRelatedEntity<Xrm.Adx_pagetemplate>("adx_pagetemplate_AsyncOperations", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.Adx_pagetemplate>("adx_pagetemplate_AsyncOperations", "adx_pagetemplate_AsyncOperations", null, value);
			}
		}

		/// <summary>
		/// N:1, adx_sitemarker_AsyncOperations
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("adx_sitemarker_AsyncOperations")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		public Xrm.Adx_sitemarker adx_sitemarker_AsyncOperations
		{
			get
			{
				return this.GetRelatedEntity<Xrm.Adx_sitemarker>("adx_sitemarker_AsyncOperations", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.Adx_sitemarker>("adx_sitemarker_AsyncOperations", "adx_sitemarker_AsyncOperations", null, value);
			}
		}

		/// <summary>
		/// N:1, adx_sitesetting_AsyncOperations
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("adx_sitesetting_AsyncOperations")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		public Xrm.Adx_sitesetting adx_sitesetting_AsyncOperations
		{
			get
			{
				return this.GetRelatedEntity<Xrm.Adx_sitesetting>("adx_sitesetting_AsyncOperations", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.Adx_sitesetting>("adx_sitesetting_AsyncOperations", "adx_sitesetting_AsyncOperations", null, value);
			}
		}

		/// <summary>
		/// N:1, adx_webfile_AsyncOperations
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("adx_webfile_AsyncOperations")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		public Xrm.Adx_webfile adx_webfile_AsyncOperations
		{
			get
			{
				return this.GetRelatedEntity<Xrm.Adx_webfile>("adx_webfile_AsyncOperations", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.Adx_webfile>("adx_webfile_AsyncOperations", "adx_webfile_AsyncOperations", null, value);
			}
		}

		/// <summary>
		/// N:1, adx_weblink_AsyncOperations
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("adx_weblink_AsyncOperations")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		public Xrm.Adx_weblink adx_weblink_AsyncOperations
		{
			get
			{
				return this.GetRelatedEntity<Xrm.Adx_weblink>("adx_weblink_AsyncOperations", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.Adx_weblink>("adx_weblink_AsyncOperations", "adx_weblink_AsyncOperations", null, value);
			}
		}

		/// <summary>
		/// N:1, adx_weblinkset_AsyncOperations
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("adx_weblinkset_AsyncOperations")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		public Xrm.Adx_weblinkset adx_weblinkset_AsyncOperations
		{
			get
			{
				return this.GetRelatedEntity<Xrm.Adx_weblinkset>("adx_weblinkset_AsyncOperations", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.Adx_weblinkset>("adx_weblinkset_AsyncOperations", "adx_weblinkset_AsyncOperations", null, value);
			}
		}

		/// <summary>
		/// N:1, adx_webnotificationurl_AsyncOperations
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("adx_webnotificationurl_AsyncOperations")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		public Xrm.adx_webnotificationurl adx_webnotificationurl_AsyncOperations
		{
			get
			{
				return this.GetRelatedEntity<Xrm.adx_webnotificationurl>("adx_webnotificationurl_AsyncOperations", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.adx_webnotificationurl>("adx_webnotificationurl_AsyncOperations", "adx_webnotificationurl_AsyncOperations", null, value);
			}
		}

		/// <summary>
		/// N:1, adx_webpage_AsyncOperations
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("adx_webpage_AsyncOperations")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		public Xrm.Adx_webpage adx_webpage_AsyncOperations
		{
			get
			{
				return this.GetRelatedEntity<Xrm.Adx_webpage>("adx_webpage_AsyncOperations", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.Adx_webpage>("adx_webpage_AsyncOperations", "adx_webpage_AsyncOperations", null, value);
			}
		}

		/// <summary>
		/// N:1, adx_webrole_AsyncOperations
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("adx_webrole_AsyncOperations")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		public Xrm.Adx_webrole adx_webrole_AsyncOperations
		{
			get
			{
				return this.GetRelatedEntity<Xrm.Adx_webrole>("adx_webrole_AsyncOperations", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.Adx_webrole>("adx_webrole_AsyncOperations", "adx_webrole_AsyncOperations", null, value);
			}
		}

		/// <summary>
		/// N:1, adx_website_AsyncOperations
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("adx_website_AsyncOperations")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		public Xrm.Adx_website adx_website_AsyncOperations
		{
			get
			{
				return this.GetRelatedEntity<Xrm.Adx_website>("adx_website_AsyncOperations", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.Adx_website>("adx_website_AsyncOperations", "adx_website_AsyncOperations", null, value);
			}
		}

		/// <summary>
		/// N:1, Annotation_AsyncOperations
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("Annotation_AsyncOperations")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		public Xrm.Annotation Annotation_AsyncOperations
		{
			get
			{
				return this.GetRelatedEntity<Xrm.Annotation>("Annotation_AsyncOperations", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.Annotation>("Annotation_AsyncOperations", "Annotation_AsyncOperations", null, value);
			}
		}

		/// <summary>
		/// N:1, AnnualFiscalCalendar_AsyncOperations
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("AnnualFiscalCalendar_AsyncOperations")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		public Xrm.AnnualFiscalCalendar AnnualFiscalCalendar_AsyncOperations
		{
			get
			{
				return this.GetRelatedEntity<Xrm.AnnualFiscalCalendar>("AnnualFiscalCalendar_AsyncOperations", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.AnnualFiscalCalendar>("AnnualFiscalCalendar_AsyncOperations", "AnnualFiscalCalendar_AsyncOperations", null, value);
			}
		}

		/// <summary>
		/// N:1, Appointment_AsyncOperations
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("Appointment_AsyncOperations")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		public Xrm.Appointment Appointment_AsyncOperations
		{
			get
			{
				return this.GetRelatedEntity<Xrm.Appointment>("Appointment_AsyncOperations", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.Appointment>("Appointment_AsyncOperations", "Appointment_AsyncOperations", null, value);
			}
		}

		/// <summary>
		/// N:1, AttributeMap_AsyncOperations
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("AttributeMap_AsyncOperations")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		public Xrm.AttributeMap AttributeMap_AsyncOperations
		{
			get
			{
				return this.GetRelatedEntity<Xrm.AttributeMap>("AttributeMap_AsyncOperations", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.AttributeMap>("AttributeMap_AsyncOperations", "AttributeMap_AsyncOperations", null, value);
			}
		}

		/// <summary>
		/// N:1, BulkOperation_AsyncOperations
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("BulkOperation_AsyncOperations")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		public Xrm.BulkOperation BulkOperation_AsyncOperations
		{
			get
			{
				return this.GetRelatedEntity<Xrm.BulkOperation>("BulkOperation_AsyncOperations", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.BulkOperation>("BulkOperation_AsyncOperations", "BulkOperation_AsyncOperations", null, value);
			}
		}

		/// <summary>
		/// N:1, BulkOperationLog_AsyncOperations
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("BulkOperationLog_AsyncOperations")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		public Xrm.BulkOperationLog BulkOperationLog_AsyncOperations
		{
			get
			{
				return this.GetRelatedEntity<Xrm.BulkOperationLog>("BulkOperationLog_AsyncOperations", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.BulkOperationLog>("BulkOperationLog_AsyncOperations", "BulkOperationLog_AsyncOperations", null, value);
			}
		}

		/// <summary>
		/// N:1, business_unit_asyncoperation
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("business_unit_asyncoperation")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("owningbusinessunit")]
		public Xrm.BusinessUnit business_unit_asyncoperation
		{
			get
			{
				return this.GetRelatedEntity<Xrm.BusinessUnit>("business_unit_asyncoperation", null);
			}
		}

		/// <summary>
		/// N:1, BusinessUnit_AsyncOperations
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("BusinessUnit_AsyncOperations")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		public Xrm.BusinessUnit BusinessUnit_AsyncOperations
		{
			get
			{
				return this.GetRelatedEntity<Xrm.BusinessUnit>("BusinessUnit_AsyncOperations", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.BusinessUnit>("BusinessUnit_AsyncOperations", "BusinessUnit_AsyncOperations", null, value);
			}
		}

		/// <summary>
		/// N:1, BusinessUnitNewsArticle_AsyncOperations
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("BusinessUnitNewsArticle_AsyncOperations")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		public Xrm.BusinessUnitNewsArticle BusinessUnitNewsArticle_AsyncOperations
		{
			get
			{
				return this.GetRelatedEntity<Xrm.BusinessUnitNewsArticle>("BusinessUnitNewsArticle_AsyncOperations", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.BusinessUnitNewsArticle>("BusinessUnitNewsArticle_AsyncOperations", "BusinessUnitNewsArticle_AsyncOperations", null, value);
			}
		}

		/// <summary>
		/// N:1, Calendar_AsyncOperations
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("Calendar_AsyncOperations")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		public Xrm.Calendar Calendar_AsyncOperations
		{
			get
			{
				return this.GetRelatedEntity<Xrm.Calendar>("Calendar_AsyncOperations", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.Calendar>("Calendar_AsyncOperations", "Calendar_AsyncOperations", null, value);
			}
		}

		/// <summary>
		/// N:1, Campaign_AsyncOperations
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("Campaign_AsyncOperations")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		public Xrm.Campaign Campaign_AsyncOperations
		{
			get
			{
				return this.GetRelatedEntity<Xrm.Campaign>("Campaign_AsyncOperations", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.Campaign>("Campaign_AsyncOperations", "Campaign_AsyncOperations", null, value);
			}
		}

		/// <summary>
		/// N:1, CampaignActivity_AsyncOperations
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("CampaignActivity_AsyncOperations")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		public Xrm.CampaignActivity CampaignActivity_AsyncOperations
		{
			get
			{
				return this.GetRelatedEntity<Xrm.CampaignActivity>("CampaignActivity_AsyncOperations", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.CampaignActivity>("CampaignActivity_AsyncOperations", "CampaignActivity_AsyncOperations", null, value);
			}
		}

		/// <summary>
		/// N:1, CampaignResponse_AsyncOperations
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("CampaignResponse_AsyncOperations")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		public Xrm.CampaignResponse CampaignResponse_AsyncOperations
		{
			get
			{
				return this.GetRelatedEntity<Xrm.CampaignResponse>("CampaignResponse_AsyncOperations", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.CampaignResponse>("CampaignResponse_AsyncOperations", "CampaignResponse_AsyncOperations", null, value);
			}
		}

		/// <summary>
		/// N:1, Competitor_AsyncOperations
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("Competitor_AsyncOperations")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		public Xrm.Competitor Competitor_AsyncOperations
		{
			get
			{
				return this.GetRelatedEntity<Xrm.Competitor>("Competitor_AsyncOperations", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.Competitor>("Competitor_AsyncOperations", "Competitor_AsyncOperations", null, value);
			}
		}

		/// <summary>
		/// N:1, Connection_AsyncOperations
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("Connection_AsyncOperations")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		public Xrm.Connection Connection_AsyncOperations
		{
			get
			{
				return this.GetRelatedEntity<Xrm.Connection>("Connection_AsyncOperations", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.Connection>("Connection_AsyncOperations", "Connection_AsyncOperations", null, value);
			}
		}

		/// <summary>
		/// N:1, Connection_Role_AsyncOperations
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("Connection_Role_AsyncOperations")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		public Xrm.ConnectionRole Connection_Role_AsyncOperations
		{
			get
			{
				return this.GetRelatedEntity<Xrm.ConnectionRole>("Connection_Role_AsyncOperations", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.ConnectionRole>("Connection_Role_AsyncOperations", "Connection_Role_AsyncOperations", null, value);
			}
		}

		/// <summary>
		/// N:1, ConstraintBasedGroup_AsyncOperations
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("ConstraintBasedGroup_AsyncOperations")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		public Xrm.ConstraintBasedGroup ConstraintBasedGroup_AsyncOperations
		{
			get
			{
				return this.GetRelatedEntity<Xrm.ConstraintBasedGroup>("ConstraintBasedGroup_AsyncOperations", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.ConstraintBasedGroup>("ConstraintBasedGroup_AsyncOperations", "ConstraintBasedGroup_AsyncOperations", null, value);
			}
		}

		/// <summary>
		/// N:1, Contact_AsyncOperations
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("Contact_AsyncOperations")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		public Xrm.Contact Contact_AsyncOperations
		{
			get
			{
				return this.GetRelatedEntity<Xrm.Contact>("Contact_AsyncOperations", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.Contact>("Contact_AsyncOperations", "Contact_AsyncOperations", null, value);
			}
		}

		/// <summary>
		/// N:1, Contract_AsyncOperations
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("Contract_AsyncOperations")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		public Xrm.Contract Contract_AsyncOperations
		{
			get
			{
				return this.GetRelatedEntity<Xrm.Contract>("Contract_AsyncOperations", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.Contract>("Contract_AsyncOperations", "Contract_AsyncOperations", null, value);
			}
		}

		/// <summary>
		/// N:1, ContractDetail_AsyncOperations
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("ContractDetail_AsyncOperations")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		public Xrm.ContractDetail ContractDetail_AsyncOperations
		{
			get
			{
				return this.GetRelatedEntity<Xrm.ContractDetail>("ContractDetail_AsyncOperations", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.ContractDetail>("ContractDetail_AsyncOperations", "ContractDetail_AsyncOperations", null, value);
			}
		}

		/// <summary>
		/// N:1, ContractTemplate_AsyncOperations
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("ContractTemplate_AsyncOperations")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		public Xrm.ContractTemplate ContractTemplate_AsyncOperations
		{
			get
			{
				return this.GetRelatedEntity<Xrm.ContractTemplate>("ContractTemplate_AsyncOperations", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.ContractTemplate>("ContractTemplate_AsyncOperations", "ContractTemplate_AsyncOperations", null, value);
			}
		}

		/// <summary>
		/// N:1, CustomerAddress_AsyncOperations
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("CustomerAddress_AsyncOperations")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		public Xrm.CustomerAddress CustomerAddress_AsyncOperations
		{
			get
			{
				return this.GetRelatedEntity<Xrm.CustomerAddress>("CustomerAddress_AsyncOperations", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.CustomerAddress>("CustomerAddress_AsyncOperations", "CustomerAddress_AsyncOperations", null, value);
			}
		}

		/// <summary>
		/// N:1, CustomerOpportunityRole_AsyncOperations
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("CustomerOpportunityRole_AsyncOperations")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		public Xrm.CustomerOpportunityRole CustomerOpportunityRole_AsyncOperations
		{
			get
			{
				return this.GetRelatedEntity<Xrm.CustomerOpportunityRole>("CustomerOpportunityRole_AsyncOperations", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.CustomerOpportunityRole>("CustomerOpportunityRole_AsyncOperations", "CustomerOpportunityRole_AsyncOperations", null, value);
			}
		}

		/// <summary>
		/// N:1, CustomerRelationship_AsyncOperations
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("CustomerRelationship_AsyncOperations")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		public Xrm.CustomerRelationship CustomerRelationship_AsyncOperations
		{
			get
			{
				return this.GetRelatedEntity<Xrm.CustomerRelationship>("CustomerRelationship_AsyncOperations", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.CustomerRelationship>("CustomerRelationship_AsyncOperations", "CustomerRelationship_AsyncOperations", null, value);
			}
		}

		/// <summary>
		/// N:1, Discount_AsyncOperations
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("Discount_AsyncOperations")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		public Xrm.Discount Discount_AsyncOperations
		{
			get
			{
				return this.GetRelatedEntity<Xrm.Discount>("Discount_AsyncOperations", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.Discount>("Discount_AsyncOperations", "Discount_AsyncOperations", null, value);
			}
		}

		/// <summary>
		/// N:1, DiscountType_AsyncOperations
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("DiscountType_AsyncOperations")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		public Xrm.DiscountType DiscountType_AsyncOperations
		{
			get
			{
				return this.GetRelatedEntity<Xrm.DiscountType>("DiscountType_AsyncOperations", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.DiscountType>("DiscountType_AsyncOperations", "DiscountType_AsyncOperations", null, value);
			}
		}

		/// <summary>
		/// N:1, DisplayString_AsyncOperations
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("DisplayString_AsyncOperations")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		public Xrm.DisplayString DisplayString_AsyncOperations
		{
			get
			{
				return this.GetRelatedEntity<Xrm.DisplayString>("DisplayString_AsyncOperations", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.DisplayString>("DisplayString_AsyncOperations", "DisplayString_AsyncOperations", null, value);
			}
		}

		/// <summary>
		/// N:1, Email_AsyncOperations
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("Email_AsyncOperations")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		public Xrm.Email Email_AsyncOperations
		{
			get
			{
				return this.GetRelatedEntity<Xrm.Email>("Email_AsyncOperations", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.Email>("Email_AsyncOperations", "Email_AsyncOperations", null, value);
			}
		}

		/// <summary>
		/// N:1, EntityMap_AsyncOperations
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("EntityMap_AsyncOperations")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		public Xrm.EntityMap EntityMap_AsyncOperations
		{
			get
			{
				return this.GetRelatedEntity<Xrm.EntityMap>("EntityMap_AsyncOperations", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.EntityMap>("EntityMap_AsyncOperations", "EntityMap_AsyncOperations", null, value);
			}
		}

		/// <summary>
		/// N:1, Equipment_AsyncOperations
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("Equipment_AsyncOperations")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		public Xrm.Equipment Equipment_AsyncOperations
		{
			get
			{
				return this.GetRelatedEntity<Xrm.Equipment>("Equipment_AsyncOperations", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.Equipment>("Equipment_AsyncOperations", "Equipment_AsyncOperations", null, value);
			}
		}

		/// <summary>
		/// N:1, Fax_AsyncOperations
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("Fax_AsyncOperations")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		public Xrm.Fax Fax_AsyncOperations
		{
			get
			{
				return this.GetRelatedEntity<Xrm.Fax>("Fax_AsyncOperations", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.Fax>("Fax_AsyncOperations", "Fax_AsyncOperations", null, value);
			}
		}

		/// <summary>
		/// N:1, FixedMonthlyFiscalCalendar_AsyncOperations
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("FixedMonthlyFiscalCalendar_AsyncOperations")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		public Xrm.FixedMonthlyFiscalCalendar FixedMonthlyFiscalCalendar_AsyncOperations
		{
			get
			{
				return this.GetRelatedEntity<Xrm.FixedMonthlyFiscalCalendar>("FixedMonthlyFiscalCalendar_AsyncOperations", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.FixedMonthlyFiscalCalendar>("FixedMonthlyFiscalCalendar_AsyncOperations", "FixedMonthlyFiscalCalendar_AsyncOperations", null, value);
			}
		}

		/// <summary>
		/// N:1, Goal_AsyncOperations
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("Goal_AsyncOperations")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		public Xrm.Goal Goal_AsyncOperations
		{
			get
			{
				return this.GetRelatedEntity<Xrm.Goal>("Goal_AsyncOperations", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.Goal>("Goal_AsyncOperations", "Goal_AsyncOperations", null, value);
			}
		}

		/// <summary>
		/// N:1, goalrollupquery_AsyncOperations
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("goalrollupquery_AsyncOperations")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		public Xrm.GoalRollupQuery goalrollupquery_AsyncOperations
		{
			get
			{
				return this.GetRelatedEntity<Xrm.GoalRollupQuery>("goalrollupquery_AsyncOperations", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.GoalRollupQuery>("goalrollupquery_AsyncOperations", "goalrollupquery_AsyncOperations", null, value);
			}
		}

		/// <summary>
		/// N:1, Import_AsyncOperations
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("Import_AsyncOperations")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		public Xrm.Import Import_AsyncOperations
		{
			get
			{
				return this.GetRelatedEntity<Xrm.Import>("Import_AsyncOperations", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.Import>("Import_AsyncOperations", "Import_AsyncOperations", null, value);
			}
		}

		/// <summary>
		/// N:1, ImportFile_AsyncOperations
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("ImportFile_AsyncOperations")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		public Xrm.ImportFile ImportFile_AsyncOperations
		{
			get
			{
				return this.GetRelatedEntity<Xrm.ImportFile>("ImportFile_AsyncOperations", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.ImportFile>("ImportFile_AsyncOperations", "ImportFile_AsyncOperations", null, value);
			}
		}

		/// <summary>
		/// N:1, ImportLog_AsyncOperations
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("ImportLog_AsyncOperations")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		public Xrm.ImportLog ImportLog_AsyncOperations
		{
			get
			{
				return this.GetRelatedEntity<Xrm.ImportLog>("ImportLog_AsyncOperations", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.ImportLog>("ImportLog_AsyncOperations", "ImportLog_AsyncOperations", null, value);
			}
		}

		/// <summary>
		/// N:1, ImportMap_AsyncOperations
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("ImportMap_AsyncOperations")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		public Xrm.ImportMap ImportMap_AsyncOperations
		{
			get
			{
				return this.GetRelatedEntity<Xrm.ImportMap>("ImportMap_AsyncOperations", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.ImportMap>("ImportMap_AsyncOperations", "ImportMap_AsyncOperations", null, value);
			}
		}

		/// <summary>
		/// N:1, Incident_AsyncOperations
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("Incident_AsyncOperations")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		public Xrm.Incident Incident_AsyncOperations
		{
			get
			{
				return this.GetRelatedEntity<Xrm.Incident>("Incident_AsyncOperations", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.Incident>("Incident_AsyncOperations", "Incident_AsyncOperations", null, value);
			}
		}

		/// <summary>
		/// N:1, IncidentResolution_AsyncOperations
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("IncidentResolution_AsyncOperations")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		public Xrm.IncidentResolution IncidentResolution_AsyncOperations
		{
			get
			{
				return this.GetRelatedEntity<Xrm.IncidentResolution>("IncidentResolution_AsyncOperations", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.IncidentResolution>("IncidentResolution_AsyncOperations", "IncidentResolution_AsyncOperations", null, value);
			}
		}

		/// <summary>
		/// N:1, Invoice_AsyncOperations
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("Invoice_AsyncOperations")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		public Xrm.Invoice Invoice_AsyncOperations
		{
			get
			{
				return this.GetRelatedEntity<Xrm.Invoice>("Invoice_AsyncOperations", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.Invoice>("Invoice_AsyncOperations", "Invoice_AsyncOperations", null, value);
			}
		}

		/// <summary>
		/// N:1, InvoiceDetail_AsyncOperations
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("InvoiceDetail_AsyncOperations")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		public Xrm.InvoiceDetail InvoiceDetail_AsyncOperations
		{
			get
			{
				return this.GetRelatedEntity<Xrm.InvoiceDetail>("InvoiceDetail_AsyncOperations", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.InvoiceDetail>("InvoiceDetail_AsyncOperations", "InvoiceDetail_AsyncOperations", null, value);
			}
		}

		/// <summary>
		/// N:1, IsvConfig_AsyncOperations
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("IsvConfig_AsyncOperations")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		public Xrm.IsvConfig IsvConfig_AsyncOperations
		{
			get
			{
				return this.GetRelatedEntity<Xrm.IsvConfig>("IsvConfig_AsyncOperations", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.IsvConfig>("IsvConfig_AsyncOperations", "IsvConfig_AsyncOperations", null, value);
			}
		}

		/// <summary>
		/// N:1, KbArticle_AsyncOperations
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("KbArticle_AsyncOperations")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		public Xrm.KbArticle KbArticle_AsyncOperations
		{
			get
			{
				return this.GetRelatedEntity<Xrm.KbArticle>("KbArticle_AsyncOperations", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.KbArticle>("KbArticle_AsyncOperations", "KbArticle_AsyncOperations", null, value);
			}
		}

		/// <summary>
		/// N:1, KbArticleComment_AsyncOperations
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("KbArticleComment_AsyncOperations")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		public Xrm.KbArticleComment KbArticleComment_AsyncOperations
		{
			get
			{
				return this.GetRelatedEntity<Xrm.KbArticleComment>("KbArticleComment_AsyncOperations", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.KbArticleComment>("KbArticleComment_AsyncOperations", "KbArticleComment_AsyncOperations", null, value);
			}
		}

		/// <summary>
		/// N:1, KbArticleTemplate_AsyncOperations
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("KbArticleTemplate_AsyncOperations")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		public Xrm.KbArticleTemplate KbArticleTemplate_AsyncOperations
		{
			get
			{
				return this.GetRelatedEntity<Xrm.KbArticleTemplate>("KbArticleTemplate_AsyncOperations", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.KbArticleTemplate>("KbArticleTemplate_AsyncOperations", "KbArticleTemplate_AsyncOperations", null, value);
			}
		}

		/// <summary>
		/// N:1, Lead_AsyncOperations
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("Lead_AsyncOperations")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		public Xrm.Lead Lead_AsyncOperations
		{
			get
			{
				return this.GetRelatedEntity<Xrm.Lead>("Lead_AsyncOperations", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.Lead>("Lead_AsyncOperations", "Lead_AsyncOperations", null, value);
			}
		}

		/// <summary>
		/// N:1, Letter_AsyncOperations
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("Letter_AsyncOperations")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		public Xrm.Letter Letter_AsyncOperations
		{
			get
			{
				return this.GetRelatedEntity<Xrm.Letter>("Letter_AsyncOperations", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.Letter>("Letter_AsyncOperations", "Letter_AsyncOperations", null, value);
			}
		}

		/// <summary>
		/// N:1, List_AsyncOperations
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("List_AsyncOperations")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		public Xrm.List List_AsyncOperations
		{
			get
			{
				return this.GetRelatedEntity<Xrm.List>("List_AsyncOperations", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.List>("List_AsyncOperations", "List_AsyncOperations", null, value);
			}
		}

		/// <summary>
		/// N:1, lk_asyncoperation_createdby
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("lk_asyncoperation_createdby")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("createdby")]
		public Xrm.SystemUser lk_asyncoperation_createdby
		{
			get
			{
				return this.GetRelatedEntity<Xrm.SystemUser>("lk_asyncoperation_createdby", null);
			}
		}

		/// <summary>
		/// N:1, lk_asyncoperation_createdonbehalfby
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("lk_asyncoperation_createdonbehalfby")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("createdonbehalfby")]
		public Xrm.SystemUser lk_asyncoperation_createdonbehalfby
		{
			get
			{
				return this.GetRelatedEntity<Xrm.SystemUser>("lk_asyncoperation_createdonbehalfby", null);
			}
		}

		/// <summary>
		/// N:1, lk_asyncoperation_modifiedby
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("lk_asyncoperation_modifiedby")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("modifiedby")]
		public Xrm.SystemUser lk_asyncoperation_modifiedby
		{
			get
			{
				return this.GetRelatedEntity<Xrm.SystemUser>("lk_asyncoperation_modifiedby", null);
			}
		}

		/// <summary>
		/// N:1, lk_asyncoperation_modifiedonbehalfby
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("lk_asyncoperation_modifiedonbehalfby")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("modifiedonbehalfby")]
		public Xrm.SystemUser lk_asyncoperation_modifiedonbehalfby
		{
			get
			{
				return this.GetRelatedEntity<Xrm.SystemUser>("lk_asyncoperation_modifiedonbehalfby", null);
			}
		}

		/// <summary>
		/// N:1, lk_asyncoperation_workflowactivationid
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("lk_asyncoperation_workflowactivationid")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("workflowactivationid")]
		public Xrm.Workflow lk_asyncoperation_workflowactivationid
		{
			get
			{
				return this.GetRelatedEntity<Xrm.Workflow>("lk_asyncoperation_workflowactivationid", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.Workflow>("lk_asyncoperation_workflowactivationid", "lk_asyncoperation_workflowactivationid", null, value);
			}
		}

		/// <summary>
		/// N:1, MailMergeTemplate_AsyncOperations
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("MailMergeTemplate_AsyncOperations")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		public Xrm.MailMergeTemplate MailMergeTemplate_AsyncOperations
		{
			get
			{
				return this.GetRelatedEntity<Xrm.MailMergeTemplate>("MailMergeTemplate_AsyncOperations", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.MailMergeTemplate>("MailMergeTemplate_AsyncOperations", "MailMergeTemplate_AsyncOperations", null, value);
			}
		}

		/// <summary>
		/// N:1, metric_AsyncOperations
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("metric_AsyncOperations")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		public Xrm.Metric metric_AsyncOperations
		{
			get
			{
				return this.GetRelatedEntity<Xrm.Metric>("metric_AsyncOperations", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.Metric>("metric_AsyncOperations", "metric_AsyncOperations", null, value);
			}
		}

		/// <summary>
		/// N:1, MonthlyFiscalCalendar_AsyncOperations
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("MonthlyFiscalCalendar_AsyncOperations")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		public Xrm.MonthlyFiscalCalendar MonthlyFiscalCalendar_AsyncOperations
		{
			get
			{
				return this.GetRelatedEntity<Xrm.MonthlyFiscalCalendar>("MonthlyFiscalCalendar_AsyncOperations", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.MonthlyFiscalCalendar>("MonthlyFiscalCalendar_AsyncOperations", "MonthlyFiscalCalendar_AsyncOperations", null, value);
			}
		}

		/// <summary>
		/// N:1, Opportunity_AsyncOperations
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("Opportunity_AsyncOperations")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		public Xrm.Opportunity Opportunity_AsyncOperations
		{
			get
			{
				return this.GetRelatedEntity<Xrm.Opportunity>("Opportunity_AsyncOperations", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.Opportunity>("Opportunity_AsyncOperations", "Opportunity_AsyncOperations", null, value);
			}
		}

		/// <summary>
		/// N:1, OpportunityClose_AsyncOperations
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("OpportunityClose_AsyncOperations")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		public Xrm.OpportunityClose OpportunityClose_AsyncOperations
		{
			get
			{
				return this.GetRelatedEntity<Xrm.OpportunityClose>("OpportunityClose_AsyncOperations", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.OpportunityClose>("OpportunityClose_AsyncOperations", "OpportunityClose_AsyncOperations", null, value);
			}
		}

		/// <summary>
		/// N:1, OpportunityProduct_AsyncOperations
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("OpportunityProduct_AsyncOperations")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		public Xrm.OpportunityProduct OpportunityProduct_AsyncOperations
		{
			get
			{
				return this.GetRelatedEntity<Xrm.OpportunityProduct>("OpportunityProduct_AsyncOperations", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.OpportunityProduct>("OpportunityProduct_AsyncOperations", "OpportunityProduct_AsyncOperations", null, value);
			}
		}

		/// <summary>
		/// N:1, OrderClose_AsyncOperations
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("OrderClose_AsyncOperations")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		public Xrm.OrderClose OrderClose_AsyncOperations
		{
			get
			{
				return this.GetRelatedEntity<Xrm.OrderClose>("OrderClose_AsyncOperations", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.OrderClose>("OrderClose_AsyncOperations", "OrderClose_AsyncOperations", null, value);
			}
		}

		/// <summary>
		/// N:1, Organization_AsyncOperations
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("Organization_AsyncOperations")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		public Xrm.Organization Organization_AsyncOperations
		{
			get
			{
				return this.GetRelatedEntity<Xrm.Organization>("Organization_AsyncOperations", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.Organization>("Organization_AsyncOperations", "Organization_AsyncOperations", null, value);
			}
		}

		/// <summary>
		/// N:1, PhoneCall_AsyncOperations
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("PhoneCall_AsyncOperations")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		public Xrm.PhoneCall PhoneCall_AsyncOperations
		{
			get
			{
				return this.GetRelatedEntity<Xrm.PhoneCall>("PhoneCall_AsyncOperations", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.PhoneCall>("PhoneCall_AsyncOperations", "PhoneCall_AsyncOperations", null, value);
			}
		}

		/// <summary>
		/// N:1, PriceLevel_AsyncOperations
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("PriceLevel_AsyncOperations")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		public Xrm.PriceLevel PriceLevel_AsyncOperations
		{
			get
			{
				return this.GetRelatedEntity<Xrm.PriceLevel>("PriceLevel_AsyncOperations", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.PriceLevel>("PriceLevel_AsyncOperations", "PriceLevel_AsyncOperations", null, value);
			}
		}

		/// <summary>
		/// N:1, Privilege_AsyncOperations
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("Privilege_AsyncOperations")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		public Xrm.Privilege Privilege_AsyncOperations
		{
			get
			{
				return this.GetRelatedEntity<Xrm.Privilege>("Privilege_AsyncOperations", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.Privilege>("Privilege_AsyncOperations", "Privilege_AsyncOperations", null, value);
			}
		}

		/// <summary>
		/// N:1, Product_AsyncOperations
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("Product_AsyncOperations")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		public Xrm.Product Product_AsyncOperations
		{
			get
			{
				return this.GetRelatedEntity<Xrm.Product>("Product_AsyncOperations", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.Product>("Product_AsyncOperations", "Product_AsyncOperations", null, value);
			}
		}

		/// <summary>
		/// N:1, ProductPriceLevel_AsyncOperations
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("ProductPriceLevel_AsyncOperations")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		public Xrm.ProductPriceLevel ProductPriceLevel_AsyncOperations
		{
			get
			{
				return this.GetRelatedEntity<Xrm.ProductPriceLevel>("ProductPriceLevel_AsyncOperations", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.ProductPriceLevel>("ProductPriceLevel_AsyncOperations", "ProductPriceLevel_AsyncOperations", null, value);
			}
		}

		/// <summary>
		/// N:1, QuarterlyFiscalCalendar_AsyncOperations
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("QuarterlyFiscalCalendar_AsyncOperations")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		public Xrm.QuarterlyFiscalCalendar QuarterlyFiscalCalendar_AsyncOperations
		{
			get
			{
				return this.GetRelatedEntity<Xrm.QuarterlyFiscalCalendar>("QuarterlyFiscalCalendar_AsyncOperations", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.QuarterlyFiscalCalendar>("QuarterlyFiscalCalendar_AsyncOperations", "QuarterlyFiscalCalendar_AsyncOperations", null, value);
			}
		}

		/// <summary>
		/// N:1, Queue_AsyncOperations
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("Queue_AsyncOperations")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		public Xrm.Queue Queue_AsyncOperations
		{
			get
			{
				return this.GetRelatedEntity<Xrm.Queue>("Queue_AsyncOperations", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.Queue>("Queue_AsyncOperations", "Queue_AsyncOperations", null, value);
			}
		}

		/// <summary>
		/// N:1, QueueItem_AsyncOperations
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("QueueItem_AsyncOperations")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		public Xrm.QueueItem QueueItem_AsyncOperations
		{
			get
			{
				return this.GetRelatedEntity<Xrm.QueueItem>("QueueItem_AsyncOperations", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.QueueItem>("QueueItem_AsyncOperations", "QueueItem_AsyncOperations", null, value);
			}
		}

		/// <summary>
		/// N:1, Quote_AsyncOperations
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("Quote_AsyncOperations")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		public Xrm.Quote Quote_AsyncOperations
		{
			get
			{
				return this.GetRelatedEntity<Xrm.Quote>("Quote_AsyncOperations", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.Quote>("Quote_AsyncOperations", "Quote_AsyncOperations", null, value);
			}
		}

		/// <summary>
		/// N:1, QuoteClose_AsyncOperations
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("QuoteClose_AsyncOperations")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		public Xrm.QuoteClose QuoteClose_AsyncOperations
		{
			get
			{
				return this.GetRelatedEntity<Xrm.QuoteClose>("QuoteClose_AsyncOperations", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.QuoteClose>("QuoteClose_AsyncOperations", "QuoteClose_AsyncOperations", null, value);
			}
		}

		/// <summary>
		/// N:1, QuoteDetail_AsyncOperations
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("QuoteDetail_AsyncOperations")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		public Xrm.QuoteDetail QuoteDetail_AsyncOperations
		{
			get
			{
				return this.GetRelatedEntity<Xrm.QuoteDetail>("QuoteDetail_AsyncOperations", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.QuoteDetail>("QuoteDetail_AsyncOperations", "QuoteDetail_AsyncOperations", null, value);
			}
		}

		/// <summary>
		/// N:1, RecurringAppointmentMaster_AsyncOperations
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("RecurringAppointmentMaster_AsyncOperations")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		public Xrm.RecurringAppointmentMaster RecurringAppointmentMaster_AsyncOperations
		{
			get
			{
				return this.GetRelatedEntity<Xrm.RecurringAppointmentMaster>("RecurringAppointmentMaster_AsyncOperations", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.RecurringAppointmentMaster>("RecurringAppointmentMaster_AsyncOperations", "RecurringAppointmentMaster_AsyncOperations", null, value);
			}
		}

		/// <summary>
		/// N:1, RelationshipRole_AsyncOperations
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("RelationshipRole_AsyncOperations")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		public Xrm.RelationshipRole RelationshipRole_AsyncOperations
		{
			get
			{
				return this.GetRelatedEntity<Xrm.RelationshipRole>("RelationshipRole_AsyncOperations", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.RelationshipRole>("RelationshipRole_AsyncOperations", "RelationshipRole_AsyncOperations", null, value);
			}
		}

		/// <summary>
		/// N:1, RelationshipRoleMap_AsyncOperations
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("RelationshipRoleMap_AsyncOperations")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		public Xrm.RelationshipRoleMap RelationshipRoleMap_AsyncOperations
		{
			get
			{
				return this.GetRelatedEntity<Xrm.RelationshipRoleMap>("RelationshipRoleMap_AsyncOperations", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.RelationshipRoleMap>("RelationshipRoleMap_AsyncOperations", "RelationshipRoleMap_AsyncOperations", null, value);
			}
		}

		/// <summary>
		/// N:1, Report_AsyncOperations
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("Report_AsyncOperations")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		public Xrm.Report Report_AsyncOperations
		{
			get
			{
				return this.GetRelatedEntity<Xrm.Report>("Report_AsyncOperations", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.Report>("Report_AsyncOperations", "Report_AsyncOperations", null, value);
			}
		}

		/// <summary>
		/// N:1, Resource_AsyncOperations
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("Resource_AsyncOperations")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		public Xrm.Resource Resource_AsyncOperations
		{
			get
			{
				return this.GetRelatedEntity<Xrm.Resource>("Resource_AsyncOperations", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.Resource>("Resource_AsyncOperations", "Resource_AsyncOperations", null, value);
			}
		}

		/// <summary>
		/// N:1, ResourceGroup_AsyncOperations
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("ResourceGroup_AsyncOperations")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		public Xrm.ResourceGroup ResourceGroup_AsyncOperations
		{
			get
			{
				return this.GetRelatedEntity<Xrm.ResourceGroup>("ResourceGroup_AsyncOperations", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.ResourceGroup>("ResourceGroup_AsyncOperations", "ResourceGroup_AsyncOperations", null, value);
			}
		}

		/// <summary>
		/// N:1, ResourceSpec_AsyncOperations
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("ResourceSpec_AsyncOperations")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		public Xrm.ResourceSpec ResourceSpec_AsyncOperations
		{
			get
			{
				return this.GetRelatedEntity<Xrm.ResourceSpec>("ResourceSpec_AsyncOperations", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.ResourceSpec>("ResourceSpec_AsyncOperations", "ResourceSpec_AsyncOperations", null, value);
			}
		}

		/// <summary>
		/// N:1, Role_AsyncOperations
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("Role_AsyncOperations")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		public Xrm.Role Role_AsyncOperations
		{
			get
			{
				return this.GetRelatedEntity<Xrm.Role>("Role_AsyncOperations", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.Role>("Role_AsyncOperations", "Role_AsyncOperations", null, value);
			}
		}

		/// <summary>
		/// N:1, rollupfield_AsyncOperations
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("rollupfield_AsyncOperations")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		public Xrm.RollupField rollupfield_AsyncOperations
		{
			get
			{
				return this.GetRelatedEntity<Xrm.RollupField>("rollupfield_AsyncOperations", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.RollupField>("rollupfield_AsyncOperations", "rollupfield_AsyncOperations", null, value);
			}
		}

		/// <summary>
		/// N:1, SalesLiterature_AsyncOperations
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("SalesLiterature_AsyncOperations")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		public Xrm.SalesLiterature SalesLiterature_AsyncOperations
		{
			get
			{
				return this.GetRelatedEntity<Xrm.SalesLiterature>("SalesLiterature_AsyncOperations", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.SalesLiterature>("SalesLiterature_AsyncOperations", "SalesLiterature_AsyncOperations", null, value);
			}
		}

		/// <summary>
		/// N:1, SalesLiteratureItem_AsyncOperations
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("SalesLiteratureItem_AsyncOperations")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		public Xrm.SalesLiteratureItem SalesLiteratureItem_AsyncOperations
		{
			get
			{
				return this.GetRelatedEntity<Xrm.SalesLiteratureItem>("SalesLiteratureItem_AsyncOperations", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.SalesLiteratureItem>("SalesLiteratureItem_AsyncOperations", "SalesLiteratureItem_AsyncOperations", null, value);
			}
		}

		/// <summary>
		/// N:1, SalesOrder_AsyncOperations
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("SalesOrder_AsyncOperations")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		public Xrm.SalesOrder SalesOrder_AsyncOperations
		{
			get
			{
				return this.GetRelatedEntity<Xrm.SalesOrder>("SalesOrder_AsyncOperations", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.SalesOrder>("SalesOrder_AsyncOperations", "SalesOrder_AsyncOperations", null, value);
			}
		}

		/// <summary>
		/// N:1, SalesOrderDetail_AsyncOperations
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("SalesOrderDetail_AsyncOperations")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		public Xrm.SalesOrderDetail SalesOrderDetail_AsyncOperations
		{
			get
			{
				return this.GetRelatedEntity<Xrm.SalesOrderDetail>("SalesOrderDetail_AsyncOperations", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.SalesOrderDetail>("SalesOrderDetail_AsyncOperations", "SalesOrderDetail_AsyncOperations", null, value);
			}
		}

		/// <summary>
		/// N:1, SavedQuery_AsyncOperations
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("SavedQuery_AsyncOperations")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		public Xrm.SavedQuery SavedQuery_AsyncOperations
		{
			get
			{
				return this.GetRelatedEntity<Xrm.SavedQuery>("SavedQuery_AsyncOperations", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.SavedQuery>("SavedQuery_AsyncOperations", "SavedQuery_AsyncOperations", null, value);
			}
		}

		/// <summary>
		/// N:1, SdkMessageProcessingStep_AsyncOperations
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("SdkMessageProcessingStep_AsyncOperations")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("owningextensionid")]
		public Xrm.SdkMessageProcessingStep SdkMessageProcessingStep_AsyncOperations
		{
			get
			{
				return this.GetRelatedEntity<Xrm.SdkMessageProcessingStep>("SdkMessageProcessingStep_AsyncOperations", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.SdkMessageProcessingStep>("SdkMessageProcessingStep_AsyncOperations", "SdkMessageProcessingStep_AsyncOperations", null, value);
			}
		}

		/// <summary>
		/// N:1, SemiAnnualFiscalCalendar_AsyncOperations
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("SemiAnnualFiscalCalendar_AsyncOperations")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		public Xrm.SemiAnnualFiscalCalendar SemiAnnualFiscalCalendar_AsyncOperations
		{
			get
			{
				return this.GetRelatedEntity<Xrm.SemiAnnualFiscalCalendar>("SemiAnnualFiscalCalendar_AsyncOperations", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.SemiAnnualFiscalCalendar>("SemiAnnualFiscalCalendar_AsyncOperations", "SemiAnnualFiscalCalendar_AsyncOperations", null, value);
			}
		}

		/// <summary>
		/// N:1, Service_AsyncOperations
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("Service_AsyncOperations")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		public Xrm.Service Service_AsyncOperations
		{
			get
			{
				return this.GetRelatedEntity<Xrm.Service>("Service_AsyncOperations", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.Service>("Service_AsyncOperations", "Service_AsyncOperations", null, value);
			}
		}

		/// <summary>
		/// N:1, ServiceAppointment_AsyncOperations
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("ServiceAppointment_AsyncOperations")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		public Xrm.ServiceAppointment ServiceAppointment_AsyncOperations
		{
			get
			{
				return this.GetRelatedEntity<Xrm.ServiceAppointment>("ServiceAppointment_AsyncOperations", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.ServiceAppointment>("ServiceAppointment_AsyncOperations", "ServiceAppointment_AsyncOperations", null, value);
			}
		}

		/// <summary>
		/// N:1, SharePointDocumentLocation_AsyncOperations
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("SharePointDocumentLocation_AsyncOperations")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		public Xrm.SharePointDocumentLocation SharePointDocumentLocation_AsyncOperations
		{
			get
			{
				return this.GetRelatedEntity<Xrm.SharePointDocumentLocation>("SharePointDocumentLocation_AsyncOperations", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.SharePointDocumentLocation>("SharePointDocumentLocation_AsyncOperations", "SharePointDocumentLocation_AsyncOperations", null, value);
			}
		}

		/// <summary>
		/// N:1, SharePointSite_AsyncOperations
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("SharePointSite_AsyncOperations")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		public Xrm.SharePointSite SharePointSite_AsyncOperations
		{
			get
			{
				return this.GetRelatedEntity<Xrm.SharePointSite>("SharePointSite_AsyncOperations", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.SharePointSite>("SharePointSite_AsyncOperations", "SharePointSite_AsyncOperations", null, value);
			}
		}

		/// <summary>
		/// N:1, Site_AsyncOperations
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("Site_AsyncOperations")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		public Xrm.Site Site_AsyncOperations
		{
			get
			{
				return this.GetRelatedEntity<Xrm.Site>("Site_AsyncOperations", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.Site>("Site_AsyncOperations", "Site_AsyncOperations", null, value);
			}
		}

		/// <summary>
		/// N:1, Subject_AsyncOperations
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("Subject_AsyncOperations")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		public Xrm.Subject Subject_AsyncOperations
		{
			get
			{
				return this.GetRelatedEntity<Xrm.Subject>("Subject_AsyncOperations", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.Subject>("Subject_AsyncOperations", "Subject_AsyncOperations", null, value);
			}
		}

		/// <summary>
		/// N:1, system_user_asyncoperation
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("system_user_asyncoperation")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("owninguser")]
		public Xrm.SystemUser system_user_asyncoperation
		{
			get
			{
				return this.GetRelatedEntity<Xrm.SystemUser>("system_user_asyncoperation", null);
			}
		}

		/// <summary>
		/// N:1, SystemForm_AsyncOperations
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("SystemForm_AsyncOperations")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		public Xrm.SystemForm SystemForm_AsyncOperations
		{
			get
			{
				return this.GetRelatedEntity<Xrm.SystemForm>("SystemForm_AsyncOperations", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.SystemForm>("SystemForm_AsyncOperations", "SystemForm_AsyncOperations", null, value);
			}
		}

		/// <summary>
		/// N:1, SystemUser_AsyncOperations
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("SystemUser_AsyncOperations")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		public Xrm.SystemUser SystemUser_AsyncOperations
		{
			get
			{
				return this.GetRelatedEntity<Xrm.SystemUser>("SystemUser_AsyncOperations", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.SystemUser>("SystemUser_AsyncOperations", "SystemUser_AsyncOperations", null, value);
			}
		}

		/// <summary>
		/// N:1, Task_AsyncOperations
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("Task_AsyncOperations")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		public Xrm.Task Task_AsyncOperations
		{
			get
			{
				return this.GetRelatedEntity<Xrm.Task>("Task_AsyncOperations", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.Task>("Task_AsyncOperations", "Task_AsyncOperations", null, value);
			}
		}

		/// <summary>
		/// N:1, team_asyncoperation
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("team_asyncoperation")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("owningteam")]
		public Xrm.Team team_asyncoperation
		{
			get
			{
				return this.GetRelatedEntity<Xrm.Team>("team_asyncoperation", null);
			}
		}

		/// <summary>
		/// N:1, Team_AsyncOperations
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("Team_AsyncOperations")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		public Xrm.Team Team_AsyncOperations
		{
			get
			{
				return this.GetRelatedEntity<Xrm.Team>("Team_AsyncOperations", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.Team>("Team_AsyncOperations", "Team_AsyncOperations", null, value);
			}
		}

		/// <summary>
		/// N:1, Template_AsyncOperations
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("Template_AsyncOperations")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		public Xrm.Template Template_AsyncOperations
		{
			get
			{
				return this.GetRelatedEntity<Xrm.Template>("Template_AsyncOperations", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.Template>("Template_AsyncOperations", "Template_AsyncOperations", null, value);
			}
		}

		/// <summary>
		/// N:1, Territory_AsyncOperations
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("Territory_AsyncOperations")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		public Xrm.Territory Territory_AsyncOperations
		{
			get
			{
				return this.GetRelatedEntity<Xrm.Territory>("Territory_AsyncOperations", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.Territory>("Territory_AsyncOperations", "Territory_AsyncOperations", null, value);
			}
		}

		/// <summary>
		/// N:1, TransactionCurrency_AsyncOperations
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("TransactionCurrency_AsyncOperations")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		public Xrm.TransactionCurrency TransactionCurrency_AsyncOperations
		{
			get
			{
				return this.GetRelatedEntity<Xrm.TransactionCurrency>("TransactionCurrency_AsyncOperations", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.TransactionCurrency>("TransactionCurrency_AsyncOperations", "TransactionCurrency_AsyncOperations", null, value);
			}
		}

		/// <summary>
		/// N:1, UoM_AsyncOperations
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("UoM_AsyncOperations")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		public Xrm.UoM UoM_AsyncOperations
		{
			get
			{
				return this.GetRelatedEntity<Xrm.UoM>("UoM_AsyncOperations", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.UoM>("UoM_AsyncOperations", "UoM_AsyncOperations", null, value);
			}
		}

		/// <summary>
		/// N:1, UoMSchedule_AsyncOperations
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("UoMSchedule_AsyncOperations")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		public Xrm.UoMSchedule UoMSchedule_AsyncOperations
		{
			get
			{
				return this.GetRelatedEntity<Xrm.UoMSchedule>("UoMSchedule_AsyncOperations", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.UoMSchedule>("UoMSchedule_AsyncOperations", "UoMSchedule_AsyncOperations", null, value);
			}
		}

		/// <summary>
		/// N:1, UserForm_AsyncOperations
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("UserForm_AsyncOperations")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		public Xrm.UserForm UserForm_AsyncOperations
		{
			get
			{
				return this.GetRelatedEntity<Xrm.UserForm>("UserForm_AsyncOperations", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.UserForm>("UserForm_AsyncOperations", "UserForm_AsyncOperations", null, value);
			}
		}

		/// <summary>
		/// N:1, UserQuery_AsyncOperations
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("UserQuery_AsyncOperations")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		public Xrm.UserQuery UserQuery_AsyncOperations
		{
			get
			{
				return this.GetRelatedEntity<Xrm.UserQuery>("UserQuery_AsyncOperations", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.UserQuery>("UserQuery_AsyncOperations", "UserQuery_AsyncOperations", null, value);
			}
		}

		#endregion
	}
}
