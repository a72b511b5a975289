namespace Xrm
{
	/// <summary>
	/// Contains party information for an activity, such as the sender, to, cc, and bcc.
	/// </summary>
	[System.Data.Services.Common.DataServiceKeyAttribute("Id")]
	[System.Data.Services.IgnorePropertiesAttribute(new string[] {"Item", "Attributes", "EntityState", "FormattedValues", "RelatedEntities", "ExtensionData"})]
	[Microsoft.Xrm.Sdk.Client.EntityLogicalNameAttribute("activityparty")]
	[System.Runtime.Serialization.DataContractAttribute()]
	[Microsoft.Xrm.Client.Metadata.EntityAttribute("ActivityPartySet")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "5.0.9688.583")]
	public class ActivityParty : Microsoft.Xrm.Client.CrmEntity
	{
		/// <summary>
		/// Default Constructor.
		/// </summary>
		public ActivityParty() : 
				base(EntityLogicalName)
		{
		}

		public const string EntityLogicalName = "activityparty";

		public const int EntityTypeCode = 135;

		#region Attributes

		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("activityid")]
		public Microsoft.Xrm.Client.CrmEntityReference ActivityId
		{
			get
			{
				return ((Microsoft.Xrm.Client.CrmEntityReference)(this.GetAttributeValue<Microsoft.Xrm.Sdk.EntityReference>("activityid")));
			}
			set
			{
				this.SetAttributeValue<Microsoft.Xrm.Sdk.EntityReference>("ActivityId", "activityid", value);
			}
		}

		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("activitypartyid")]
		public System.Nullable<System.Guid> ActivityPartyId
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<System.Guid>>("activitypartyid");
			}
			set
			{
				this.SetPrimaryIdAttributeValue<System.Nullable<System.Guid>>("ActivityPartyId", "activitypartyid", value);
			}
		}

		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("activitypartyid")]
		public override System.Guid Id
		{
			get
			{
				return base.Id;
			}
			set
			{
				this.ActivityPartyId = value;
			}
		}

		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("addressused")]
		public string AddressUsed
		{
			get
			{
				return this.GetAttributeValue<string>("addressused");
			}
			set
			{
				this.SetAttributeValue<string>("AddressUsed", "addressused", value);
			}
		}

		/// <summary>
		/// Information about whether to allow sending email to the contact.
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("donotemail")]
		public System.Nullable<bool> DoNotEmail
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<bool>>("donotemail");
			}
		}

		/// <summary>
		/// Information about whether to allow sending fax to the contact.
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("donotfax")]
		public System.Nullable<bool> DoNotFax
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<bool>>("donotfax");
			}
		}

		/// <summary>
		/// Information about whether to allow phone calls to the contact.
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("donotphone")]
		public System.Nullable<bool> DoNotPhone
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<bool>>("donotphone");
			}
		}

		/// <summary>
		/// Information about whether to allow sending postal mail in the marketing campaign.
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("donotpostalmail")]
		public System.Nullable<bool> DoNotPostalMail
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<bool>>("donotpostalmail");
			}
		}

		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("effort")]
		public System.Nullable<double> Effort
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<double>>("effort");
			}
			set
			{
				this.SetAttributeValue<System.Nullable<double>>("Effort", "effort", value);
			}
		}

		/// <summary>
		/// Shows the ID of the entry in Microsoft Exchange.
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("exchangeentryid")]
		public string ExchangeEntryId
		{
			get
			{
				return this.GetAttributeValue<string>("exchangeentryid");
			}
			set
			{
				this.SetAttributeValue<string>("ExchangeEntryId", "exchangeentryid", value);
			}
		}

		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("instancetypecode")]
		public System.Nullable<int> InstanceTypeCode
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<int>>("instancetypecode");
			}
		}

		/// <summary>
		/// Shows whether the activity party has been marked as deleted.This field is read only.
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("ispartydeleted")]
		public System.Nullable<bool> IsPartyDeleted
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<bool>>("ispartydeleted");
			}
		}

		/// <summary>
		/// Shows the name of the representative (either the queue or the user who's assigned the activity).This field is read only.
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("ownerid")]
		public Microsoft.Xrm.Client.CrmEntityReference OwnerId
		{
			get
			{
				return ((Microsoft.Xrm.Client.CrmEntityReference)(this.GetAttributeValue<Microsoft.Xrm.Sdk.EntityReference>("ownerid")));
			}
		}

		/// <summary>
		/// Shows whether the party is the sender, to, cc, bcc, required attendee, or optional attendee for the activity.
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("participationtypemask")]
		public System.Nullable<int> ParticipationTypeMask
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<int>>("participationtypemask");
			}
			set
			{
				this.SetAttributeValue<Microsoft.Xrm.Sdk.OptionSetValue>("ParticipationTypeMask", "participationtypemask", value);
			}
		}

		/// <summary>
		/// Shows the name of the account, contact, system user, queue item, or lead that is associated with the activity party.
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("partyid")]
		public Microsoft.Xrm.Client.CrmEntityReference PartyId
		{
			get
			{
				return ((Microsoft.Xrm.Client.CrmEntityReference)(this.GetAttributeValue<Microsoft.Xrm.Sdk.EntityReference>("partyid")));
			}
			set
			{
				this.SetAttributeValue<Microsoft.Xrm.Sdk.EntityReference>("PartyId", "partyid", value);
			}
		}

		/// <summary>
		/// Shows the resource specification.
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("resourcespecid")]
		public Microsoft.Xrm.Client.CrmEntityReference ResourceSpecId
		{
			get
			{
				return ((Microsoft.Xrm.Client.CrmEntityReference)(this.GetAttributeValue<Microsoft.Xrm.Sdk.EntityReference>("resourcespecid")));
			}
			set
			{
				this.SetAttributeValue<Microsoft.Xrm.Sdk.EntityReference>("ResourceSpecId", "resourcespecid", value);
			}
		}

		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("scheduledend")]
		public System.Nullable<System.DateTime> ScheduledEnd
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<System.DateTime>>("scheduledend");
			}
		}

		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("scheduledstart")]
		public System.Nullable<System.DateTime> ScheduledStart
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<System.DateTime>>("scheduledstart");
			}
		}

		/// <summary>
		/// Shows the version number of the activity party.
		/// </summary>
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("versionnumber")]
		public System.Nullable<long> VersionNumber
		{
			get
			{
				return this.GetAttributeValue<System.Nullable<long>>("versionnumber");
			}
		}

		#endregion
		
		#region Relationships

		/// <summary>
		/// 1:N, userentityinstancedata_activityparty
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("userentityinstancedata_activityparty")]
		public System.Collections.Generic.IEnumerable<Xrm.UserEntityInstanceData> userentityinstancedata_activityparty
		{
			get
			{
				return this.GetRelatedEntities<Xrm.UserEntityInstanceData>("userentityinstancedata_activityparty", null);
			}
			set
			{
				this.SetRelatedEntities<Xrm.UserEntityInstanceData>("userentityinstancedata_activityparty", "userentityinstancedata_activityparty", null, value);
			}
		}

		/// <summary>
		/// N:1, account_activity_parties
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("account_activity_parties")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("partyid")]
		public Xrm.Account account_activity_parties
		{
			get
			{
				return this.GetRelatedEntity<Xrm.Account>("account_activity_parties", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.Account>("account_activity_parties", "account_activity_parties", null, value);
			}
		}

		/// <summary>
		/// N:1, ActivityPartyResourceSpec
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("ActivityPartyResourceSpec")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("resourcespecid")]
		public Xrm.ResourceSpec ActivityPartyResourceSpec
		{
			get
			{
				return this.GetRelatedEntity<Xrm.ResourceSpec>("ActivityPartyResourceSpec", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.ResourceSpec>("ActivityPartyResourceSpec", "ActivityPartyResourceSpec", null, value);
			}
		}

		/// <summary>
		/// N:1, activitypointer_activity_parties
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("activitypointer_activity_parties")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("activityid")]
		public Xrm.ActivityPointer activitypointer_activity_parties
		{
			get
			{
				return this.GetRelatedEntity<Xrm.ActivityPointer>("activitypointer_activity_parties", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.ActivityPointer>("activitypointer_activity_parties", "activitypointer_activity_parties", null, value);
			}
		}

		/// <summary>
		/// N:1, appointment_activity_parties
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("appointment_activity_parties")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("activityid")]
		public Xrm.Appointment appointment_activity_parties
		{
			get
			{
				return this.GetRelatedEntity<Xrm.Appointment>("appointment_activity_parties", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.Appointment>("appointment_activity_parties", "appointment_activity_parties", null, value);
			}
		}

		/// <summary>
		/// N:1, bulkoperation_activity_parties
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("bulkoperation_activity_parties")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("partyid")]
		public Xrm.BulkOperation bulkoperation_activity_parties
		{
			get
			{
				return this.GetRelatedEntity<Xrm.BulkOperation>("bulkoperation_activity_parties", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.BulkOperation>("bulkoperation_activity_parties", "bulkoperation_activity_parties", null, value);
			}
		}

		/// <summary>
		/// N:1, campaign_activity_parties
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("campaign_activity_parties")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("partyid")]
		public Xrm.Campaign campaign_activity_parties
		{
			get
			{
				return this.GetRelatedEntity<Xrm.Campaign>("campaign_activity_parties", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.Campaign>("campaign_activity_parties", "campaign_activity_parties", null, value);
			}
		}

		/// <summary>
		/// N:1, campaignactivity_activity_parties
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("campaignactivity_activity_parties")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("activityid")]
		public Xrm.CampaignActivity campaignactivity_activity_parties
		{
			get
			{
				return this.GetRelatedEntity<Xrm.CampaignActivity>("campaignactivity_activity_parties", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.CampaignActivity>("campaignactivity_activity_parties", "campaignactivity_activity_parties", null, value);
			}
		}

		/// <summary>
		/// N:1, campaignactivity_activityparties
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("campaignactivity_activityparties")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("partyid")]
		public Xrm.CampaignActivity campaignactivity_activityparties
		{
			get
			{
				return this.GetRelatedEntity<Xrm.CampaignActivity>("campaignactivity_activityparties", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.CampaignActivity>("campaignactivity_activityparties", "campaignactivity_activityparties", null, value);
			}
		}

		/// <summary>
		/// N:1, campaignresponse_activity_parties
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("campaignresponse_activity_parties")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("activityid")]
		public Xrm.CampaignResponse campaignresponse_activity_parties
		{
			get
			{
				return this.GetRelatedEntity<Xrm.CampaignResponse>("campaignresponse_activity_parties", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.CampaignResponse>("campaignresponse_activity_parties", "campaignresponse_activity_parties", null, value);
			}
		}

		/// <summary>
		/// N:1, contact_activity_parties
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("contact_activity_parties")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("partyid")]
		public Xrm.Contact contact_activity_parties
		{
			get
			{
				return this.GetRelatedEntity<Xrm.Contact>("contact_activity_parties", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.Contact>("contact_activity_parties", "contact_activity_parties", null, value);
			}
		}

		/// <summary>
		/// N:1, contract_activity_parties
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("contract_activity_parties")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("partyid")]
		public Xrm.Contract contract_activity_parties
		{
			get
			{
				return this.GetRelatedEntity<Xrm.Contract>("contract_activity_parties", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.Contract>("contract_activity_parties", "contract_activity_parties", null, value);
			}
		}

		/// <summary>
		/// N:1, email_activity_parties
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("email_activity_parties")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("activityid")]
		public Xrm.Email email_activity_parties
		{
			get
			{
				return this.GetRelatedEntity<Xrm.Email>("email_activity_parties", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.Email>("email_activity_parties", "email_activity_parties", null, value);
			}
		}

		/// <summary>
		/// N:1, equipment_activity_parties
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("equipment_activity_parties")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("partyid")]
		public Xrm.Equipment equipment_activity_parties
		{
			get
			{
				return this.GetRelatedEntity<Xrm.Equipment>("equipment_activity_parties", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.Equipment>("equipment_activity_parties", "equipment_activity_parties", null, value);
			}
		}

		/// <summary>
		/// N:1, fax_activity_parties
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("fax_activity_parties")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("activityid")]
		public Xrm.Fax fax_activity_parties
		{
			get
			{
				return this.GetRelatedEntity<Xrm.Fax>("fax_activity_parties", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.Fax>("fax_activity_parties", "fax_activity_parties", null, value);
			}
		}

		/// <summary>
		/// N:1, incident_activity_parties
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("incident_activity_parties")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("partyid")]
		public Xrm.Incident incident_activity_parties
		{
			get
			{
				return this.GetRelatedEntity<Xrm.Incident>("incident_activity_parties", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.Incident>("incident_activity_parties", "incident_activity_parties", null, value);
			}
		}

		/// <summary>
		/// N:1, incidentresolution_activity_parties
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("incidentresolution_activity_parties")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("activityid")]
		public Xrm.IncidentResolution incidentresolution_activity_parties
		{
			get
			{
				return this.GetRelatedEntity<Xrm.IncidentResolution>("incidentresolution_activity_parties", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.IncidentResolution>("incidentresolution_activity_parties", "incidentresolution_activity_parties", null, value);
			}
		}

		/// <summary>
		/// N:1, invoice_activity_parties
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("invoice_activity_parties")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("partyid")]
		public Xrm.Invoice invoice_activity_parties
		{
			get
			{
				return this.GetRelatedEntity<Xrm.Invoice>("invoice_activity_parties", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.Invoice>("invoice_activity_parties", "invoice_activity_parties", null, value);
			}
		}

		/// <summary>
		/// N:1, lead_activity_parties
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("lead_activity_parties")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("partyid")]
		public Xrm.Lead lead_activity_parties
		{
			get
			{
				return this.GetRelatedEntity<Xrm.Lead>("lead_activity_parties", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.Lead>("lead_activity_parties", "lead_activity_parties", null, value);
			}
		}

		/// <summary>
		/// N:1, letter_activity_parties
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("letter_activity_parties")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("activityid")]
		public Xrm.Letter letter_activity_parties
		{
			get
			{
				return this.GetRelatedEntity<Xrm.Letter>("letter_activity_parties", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.Letter>("letter_activity_parties", "letter_activity_parties", null, value);
			}
		}

		/// <summary>
		/// N:1, opportunity_activity_parties
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("opportunity_activity_parties")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("partyid")]
		public Xrm.Opportunity opportunity_activity_parties
		{
			get
			{
				return this.GetRelatedEntity<Xrm.Opportunity>("opportunity_activity_parties", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.Opportunity>("opportunity_activity_parties", "opportunity_activity_parties", null, value);
			}
		}

		/// <summary>
		/// N:1, opportunityclose_activity_parties
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("opportunityclose_activity_parties")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("activityid")]
		public Xrm.OpportunityClose opportunityclose_activity_parties
		{
			get
			{
				return this.GetRelatedEntity<Xrm.OpportunityClose>("opportunityclose_activity_parties", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.OpportunityClose>("opportunityclose_activity_parties", "opportunityclose_activity_parties", null, value);
			}
		}

		/// <summary>
		/// N:1, orderclose_activity_parties
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("orderclose_activity_parties")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("activityid")]
		public Xrm.OrderClose orderclose_activity_parties
		{
			get
			{
				return this.GetRelatedEntity<Xrm.OrderClose>("orderclose_activity_parties", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.OrderClose>("orderclose_activity_parties", "orderclose_activity_parties", null, value);
			}
		}

		/// <summary>
		/// N:1, phonecall_activity_parties
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("phonecall_activity_parties")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("activityid")]
		public Xrm.PhoneCall phonecall_activity_parties
		{
			get
			{
				return this.GetRelatedEntity<Xrm.PhoneCall>("phonecall_activity_parties", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.PhoneCall>("phonecall_activity_parties", "phonecall_activity_parties", null, value);
			}
		}

		/// <summary>
		/// N:1, queue_activity_parties
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("queue_activity_parties")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("partyid")]
		public Xrm.Queue queue_activity_parties
		{
			get
			{
				return this.GetRelatedEntity<Xrm.Queue>("queue_activity_parties", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.Queue>("queue_activity_parties", "queue_activity_parties", null, value);
			}
		}

		/// <summary>
		/// N:1, quote_activity_parties
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("quote_activity_parties")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("partyid")]
		public Xrm.Quote quote_activity_parties
		{
			get
			{
				return this.GetRelatedEntity<Xrm.Quote>("quote_activity_parties", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.Quote>("quote_activity_parties", "quote_activity_parties", null, value);
			}
		}

		/// <summary>
		/// N:1, quoteclose_activity_parties
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("quoteclose_activity_parties")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("activityid")]
		public Xrm.QuoteClose quoteclose_activity_parties
		{
			get
			{
				return this.GetRelatedEntity<Xrm.QuoteClose>("quoteclose_activity_parties", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.QuoteClose>("quoteclose_activity_parties", "quoteclose_activity_parties", null, value);
			}
		}

		/// <summary>
		/// N:1, recurringappointmentmaster_activity_parties
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("recurringappointmentmaster_activity_parties")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("activityid")]
		public Xrm.RecurringAppointmentMaster recurringappointmentmaster_activity_parties
		{
			get
			{
				return this.GetRelatedEntity<Xrm.RecurringAppointmentMaster>("recurringappointmentmaster_activity_parties", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.RecurringAppointmentMaster>("recurringappointmentmaster_activity_parties", "recurringappointmentmaster_activity_parties", null, value);
			}
		}

		/// <summary>
		/// N:1, salesorder_activity_parties
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("salesorder_activity_parties")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("partyid")]
		public Xrm.SalesOrder salesorder_activity_parties
		{
			get
			{
				return this.GetRelatedEntity<Xrm.SalesOrder>("salesorder_activity_parties", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.SalesOrder>("salesorder_activity_parties", "salesorder_activity_parties", null, value);
			}
		}

		/// <summary>
		/// N:1, serviceappointment_activity_parties
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("serviceappointment_activity_parties")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("activityid")]
		public Xrm.ServiceAppointment serviceappointment_activity_parties
		{
			get
			{
				return this.GetRelatedEntity<Xrm.ServiceAppointment>("serviceappointment_activity_parties", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.ServiceAppointment>("serviceappointment_activity_parties", "serviceappointment_activity_parties", null, value);
			}
		}

		/// <summary>
		/// N:1, system_user_activity_parties
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("system_user_activity_parties")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("partyid")]
		public Xrm.SystemUser system_user_activity_parties
		{
			get
			{
				return this.GetRelatedEntity<Xrm.SystemUser>("system_user_activity_parties", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.SystemUser>("system_user_activity_parties", "system_user_activity_parties", null, value);
			}
		}

		/// <summary>
		/// N:1, task_activity_parties
		/// </summary>
		[Microsoft.Xrm.Sdk.RelationshipSchemaNameAttribute("task_activity_parties")]
		[Microsoft.Xrm.Sdk.AttributeLogicalNameAttribute("activityid")]
		public Xrm.Task task_activity_parties
		{
			get
			{
				return this.GetRelatedEntity<Xrm.Task>("task_activity_parties", null);
			}
			set
			{
				this.SetRelatedEntity<Xrm.Task>("task_activity_parties", "task_activity_parties", null, value);
			}
		}

		#endregion
	}
}
