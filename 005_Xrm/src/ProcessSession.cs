namespace Xrm
{
	[System.Data.Services.IgnorePropertiesAttribute("Item", "Attributes", "EntityState", "FormattedValues", "RelatedEntities", "ExtensionData")]
	[System.Data.Services.Common.DataServiceKeyAttribute("Id")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "5.0.9688.583")]
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Client.Metadata.EntityAttribute("ProcessSessionSet")]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("processsession")]
	public class ProcessSession : Microsoft.Xrm.Client.CrmEntity
	{
		
		public const string EntityLogicalName = "processsession";
		
		public const int EntityTypeCode = 4710;
		
		public ProcessSession() : 
				base(EntityLogicalName)
		{
		}
		
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("activityname")]
		public string ActivityName
		{
			get
			{
				return this.GetAttributeValue<string>("activityname");
			}
			set
			{
				this.SetAttributeValue<string>("ActivityName", "activityname", value);
			}
		}
		
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("canceledby")]
		public Microsoft.Xrm.Client.CrmEntityReference CanceledBy
		{
			get
			{
				return ((Microsoft.Xrm.Client.CrmEntityReference)(this.GetAttributeValue<Microsoft.Xrm.Sdk.EntityReference>("canceledby")));
			}
		}
		
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("canceledon")]
		public System.Nullable<System.DateTime> CanceledOn
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<System.DateTime>>("canceledon");
			}
			set
			{
				this.SetAttributeValue<System.Nullable<System.DateTime>>("CanceledOn", "canceledon", value);
			}
		}
		
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("comments")]
		public string Comments
		{
			get
			{
				return this.GetAttributeValue<string>("comments");
			}
			set
			{
				this.SetAttributeValue<string>("Comments", "comments", value);
			}
		}
		
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("completedby")]
		public Microsoft.Xrm.Client.CrmEntityReference CompletedBy
		{
			get
			{
				return ((Microsoft.Xrm.Client.CrmEntityReference)(this.GetAttributeValue<Microsoft.Xrm.Sdk.EntityReference>("completedby")));
			}
		}
		
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("completedon")]
		public System.Nullable<System.DateTime> CompletedOn
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<System.DateTime>>("completedon");
			}
			set
			{
				this.SetAttributeValue<System.Nullable<System.DateTime>>("CompletedOn", "completedon", value);
			}
		}
		
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("createdby")]
		public Microsoft.Xrm.Client.CrmEntityReference CreatedBy
		{
			get
			{
				return ((Microsoft.Xrm.Client.CrmEntityReference)(this.GetAttributeValue<Microsoft.Xrm.Sdk.EntityReference>("createdby")));
			}
		}
		
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("createdon")]
		public System.Nullable<System.DateTime> CreatedOn
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<System.DateTime>>("createdon");
			}
		}
		
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("createdonbehalfby")]
		public Microsoft.Xrm.Client.CrmEntityReference CreatedOnBehalfBy
		{
			get
			{
				return ((Microsoft.Xrm.Client.CrmEntityReference)(this.GetAttributeValue<Microsoft.Xrm.Sdk.EntityReference>("createdonbehalfby")));
			}
		}
		
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("errorcode")]
		public System.Nullable<int> ErrorCode
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<int>>("errorcode");
			}
			set
			{
				this.SetAttributeValue<System.Nullable<int>>("ErrorCode", "errorcode", value);
			}
		}
		
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("executedby")]
		public Microsoft.Xrm.Client.CrmEntityReference ExecutedBy
		{
			get
			{
				return ((Microsoft.Xrm.Client.CrmEntityReference)(this.GetAttributeValue<Microsoft.Xrm.Sdk.EntityReference>("executedby")));
			}
			set
			{
				this.SetAttributeValue<Microsoft.Xrm.Sdk.EntityReference>("ExecutedBy", "executedby", value);
			}
		}
		
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("executedon")]
		public System.Nullable<System.DateTime> ExecutedOn
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<System.DateTime>>("executedon");
			}
		}
		
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("inputarguments")]
		public string InputArguments
		{
			get
			{
				return this.GetAttributeValue<string>("inputarguments");
			}
			set
			{
				this.SetAttributeValue<string>("InputArguments", "inputarguments", value);
			}
		}
		
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("modifiedby")]
		public Microsoft.Xrm.Client.CrmEntityReference ModifiedBy
		{
			get
			{
				return ((Microsoft.Xrm.Client.CrmEntityReference)(this.GetAttributeValue<Microsoft.Xrm.Sdk.EntityReference>("modifiedby")));
			}
		}
		
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("modifiedon")]
		public System.Nullable<System.DateTime> ModifiedOn
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<System.DateTime>>("modifiedon");
			}
		}
		
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("modifiedonbehalfby")]
		public Microsoft.Xrm.Client.CrmEntityReference ModifiedOnBehalfBy
		{
			get
			{
				return ((Microsoft.Xrm.Client.CrmEntityReference)(this.GetAttributeValue<Microsoft.Xrm.Sdk.EntityReference>("modifiedonbehalfby")));
			}
		}
		
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("name")]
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
		
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("nextlinkedsessionid")]
		public Microsoft.Xrm.Client.CrmEntityReference NextLinkedSessionId
		{
			get
			{
				return ((Microsoft.Xrm.Client.CrmEntityReference)(this.GetAttributeValue<Microsoft.Xrm.Sdk.EntityReference>("nextlinkedsessionid")));
			}
			set
			{
				this.SetAttributeValue<Microsoft.Xrm.Sdk.EntityReference>("NextLinkedSessionId", "nextlinkedsessionid", value);
			}
		}
		
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("originatingsessionid")]
		public Microsoft.Xrm.Client.CrmEntityReference OriginatingSessionId
		{
			get
			{
				return ((Microsoft.Xrm.Client.CrmEntityReference)(this.GetAttributeValue<Microsoft.Xrm.Sdk.EntityReference>("originatingsessionid")));
			}
			set
			{
				this.SetAttributeValue<Microsoft.Xrm.Sdk.EntityReference>("OriginatingSessionId", "originatingsessionid", value);
			}
		}
		
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("ownerid")]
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
		
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("owningbusinessunit")]
		public Microsoft.Xrm.Client.CrmEntityReference OwningBusinessUnit
		{
			get
			{
				return ((Microsoft.Xrm.Client.CrmEntityReference)(this.GetAttributeValue<Microsoft.Xrm.Sdk.EntityReference>("owningbusinessunit")));
			}
		}
		
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("owningteam")]
		public Microsoft.Xrm.Client.CrmEntityReference OwningTeam
		{
			get
			{
				return ((Microsoft.Xrm.Client.CrmEntityReference)(this.GetAttributeValue<Microsoft.Xrm.Sdk.EntityReference>("owningteam")));
			}
		}
		
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("owninguser")]
		public Microsoft.Xrm.Client.CrmEntityReference OwningUser
		{
			get
			{
				return ((Microsoft.Xrm.Client.CrmEntityReference)(this.GetAttributeValue<Microsoft.Xrm.Sdk.EntityReference>("owninguser")));
			}
		}
		
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("previouslinkedsessionid")]
		public Microsoft.Xrm.Client.CrmEntityReference PreviousLinkedSessionId
		{
			get
			{
				return ((Microsoft.Xrm.Client.CrmEntityReference)(this.GetAttributeValue<Microsoft.Xrm.Sdk.EntityReference>("previouslinkedsessionid")));
			}
			set
			{
				this.SetAttributeValue<Microsoft.Xrm.Sdk.EntityReference>("PreviousLinkedSessionId", "previouslinkedsessionid", value);
			}
		}
		
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("processid")]
		public Microsoft.Xrm.Client.CrmEntityReference ProcessId
		{
			get
			{
				return ((Microsoft.Xrm.Client.CrmEntityReference)(this.GetAttributeValue<Microsoft.Xrm.Sdk.EntityReference>("processid")));
			}
			set
			{
				this.SetAttributeValue<Microsoft.Xrm.Sdk.EntityReference>("ProcessId", "processid", value);
			}
		}
		
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("processsessionid")]
		public System.Nullable<System.Guid> ProcessSessionId
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<System.Guid>>("processsessionid");
			}
			set
			{
				this.SetPrimaryIdAttributeValue<System.Nullable<System.Guid>>("ProcessSessionId", "processsessionid", value);
			}
		}
		
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("processsessionid")]
		public override System.Guid Id
		{
			get
			{
				return base.Id;
			}
			set
			{
				this.ProcessSessionId = value;
			}
		}
		
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("processstagename")]
		public string ProcessStageName
		{
			get
			{
				return this.GetAttributeValue<string>("processstagename");
			}
			set
			{
				this.SetAttributeValue<string>("ProcessStageName", "processstagename", value);
			}
		}
		
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("processstate")]
		public string ProcessState
		{
			get
			{
				return this.GetAttributeValue<string>("processstate");
			}
			set
			{
				this.SetAttributeValue<string>("ProcessState", "processstate", value);
			}
		}
		
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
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
		
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("startedby")]
		public Microsoft.Xrm.Client.CrmEntityReference StartedBy
		{
			get
			{
				return ((Microsoft.Xrm.Client.CrmEntityReference)(this.GetAttributeValue<Microsoft.Xrm.Sdk.EntityReference>("startedby")));
			}
		}
		
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("startedon")]
		public System.Nullable<System.DateTime> StartedOn
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<System.DateTime>>("startedon");
			}
			set
			{
				this.SetAttributeValue<System.Nullable<System.DateTime>>("StartedOn", "startedon", value);
			}
		}
		
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("statecode")]
		public System.Nullable<int> StateCode
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<int>>("statecode");
			}
		}
		
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("statuscode")]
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
		
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("stepname")]
		public string StepName
		{
			get
			{
				return this.GetAttributeValue<string>("stepname");
			}
			set
			{
				this.SetAttributeValue<string>("StepName", "stepname", value);
			}
		}
		
		/// <summary>
		/// 1:N, lk_processsession_nextlinkedsessionid
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("lk_processsession_nextlinkedsessionid", Microsoft.Xrm.Sdk.EntityRole.Referenced)]
		public System.Collections.Generic.IEnumerable<Xrm.ProcessSession> Referencedlk_processsession_nextlinkedsessionid
		{
			get
			{
				return this.GetRelatedEntities<Xrm.ProcessSession>("lk_processsession_nextlinkedsessionid", Microsoft.Xrm.Sdk.EntityRole.Referenced);
			}
			set
			{
				this.SetRelatedEntities<Xrm.ProcessSession>("Referencedlk_processsession_nextlinkedsessionid", "lk_processsession_nextlinkedsessionid", Microsoft.Xrm.Sdk.EntityRole.Referenced, value);
			}
		}
		
		/// <summary>
		/// 1:N, lk_processsession_originatingsessionid
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("lk_processsession_originatingsessionid", Microsoft.Xrm.Sdk.EntityRole.Referenced)]
		public System.Collections.Generic.IEnumerable<Xrm.ProcessSession> Referencedlk_processsession_originatingsessionid
		{
			get
			{
				return this.GetRelatedEntities<Xrm.ProcessSession>("lk_processsession_originatingsessionid", Microsoft.Xrm.Sdk.EntityRole.Referenced);
			}
			set
			{
				this.SetRelatedEntities<Xrm.ProcessSession>("Referencedlk_processsession_originatingsessionid", "lk_processsession_originatingsessionid", Microsoft.Xrm.Sdk.EntityRole.Referenced, value);
			}
		}
		
		/// <summary>
		/// 1:N, lk_processsession_previouslinkedsessionid
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("lk_processsession_previouslinkedsessionid", Microsoft.Xrm.Sdk.EntityRole.Referenced)]
		public System.Collections.Generic.IEnumerable<Xrm.ProcessSession> Referencedlk_processsession_previouslinkedsessionid
		{
			get
			{
				return this.GetRelatedEntities<Xrm.ProcessSession>("lk_processsession_previouslinkedsessionid", Microsoft.Xrm.Sdk.EntityRole.Referenced);
			}
			set
			{
				this.SetRelatedEntities<Xrm.ProcessSession>("Referencedlk_processsession_previouslinkedsessionid", "lk_processsession_previouslinkedsessionid", Microsoft.Xrm.Sdk.EntityRole.Referenced, value);
			}
		}
		
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("lk_workflowlog_processsession")]
		public System.Collections.Generic.IEnumerable<Xrm.WorkflowLog> lk_workflowlog_processsession
		{
			get
			{
				return this.GetRelatedEntities<Xrm.WorkflowLog>("lk_workflowlog_processsession", null);
			}
			set
			{
				this.SetRelatedEntities<Xrm.WorkflowLog>("lk_workflowlog_processsession", "lk_workflowlog_processsession", null, value);
			}
		}
		
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("lk_workflowlog_processsession_childworkflow")]
		public System.Collections.Generic.IEnumerable<Xrm.WorkflowLog> lk_workflowlog_processsession_childworkflow
		{
			get
			{
				return this.GetRelatedEntities<Xrm.WorkflowLog>("lk_workflowlog_processsession_childworkflow", null);
			}
			set
			{
				this.SetRelatedEntities<Xrm.WorkflowLog>("lk_workflowlog_processsession_childworkflow", "lk_workflowlog_processsession_childworkflow", null, value);
			}
		}
		
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("processsession_connections1")]
		public System.Collections.Generic.IEnumerable<Xrm.Connection> processsession_connections1
		{
			get
			{
				return this.GetRelatedEntities<Xrm.Connection>("processsession_connections1", null);
			}
			set
			{
				this.SetRelatedEntities<Xrm.Connection>("processsession_connections1", "processsession_connections1", null, value);
			}
		}
		
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("processsession_connections2")]
		public System.Collections.Generic.IEnumerable<Xrm.Connection> processsession_connections2
		{
			get
			{
				return this.GetRelatedEntities<Xrm.Connection>("processsession_connections2", null);
			}
			set
			{
				this.SetRelatedEntities<Xrm.Connection>("processsession_connections2", "processsession_connections2", null, value);
			}
		}
		
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("userentityinstancedata_processsession")]
		public System.Collections.Generic.IEnumerable<Xrm.UserEntityInstanceData> userentityinstancedata_processsession
		{
			get
			{
				return this.GetRelatedEntities<Xrm.UserEntityInstanceData>("userentityinstancedata_processsession", null);
			}
			set
			{
				this.SetRelatedEntities<Xrm.UserEntityInstanceData>("userentityinstancedata_processsession", "userentityinstancedata_processsession", null, value);
			}
		}
		
		/// <summary>
		/// N:1, Account_ProcessSessions
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("Account_ProcessSessions")]
		public Xrm.Account Account_ProcessSessions
		{
			get
			{
				return this.GetRelatedEntity<Xrm.Account>("Account_ProcessSessions", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.Account>("Account_ProcessSessions", "Account_ProcessSessions", null, value);
			}
		}
		
		/// <summary>
		/// N:1, adx_contentsnippet_ProcessSession
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("adx_contentsnippet_ProcessSession")]
		public Xrm.Adx_contentsnippet adx_contentsnippet_ProcessSession
		{
			get
			{
				return this.GetRelatedEntity<Xrm.Adx_contentsnippet>("adx_contentsnippet_ProcessSession", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.Adx_contentsnippet>("adx_contentsnippet_ProcessSession", "adx_contentsnippet_ProcessSession", null, value);
			}
		}
		
		/// <summary>
		/// N:1, adx_pagetemplate_ProcessSession
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("adx_pagetemplate_ProcessSession")]
		public Xrm.Adx_pagetemplate adx_pagetemplate_ProcessSession
		{
			get
			{
				return this.GetRelatedEntity<Xrm.Adx_pagetemplate>("adx_pagetemplate_ProcessSession", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.Adx_pagetemplate>("adx_pagetemplate_ProcessSession", "adx_pagetemplate_ProcessSession", null, value);
			}
		}
		
		/// <summary>
		/// N:1, adx_sitemarker_ProcessSession
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("adx_sitemarker_ProcessSession")]
		public Xrm.Adx_sitemarker adx_sitemarker_ProcessSession
		{
			get
			{
				return this.GetRelatedEntity<Xrm.Adx_sitemarker>("adx_sitemarker_ProcessSession", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.Adx_sitemarker>("adx_sitemarker_ProcessSession", "adx_sitemarker_ProcessSession", null, value);
			}
		}
		
		/// <summary>
		/// N:1, adx_sitesetting_ProcessSession
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("adx_sitesetting_ProcessSession")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		public Xrm.Adx_sitesetting adx_sitesetting_ProcessSession
		{
			get
			{
				return this.GetRelatedEntity<Xrm.Adx_sitesetting>("adx_sitesetting_ProcessSession", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.Adx_sitesetting>("adx_sitesetting_ProcessSession", "adx_sitesetting_ProcessSession", null, value);
			}
		}
		
		/// <summary>
		/// N:1, adx_webfile_ProcessSession
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("adx_webfile_ProcessSession")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		public Xrm.Adx_webfile adx_webfile_ProcessSession
		{
			get
			{
				return this.GetRelatedEntity<Xrm.Adx_webfile>("adx_webfile_ProcessSession", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.Adx_webfile>("adx_webfile_ProcessSession", "adx_webfile_ProcessSession", null, value);
			}
		}
		
		/// <summary>
		/// N:1, adx_weblink_ProcessSession
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("adx_weblink_ProcessSession")]
		public Xrm.Adx_weblink adx_weblink_ProcessSession
		{
			get
			{
				return this.GetRelatedEntity<Xrm.Adx_weblink>("adx_weblink_ProcessSession", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.Adx_weblink>("adx_weblink_ProcessSession", "adx_weblink_ProcessSession", null, value);
			}
		}
		
		/// <summary>
		/// N:1, adx_weblinkset_ProcessSession
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("adx_weblinkset_ProcessSession")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		public Xrm.Adx_weblinkset adx_weblinkset_ProcessSession
		{
			get
			{
				return this.GetRelatedEntity<Xrm.Adx_weblinkset>("adx_weblinkset_ProcessSession", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.Adx_weblinkset>("adx_weblinkset_ProcessSession", "adx_weblinkset_ProcessSession", null, value);
			}
		}
		
		/// <summary>
		/// N:1, adx_webnotificationurl_ProcessSession
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("adx_webnotificationurl_ProcessSession")]
		public Xrm.adx_webnotificationurl adx_webnotificationurl_ProcessSession
		{
			get
			{
				return this.GetRelatedEntity<Xrm.adx_webnotificationurl>("adx_webnotificationurl_ProcessSession", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.adx_webnotificationurl>("adx_webnotificationurl_ProcessSession", "adx_webnotificationurl_ProcessSession", null, value);
			}
		}
		
		/// <summary>
		/// N:1, adx_webpage_ProcessSession
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("adx_webpage_ProcessSession")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		public Xrm.Adx_webpage adx_webpage_ProcessSession
		{
			get
			{
				return this.GetRelatedEntity<Xrm.Adx_webpage>("adx_webpage_ProcessSession", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.Adx_webpage>("adx_webpage_ProcessSession", "adx_webpage_ProcessSession", null, value);
			}
		}
		
		/// <summary>
		/// N:1, adx_webrole_ProcessSession
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("adx_webrole_ProcessSession")]
		public Xrm.Adx_webrole adx_webrole_ProcessSession
		{
			get
			{
				return this.GetRelatedEntity<Xrm.Adx_webrole>("adx_webrole_ProcessSession", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.Adx_webrole>("adx_webrole_ProcessSession", "adx_webrole_ProcessSession", null, value);
			}
		}
		
		/// <summary>
		/// N:1, adx_website_ProcessSession
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("adx_website_ProcessSession")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		public Xrm.Adx_website adx_website_ProcessSession
		{
			get
			{
				return this.GetRelatedEntity<Xrm.Adx_website>("adx_website_ProcessSession", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.Adx_website>("adx_website_ProcessSession", "adx_website_ProcessSession", null, value);
			}
		}
		
		/// <summary>
		/// N:1, Annotation_ProcessSessions
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("Annotation_ProcessSessions")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		public Xrm.Annotation Annotation_ProcessSessions
		{
			get
			{
				return this.GetRelatedEntity<Xrm.Annotation>("Annotation_ProcessSessions", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.Annotation>("Annotation_ProcessSessions", "Annotation_ProcessSessions", null, value);
			}
		}
		
		/// <summary>
		/// N:1, Appointment_ProcessSessions
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("Appointment_ProcessSessions")]
		public Xrm.Appointment Appointment_ProcessSessions
		{
			get
			{
				return this.GetRelatedEntity<Xrm.Appointment>("Appointment_ProcessSessions", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.Appointment>("Appointment_ProcessSessions", "Appointment_ProcessSessions", null, value);
			}
		}
		
		/// <summary>
		/// N:1, BusinessUnit_ProcessSessions
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("BusinessUnit_ProcessSessions")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		public Xrm.BusinessUnit BusinessUnit_ProcessSessions
		{
			get
			{
				return this.GetRelatedEntity<Xrm.BusinessUnit>("BusinessUnit_ProcessSessions", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.BusinessUnit>("BusinessUnit_ProcessSessions", "BusinessUnit_ProcessSessions", null, value);
			}
		}
		
		/// <summary>
		/// N:1, BusinessUnitNewsArticle_ProcessSessions
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("BusinessUnitNewsArticle_ProcessSessions")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		public Xrm.BusinessUnitNewsArticle BusinessUnitNewsArticle_ProcessSessions
		{
			get
			{
				return this.GetRelatedEntity<Xrm.BusinessUnitNewsArticle>("BusinessUnitNewsArticle_ProcessSessions", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.BusinessUnitNewsArticle>("BusinessUnitNewsArticle_ProcessSessions", "BusinessUnitNewsArticle_ProcessSessions", null, value);
			}
		}
		
		/// <summary>
		/// N:1, Campaign_ProcessSessions
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("Campaign_ProcessSessions")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		public Xrm.Campaign Campaign_ProcessSessions
		{
			get
			{
				return this.GetRelatedEntity<Xrm.Campaign>("Campaign_ProcessSessions", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.Campaign>("Campaign_ProcessSessions", "Campaign_ProcessSessions", null, value);
			}
		}
		
		/// <summary>
		/// N:1, CampaignActivity_ProcessSessions
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("CampaignActivity_ProcessSessions")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		public Xrm.CampaignActivity CampaignActivity_ProcessSessions
		{
			get
			{
				return this.GetRelatedEntity<Xrm.CampaignActivity>("CampaignActivity_ProcessSessions", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.CampaignActivity>("CampaignActivity_ProcessSessions", "CampaignActivity_ProcessSessions", null, value);
			}
		}
		
		/// <summary>
		/// N:1, CampaignResponse_ProcessSessions
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("CampaignResponse_ProcessSessions")]
		public Xrm.CampaignResponse CampaignResponse_ProcessSessions
		{
			get
			{
				return this.GetRelatedEntity<Xrm.CampaignResponse>("CampaignResponse_ProcessSessions", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.CampaignResponse>("CampaignResponse_ProcessSessions", "CampaignResponse_ProcessSessions", null, value);
			}
		}
		
		/// <summary>
		/// N:1, Competitor_ProcessSessions
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("Competitor_ProcessSessions")]
		public Xrm.Competitor Competitor_ProcessSessions
		{
			get
			{
				return this.GetRelatedEntity<Xrm.Competitor>("Competitor_ProcessSessions", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.Competitor>("Competitor_ProcessSessions", "Competitor_ProcessSessions", null, value);
			}
		}
		
		/// <summary>
		/// N:1, Connection_ProcessSessions
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("Connection_ProcessSessions")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		public Xrm.Connection Connection_ProcessSessions
		{
			get
			{
				return this.GetRelatedEntity<Xrm.Connection>("Connection_ProcessSessions", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.Connection>("Connection_ProcessSessions", "Connection_ProcessSessions", null, value);
			}
		}
		
		/// <summary>
		/// N:1, ConnectionRole_ProcessSessions
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("ConnectionRole_ProcessSessions")]
		public Xrm.ConnectionRole ConnectionRole_ProcessSessions
		{
			get
			{
				return this.GetRelatedEntity<Xrm.ConnectionRole>("ConnectionRole_ProcessSessions", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.ConnectionRole>("ConnectionRole_ProcessSessions", "ConnectionRole_ProcessSessions", null, value);
			}
		}
		
		/// <summary>
		/// N:1, ConstraintBasedGroup_ProcessSessions
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("ConstraintBasedGroup_ProcessSessions")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		public Xrm.ConstraintBasedGroup ConstraintBasedGroup_ProcessSessions
		{
			get
			{
				return this.GetRelatedEntity<Xrm.ConstraintBasedGroup>("ConstraintBasedGroup_ProcessSessions", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.ConstraintBasedGroup>("ConstraintBasedGroup_ProcessSessions", "ConstraintBasedGroup_ProcessSessions", null, value);
			}
		}
		
		/// <summary>
		/// N:1, Contact_ProcessSessions
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("Contact_ProcessSessions")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		public Xrm.Contact Contact_ProcessSessions
		{
			get
			{
				return this.GetRelatedEntity<Xrm.Contact>("Contact_ProcessSessions", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.Contact>("Contact_ProcessSessions", "Contact_ProcessSessions", null, value);
			}
		}
		
		/// <summary>
		/// N:1, Contract_ProcessSessions
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("Contract_ProcessSessions")]
		public Xrm.Contract Contract_ProcessSessions
		{
			get
			{
				return this.GetRelatedEntity<Xrm.Contract>("Contract_ProcessSessions", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.Contract>("Contract_ProcessSessions", "Contract_ProcessSessions", null, value);
			}
		}
		
		/// <summary>
		/// N:1, ContractDetail_ProcessSessions
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("ContractDetail_ProcessSessions")]
		public Xrm.ContractDetail ContractDetail_ProcessSessions
		{
			get
			{
				return this.GetRelatedEntity<Xrm.ContractDetail>("ContractDetail_ProcessSessions", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.ContractDetail>("ContractDetail_ProcessSessions", "ContractDetail_ProcessSessions", null, value);
			}
		}
		
		/// <summary>
		/// N:1, ContractTemplate_ProcessSessions
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("ContractTemplate_ProcessSessions")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		public Xrm.ContractTemplate ContractTemplate_ProcessSessions
		{
			get
			{
				return this.GetRelatedEntity<Xrm.ContractTemplate>("ContractTemplate_ProcessSessions", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.ContractTemplate>("ContractTemplate_ProcessSessions", "ContractTemplate_ProcessSessions", null, value);
			}
		}
		
		/// <summary>
		/// N:1, CustomerAddress_ProcessSessions
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("CustomerAddress_ProcessSessions")]
		public Xrm.CustomerAddress CustomerAddress_ProcessSessions
		{
			get
			{
				return this.GetRelatedEntity<Xrm.CustomerAddress>("CustomerAddress_ProcessSessions", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.CustomerAddress>("CustomerAddress_ProcessSessions", "CustomerAddress_ProcessSessions", null, value);
			}
		}
		
		/// <summary>
		/// N:1, CustomerOpportunityRole_ProcessSessions
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("CustomerOpportunityRole_ProcessSessions")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		public Xrm.CustomerOpportunityRole CustomerOpportunityRole_ProcessSessions
		{
			get
			{
				return this.GetRelatedEntity<Xrm.CustomerOpportunityRole>("CustomerOpportunityRole_ProcessSessions", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.CustomerOpportunityRole>("CustomerOpportunityRole_ProcessSessions", "CustomerOpportunityRole_ProcessSessions", null, value);
			}
		}
		
		/// <summary>
		/// N:1, CustomerRelationship_ProcessSessions
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("CustomerRelationship_ProcessSessions")]
		public Xrm.CustomerRelationship CustomerRelationship_ProcessSessions
		{
			get
			{
				return this.GetRelatedEntity<Xrm.CustomerRelationship>("CustomerRelationship_ProcessSessions", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.CustomerRelationship>("CustomerRelationship_ProcessSessions", "CustomerRelationship_ProcessSessions", null, value);
			}
		}
		
		/// <summary>
		/// N:1, Discount_ProcessSessions
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("Discount_ProcessSessions")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		public Xrm.Discount Discount_ProcessSessions
		{
			get
			{
				return this.GetRelatedEntity<Xrm.Discount>("Discount_ProcessSessions", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.Discount>("Discount_ProcessSessions", "Discount_ProcessSessions", null, value);
			}
		}

        /// <summary>
		/// N:1, DiscountType_ProcessSessions
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("DiscountType_ProcessSessions")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		public Xrm.DiscountType DiscountType_ProcessSessions
		{
			get
			{
				return this.GetRelatedEntity<Xrm.DiscountType>("DiscountType_ProcessSessions", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.DiscountType>("DiscountType_ProcessSessions", "DiscountType_ProcessSessions", null, value);
			}
		}
		
		/// <summary>
		/// N:1, Email_ProcessSessions
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("Email_ProcessSessions")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		public Xrm.Email Email_ProcessSessions
		{
			get
			{
				return this.GetRelatedEntity<Xrm.Email>("Email_ProcessSessions", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.Email>("Email_ProcessSessions", "Email_ProcessSessions", null, value);
			}
		}
		
		/// <summary>
		/// N:1, Equipment_ProcessSessions
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("Equipment_ProcessSessions")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		public Xrm.Equipment Equipment_ProcessSessions
		{
			get
			{
				return this.GetRelatedEntity<Xrm.Equipment>("Equipment_ProcessSessions", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.Equipment>("Equipment_ProcessSessions", "Equipment_ProcessSessions", null, value);
			}
		}
		
		/// <summary>
		/// N:1, Fax_ProcessSessions
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("Fax_ProcessSessions")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		public Xrm.Fax Fax_ProcessSessions
		{
			get
			{
				return this.GetRelatedEntity<Xrm.Fax>("Fax_ProcessSessions", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.Fax>("Fax_ProcessSessions", "Fax_ProcessSessions", null, value);
			}
		}
		
		/// <summary>
		/// N:1, Goal_ProcessSessions
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("Goal_ProcessSessions")]
		public Xrm.Goal Goal_ProcessSessions
		{
			get
			{
				return this.GetRelatedEntity<Xrm.Goal>("Goal_ProcessSessions", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.Goal>("Goal_ProcessSessions", "Goal_ProcessSessions", null, value);
			}
		}
		
		/// <summary>
		/// N:1, goalrollupquery_ProcessSessions
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("goalrollupquery_ProcessSessions")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		public Xrm.GoalRollupQuery goalrollupquery_ProcessSessions
		{
			get
			{
				return this.GetRelatedEntity<Xrm.GoalRollupQuery>("goalrollupquery_ProcessSessions", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.GoalRollupQuery>("goalrollupquery_ProcessSessions", "goalrollupquery_ProcessSessions", null, value);
			}
		}
		
		/// <summary>
		/// N:1, Incident_ProcessSessions
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("Incident_ProcessSessions")]
		public Xrm.Incident Incident_ProcessSessions
		{
			get
			{
				return this.GetRelatedEntity<Xrm.Incident>("Incident_ProcessSessions", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.Incident>("Incident_ProcessSessions", "Incident_ProcessSessions", null, value);
			}
		}
		
		/// <summary>
		/// N:1, Invoice_ProcessSessions
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("Invoice_ProcessSessions")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		public Xrm.Invoice Invoice_ProcessSessions
		{
			get
			{
				return this.GetRelatedEntity<Xrm.Invoice>("Invoice_ProcessSessions", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.Invoice>("Invoice_ProcessSessions", "Invoice_ProcessSessions", null, value);
			}
		}
		
		/// <summary>
		/// N:1, InvoiceDetail_ProcessSessions
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("InvoiceDetail_ProcessSessions")]
		public Xrm.InvoiceDetail InvoiceDetail_ProcessSessions
		{
			get
			{
				return this.GetRelatedEntity<Xrm.InvoiceDetail>("InvoiceDetail_ProcessSessions", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.InvoiceDetail>("InvoiceDetail_ProcessSessions", "InvoiceDetail_ProcessSessions", null, value);
			}
		}
		
		/// <summary>
		/// N:1, KbArticle_ProcessSessions
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("KbArticle_ProcessSessions")]
		public Xrm.KbArticle KbArticle_ProcessSessions
		{
			get
			{
				return this.GetRelatedEntity<Xrm.KbArticle>("KbArticle_ProcessSessions", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.KbArticle>("KbArticle_ProcessSessions", "KbArticle_ProcessSessions", null, value);
			}
		}
		
		/// <summary>
		/// N:1, KbArticleComment_ProcessSessions
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("KbArticleComment_ProcessSessions")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		public Xrm.KbArticleComment KbArticleComment_ProcessSessions
		{
			get
			{
				return this.GetRelatedEntity<Xrm.KbArticleComment>("KbArticleComment_ProcessSessions", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.KbArticleComment>("KbArticleComment_ProcessSessions", "KbArticleComment_ProcessSessions", null, value);
			}
		}
		
		/// <summary>
		/// N:1, KbArticleTemplate_ProcessSessions
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("KbArticleTemplate_ProcessSessions")]
		public Xrm.KbArticleTemplate KbArticleTemplate_ProcessSessions
		{
			get
			{
				return this.GetRelatedEntity<Xrm.KbArticleTemplate>("KbArticleTemplate_ProcessSessions", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.KbArticleTemplate>("KbArticleTemplate_ProcessSessions", "KbArticleTemplate_ProcessSessions", null, value);
			}
		}
		
		/// <summary>
		/// N:1, Lead_ProcessSessions
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("Lead_ProcessSessions")]
		public Xrm.Lead Lead_ProcessSessions
		{
			get
			{
				return this.GetRelatedEntity<Xrm.Lead>("Lead_ProcessSessions", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.Lead>("Lead_ProcessSessions", "Lead_ProcessSessions", null, value);
			}
		}
		
		/// <summary>
		/// N:1, Letter_ProcessSessions
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("Letter_ProcessSessions")]
		public Xrm.Letter Letter_ProcessSessions
		{
			get
			{
				return this.GetRelatedEntity<Xrm.Letter>("Letter_ProcessSessions", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.Letter>("Letter_ProcessSessions", "Letter_ProcessSessions", null, value);
			}
		}

        /// <summary>
		/// N:1, List_ProcessSessions
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("List_ProcessSessions")]
		public Xrm.List List_ProcessSessions
		{
			get
			{
				return this.GetRelatedEntity<Xrm.List>("List_ProcessSessions", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.List>("List_ProcessSessions", "List_ProcessSessions", null, value);
			}
		}
		
		/// <summary>
		/// N:1, lk_processsession_canceledby
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("lk_processsession_canceledby")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("canceledby")]
		public Xrm.SystemUser lk_processsession_canceledby
		{
			get
			{
				return this.GetRelatedEntity<Xrm.SystemUser>("lk_processsession_canceledby", null);
			}
		}
		
		/// <summary>
		/// N:1, lk_processsession_completedby
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("completedby")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("lk_processsession_completedby")]
		public Xrm.SystemUser lk_processsession_completedby
		{
			get
			{
				return this.GetRelatedEntity<Xrm.SystemUser>("lk_processsession_completedby", null);
			}
		}
		
		/// <summary>
		/// N:1, lk_processsession_createdby
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("lk_processsession_createdby")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("createdby")]
		public Xrm.SystemUser lk_processsession_createdby
		{
			get
			{
				return this.GetRelatedEntity<Xrm.SystemUser>("lk_processsession_createdby", null);
			}
		}
		
		/// <summary>
		/// N:1, lk_processsession_executedby
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("executedby")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("lk_processsession_executedby")]
		public Xrm.SystemUser lk_processsession_executedby
		{
			get
			{
				return this.GetRelatedEntity<Xrm.SystemUser>("lk_processsession_executedby", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.SystemUser>("lk_processsession_executedby", "lk_processsession_executedby", null, value);
			}
		}
		
		/// <summary>
		/// N:1, lk_processsession_modifiedby
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("lk_processsession_modifiedby")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("modifiedby")]
		public Xrm.SystemUser lk_processsession_modifiedby
		{
			get
			{
				return this.GetRelatedEntity<Xrm.SystemUser>("lk_processsession_modifiedby", null);
			}
		}
		
		/// <summary>
		/// N:1, lk_processsession_nextlinkedsessionid
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("nextlinkedsessionid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("lk_processsession_nextlinkedsessionid", Microsoft.Xrm.Sdk.EntityRole.Referencing)]
		public Xrm.ProcessSession Referencinglk_processsession_nextlinkedsessionid
		{
			get
			{
				return this.GetRelatedEntity<Xrm.ProcessSession>("lk_processsession_nextlinkedsessionid", Microsoft.Xrm.Sdk.EntityRole.Referencing);
			}
			set
			{
				this.SetRelatedEntity<Xrm.ProcessSession>("Referencinglk_processsession_nextlinkedsessionid", "lk_processsession_nextlinkedsessionid", Microsoft.Xrm.Sdk.EntityRole.Referencing, value);
			}
		}
		
		/// <summary>
		/// N:1, lk_processsession_originatingsessionid
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("originatingsessionid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("lk_processsession_originatingsessionid", Microsoft.Xrm.Sdk.EntityRole.Referencing)]
		public Xrm.ProcessSession Referencinglk_processsession_originatingsessionid
		{
			get
			{
				return this.GetRelatedEntity<Xrm.ProcessSession>("lk_processsession_originatingsessionid", Microsoft.Xrm.Sdk.EntityRole.Referencing);
			}
			set
			{
				this.SetRelatedEntity<Xrm.ProcessSession>("Referencinglk_processsession_originatingsessionid", "lk_processsession_originatingsessionid", Microsoft.Xrm.Sdk.EntityRole.Referencing, value);
			}
		}
		
		/// <summary>
		/// N:1, lk_processsession_previouslinkedsessionid
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("previouslinkedsessionid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("lk_processsession_previouslinkedsessionid", Microsoft.Xrm.Sdk.EntityRole.Referencing)]
		public Xrm.ProcessSession Referencinglk_processsession_previouslinkedsessionid
		{
			get
			{
				return this.GetRelatedEntity<Xrm.ProcessSession>("lk_processsession_previouslinkedsessionid", Microsoft.Xrm.Sdk.EntityRole.Referencing);
			}
			set
			{
				this.SetRelatedEntity<Xrm.ProcessSession>("Referencinglk_processsession_previouslinkedsessionid", "lk_processsession_previouslinkedsessionid", Microsoft.Xrm.Sdk.EntityRole.Referencing, value);
			}
		}
		
		/// <summary>
		/// N:1, lk_processsession_processid
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("processid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("lk_processsession_processid")]
		public Xrm.Workflow lk_processsession_processid
		{
			get
			{
				return this.GetRelatedEntity<Xrm.Workflow>("lk_processsession_processid", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.Workflow>("lk_processsession_processid", "lk_processsession_processid", null, value);
			}
		}
		
		/// <summary>
		/// N:1, lk_processsession_startedby
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("lk_processsession_startedby")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("startedby")]
		public Xrm.SystemUser lk_processsession_startedby
		{
			get
			{
				return this.GetRelatedEntity<Xrm.SystemUser>("lk_processsession_startedby", null);
			}
		}
		
		/// <summary>
		/// N:1, lk_processsessionbase_createdonbehalfby
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("lk_processsessionbase_createdonbehalfby")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("createdonbehalfby")]
		public Xrm.SystemUser lk_processsessionbase_createdonbehalfby
		{
			get
			{
				return this.GetRelatedEntity<Xrm.SystemUser>("lk_processsessionbase_createdonbehalfby", null);
			}
		}
		
		/// <summary>
		/// N:1, lk_processsessionbase_modifiedonbehalfby
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("lk_processsessionbase_modifiedonbehalfby")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("modifiedonbehalfby")]
		public Xrm.SystemUser lk_processsessionbase_modifiedonbehalfby
		{
			get
			{
				return this.GetRelatedEntity<Xrm.SystemUser>("lk_processsessionbase_modifiedonbehalfby", null);
			}
		}
		
		/// <summary>
		/// N:1, MailMergeTemplate_ProcessSessions
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("MailMergeTemplate_ProcessSessions")]
		public Xrm.MailMergeTemplate MailMergeTemplate_ProcessSessions
		{
			get
			{
				return this.GetRelatedEntity<Xrm.MailMergeTemplate>("MailMergeTemplate_ProcessSessions", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.MailMergeTemplate>("MailMergeTemplate_ProcessSessions", "MailMergeTemplate_ProcessSessions", null, value);
			}
		}
		
		/// <summary>
		/// N:1, metric_ProcessSessions
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("metric_ProcessSessions")]
		public Xrm.Metric metric_ProcessSessions
		{
			get
			{
				return this.GetRelatedEntity<Xrm.Metric>("metric_ProcessSessions", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.Metric>("metric_ProcessSessions", "metric_ProcessSessions", null, value);
			}
		}
		
		/// <summary>
		/// N:1, Opportunity_ProcessSessions
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("Opportunity_ProcessSessions")]
		public Xrm.Opportunity Opportunity_ProcessSessions
		{
			get
			{
				return this.GetRelatedEntity<Xrm.Opportunity>("Opportunity_ProcessSessions", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.Opportunity>("Opportunity_ProcessSessions", "Opportunity_ProcessSessions", null, value);
			}
		}
		
		/// <summary>
		/// N:1, OpportunityProduct_ProcessSessions
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("OpportunityProduct_ProcessSessions")]
		public Xrm.OpportunityProduct OpportunityProduct_ProcessSessions
		{
			get
			{
				return this.GetRelatedEntity<Xrm.OpportunityProduct>("OpportunityProduct_ProcessSessions", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.OpportunityProduct>("OpportunityProduct_ProcessSessions", "OpportunityProduct_ProcessSessions", null, value);
			}
		}
		
		/// <summary>
		/// N:1, PhoneCall_ProcessSessions
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("PhoneCall_ProcessSessions")]
		public Xrm.PhoneCall PhoneCall_ProcessSessions
		{
			get
			{
				return this.GetRelatedEntity<Xrm.PhoneCall>("PhoneCall_ProcessSessions", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.PhoneCall>("PhoneCall_ProcessSessions", "PhoneCall_ProcessSessions", null, value);
			}
		}

        /// <summary>
		/// N:1, PriceLevel_ProcessSessions
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("PriceLevel_ProcessSessions")]
		public Xrm.PriceLevel PriceLevel_ProcessSessions
		{
			get
			{
				return this.GetRelatedEntity<Xrm.PriceLevel>("PriceLevel_ProcessSessions", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.PriceLevel>("PriceLevel_ProcessSessions", "PriceLevel_ProcessSessions", null, value);
			}
		}
		
		/// <summary>
		/// N:1, Product_ProcessSessions
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("Product_ProcessSessions")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		public Xrm.Product Product_ProcessSessions
		{
			get
			{
				return this.GetRelatedEntity<Xrm.Product>("Product_ProcessSessions", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.Product>("Product_ProcessSessions", "Product_ProcessSessions", null, value);
			}
		}

        /// <summary>
		/// N:1, ProductPriceLevel_ProcessSessions
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("ProductPriceLevel_ProcessSessions")]
		public Xrm.ProductPriceLevel ProductPriceLevel_ProcessSessions
		{
			get
			{
				return this.GetRelatedEntity<Xrm.ProductPriceLevel>("ProductPriceLevel_ProcessSessions", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.ProductPriceLevel>("ProductPriceLevel_ProcessSessions", "ProductPriceLevel_ProcessSessions", null, value);
			}
		}
		
		/// <summary>
		/// N:1, Queue_ProcessSessions
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("Queue_ProcessSessions")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		public Xrm.Queue Queue_ProcessSessions
		{
			get
			{
				return this.GetRelatedEntity<Xrm.Queue>("Queue_ProcessSessions", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.Queue>("Queue_ProcessSessions", "Queue_ProcessSessions", null, value);
			}
		}

        /// <summary>
		/// N:1, QueueItem_ProcessSessions
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("QueueItem_ProcessSessions")]
		public Xrm.QueueItem QueueItem_ProcessSessions
		{
			get
			{
				return this.GetRelatedEntity<Xrm.QueueItem>("QueueItem_ProcessSessions", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.QueueItem>("QueueItem_ProcessSessions", "QueueItem_ProcessSessions", null, value);
			}
		}
		
		/// <summary>
		/// N:1, Quote_ProcessSessions
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("Quote_ProcessSessions")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		public Xrm.Quote Quote_ProcessSessions
		{
			get
			{
				return this.GetRelatedEntity<Xrm.Quote>("Quote_ProcessSessions", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.Quote>("Quote_ProcessSessions", "Quote_ProcessSessions", null, value);
			}
		}
		
		/// <summary>
		/// N:1, QuoteDetail_ProcessSessions
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("QuoteDetail_ProcessSessions")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		public Xrm.QuoteDetail QuoteDetail_ProcessSessions
		{
			get
			{
				return this.GetRelatedEntity<Xrm.QuoteDetail>("QuoteDetail_ProcessSessions", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.QuoteDetail>("QuoteDetail_ProcessSessions", "QuoteDetail_ProcessSessions", null, value);
			}
		}
		
		/// <summary>
		/// N:1, RecurringAppointmentMaster_ProcessSessions
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("RecurringAppointmentMaster_ProcessSessions")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		public Xrm.RecurringAppointmentMaster RecurringAppointmentMaster_ProcessSessions
		{
			get
			{
				return this.GetRelatedEntity<Xrm.RecurringAppointmentMaster>("RecurringAppointmentMaster_ProcessSessions", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.RecurringAppointmentMaster>("RecurringAppointmentMaster_ProcessSessions", "RecurringAppointmentMaster_ProcessSessions", null, value);
			}
		}
		
		/// <summary>
		/// N:1, RelationshipRole_ProcessSessions
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("RelationshipRole_ProcessSessions")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		public Xrm.RelationshipRole RelationshipRole_ProcessSessions
		{
			get
			{
				return this.GetRelatedEntity<Xrm.RelationshipRole>("RelationshipRole_ProcessSessions", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.RelationshipRole>("RelationshipRole_ProcessSessions", "RelationshipRole_ProcessSessions", null, value);
			}
		}
		
		/// <summary>
		/// N:1, Report_ProcessSessions
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("Report_ProcessSessions")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		public Xrm.Report Report_ProcessSessions
		{
			get
			{
				return this.GetRelatedEntity<Xrm.Report>("Report_ProcessSessions", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.Report>("Report_ProcessSessions", "Report_ProcessSessions", null, value);
			}
		}
		
		/// <summary>
		/// N:1, rollupfield_ProcessSessions
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("rollupfield_ProcessSessions")]
		public Xrm.RollupField rollupfield_ProcessSessions
		{
			get
			{
				return this.GetRelatedEntity<Xrm.RollupField>("rollupfield_ProcessSessions", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.RollupField>("rollupfield_ProcessSessions", "rollupfield_ProcessSessions", null, value);
			}
		}
		
		/// <summary>
		/// N:1, SalesLiterature_ProcessSessions
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("SalesLiterature_ProcessSessions")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		public Xrm.SalesLiterature SalesLiterature_ProcessSessions
		{
			get
			{
				return this.GetRelatedEntity<Xrm.SalesLiterature>("SalesLiterature_ProcessSessions", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.SalesLiterature>("SalesLiterature_ProcessSessions", "SalesLiterature_ProcessSessions", null, value);
			}
		}
		
		/// <summary>
		/// N:1, SalesLiteratureItem_ProcessSessions
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("SalesLiteratureItem_ProcessSessions")]
		public Xrm.SalesLiteratureItem SalesLiteratureItem_ProcessSessions
		{
			get
			{
				return this.GetRelatedEntity<Xrm.SalesLiteratureItem>("SalesLiteratureItem_ProcessSessions", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.SalesLiteratureItem>("SalesLiteratureItem_ProcessSessions", "SalesLiteratureItem_ProcessSessions", null, value);
			}
		}
		
		/// <summary>
		/// N:1, SalesOrder_ProcessSessions
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("SalesOrder_ProcessSessions")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		public Xrm.SalesOrder SalesOrder_ProcessSessions
		{
			get
			{
				return this.GetRelatedEntity<Xrm.SalesOrder>("SalesOrder_ProcessSessions", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.SalesOrder>("SalesOrder_ProcessSessions", "SalesOrder_ProcessSessions", null, value);
			}
		}

        /// <summary>
		/// N:1, SalesOrderDetail_ProcessSessions
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("SalesOrderDetail_ProcessSessions")]
		public Xrm.SalesOrderDetail SalesOrderDetail_ProcessSessions
		{
			get
			{
				return this.GetRelatedEntity<Xrm.SalesOrderDetail>("SalesOrderDetail_ProcessSessions", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.SalesOrderDetail>("SalesOrderDetail_ProcessSessions", "SalesOrderDetail_ProcessSessions", null, value);
			}
		}
		
		/// <summary>
		/// N:1, Service_ProcessSessions
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("Service_ProcessSessions")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		public Xrm.Service Service_ProcessSessions
		{
			get
			{
				return this.GetRelatedEntity<Xrm.Service>("Service_ProcessSessions", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.Service>("Service_ProcessSessions", "Service_ProcessSessions", null, value);
			}
		}
		
		/// <summary>
		/// N:1, ServiceAppointment_ProcessSessions
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("ServiceAppointment_ProcessSessions")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		public Xrm.ServiceAppointment ServiceAppointment_ProcessSessions
		{
			get
			{
				return this.GetRelatedEntity<Xrm.ServiceAppointment>("ServiceAppointment_ProcessSessions", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.ServiceAppointment>("ServiceAppointment_ProcessSessions", "ServiceAppointment_ProcessSessions", null, value);
			}
		}
		
		/// <summary>
		/// N:1, SharePointDocumentLocation_ProcessSessions
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("SharePointDocumentLocation_ProcessSessions")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		public Xrm.SharePointDocumentLocation SharePointDocumentLocation_ProcessSessions
		{
			get
			{
				return this.GetRelatedEntity<Xrm.SharePointDocumentLocation>("SharePointDocumentLocation_ProcessSessions", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.SharePointDocumentLocation>("SharePointDocumentLocation_ProcessSessions", "SharePointDocumentLocation_ProcessSessions", null, value);
			}
		}
		
		/// <summary>
		/// N:1, SharePointSite_ProcessSessions
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("SharePointSite_ProcessSessions")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		public Xrm.SharePointSite SharePointSite_ProcessSessions
		{
			get
			{
				return this.GetRelatedEntity<Xrm.SharePointSite>("SharePointSite_ProcessSessions", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.SharePointSite>("SharePointSite_ProcessSessions", "SharePointSite_ProcessSessions", null, value);
			}
		}
		
		/// <summary>
		/// N:1, Site_ProcessSessions
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("Site_ProcessSessions")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		public Xrm.Site Site_ProcessSessions
		{
			get
			{
				return this.GetRelatedEntity<Xrm.Site>("Site_ProcessSessions", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.Site>("Site_ProcessSessions", "Site_ProcessSessions", null, value);
			}
		}
		
		/// <summary>
		/// N:1, Subject_ProcessSessions
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("Subject_ProcessSessions")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		public Xrm.Subject Subject_ProcessSessions
		{
			get
			{
				return this.GetRelatedEntity<Xrm.Subject>("Subject_ProcessSessions", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.Subject>("Subject_ProcessSessions", "Subject_ProcessSessions", null, value);
			}
		}
		
		/// <summary>
		/// N:1, SystemUser_ProcessSessions
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("SystemUser_ProcessSessions")]
		public Xrm.SystemUser SystemUser_ProcessSessions
		{
			get
			{
				return this.GetRelatedEntity<Xrm.SystemUser>("SystemUser_ProcessSessions", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.SystemUser>("SystemUser_ProcessSessions", "SystemUser_ProcessSessions", null, value);
			}
		}
		
		/// <summary>
		/// N:1, Task_ProcessSessions
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("Task_ProcessSessions")]
		public Xrm.Task Task_ProcessSessions
		{
			get
			{
				return this.GetRelatedEntity<Xrm.Task>("Task_ProcessSessions", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.Task>("Task_ProcessSessions", "Task_ProcessSessions", null, value);
			}
		}
		
		/// <summary>
		/// N:1, team_processsession
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("team_processsession")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("owningteam")]
		public Xrm.Team team_processsession
		{
			get
			{
				return this.GetRelatedEntity<Xrm.Team>("team_processsession", null);
			}
		}
		
		/// <summary>
		/// N:1, Team_ProcessSessions
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("Team_ProcessSessions")]
		public Xrm.Team Team_ProcessSessions
		{
			get
			{
				return this.GetRelatedEntity<Xrm.Team>("Team_ProcessSessions", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.Team>("Team_ProcessSessions", "Team_ProcessSessions", null, value);
			}
		}
		
		/// <summary>
		/// N:1, Template_ProcessSessions
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("Template_ProcessSessions")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		public Xrm.Template Template_ProcessSessions
		{
			get
			{
				return this.GetRelatedEntity<Xrm.Template>("Template_ProcessSessions", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.Template>("Template_ProcessSessions", "Template_ProcessSessions", null, value);
			}
		}
		
		/// <summary>
		/// N:1, Territory_ProcessSessions
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("Territory_ProcessSessions")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		public Xrm.Territory Territory_ProcessSessions
		{
			get
			{
				return this.GetRelatedEntity<Xrm.Territory>("Territory_ProcessSessions", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.Territory>("Territory_ProcessSessions", "Territory_ProcessSessions", null, value);
			}
		}
		
		/// <summary>
		/// N:1, TransactionCurrency_ProcessSessions
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("regardingobjectid")]
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("TransactionCurrency_ProcessSessions")]
		public Xrm.TransactionCurrency TransactionCurrency_ProcessSessions
		{
			get
			{
				return this.GetRelatedEntity<Xrm.TransactionCurrency>("TransactionCurrency_ProcessSessions", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.TransactionCurrency>("TransactionCurrency_ProcessSessions", "TransactionCurrency_ProcessSessions", null, value);
			}
		}
	}
}
