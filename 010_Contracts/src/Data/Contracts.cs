/*
 * Defines the data contracts the program exchanges and serializes for tasks, users and file
 * uploads. A TaskItem refers to its state, type, project and parent by EntityID, and it holds its
 * child TaskItems directly, so values such as progress are computed by walking that tree. TaskCC
 * is an abstract recipient with three subclasses (contact, group and role); the data contract
 * serializer learns them from KnownType, and JSON goes through TaskCCJsonConverter. UserInfo takes
 * its identity from the ContactInfo it holds, and ReadOnlyWebUserInfo is built by copying fields
 * from an existing UserInfo. PropertyExpression attributes expose fields to expressions under the
 * quoted names.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using Contracts.Expressions.Properties;
using Contracts.Expressions.Workflowing;
using Contracts.Data.Converters;
using Contracts.Data.LayoutDesigner;
using Contracts.Data.WebForms;
using System.Text.RegularExpressions;
using System.Linq;
using System.Runtime.InteropServices;
using Contracts.Data.RestAPI;
using Contracts.Expressions;
using Contracts.Data.Auth.SSO;
using Newtonsoft.Json;
using Contracts.Data.Auth;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using Contracts.Data.CheckinRules;
using ZetaLongPaths;
using Contracts.Data.CheckinRules.Transports;
using Contracts.Data.TDProject;
using System.Web;
using System.Collections;
using System.Linq.Expressions;
using System.ComponentModel.DataAnnotations.Schema;

namespace Contracts.Data
{
    /// <summary>
    /// Attribute for fields that records separate WorkflowPropertyType values for creating and for
    /// setting, plus an optional display name.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
	[Obfuscation(Exclude=true, ApplyToMembers=true)]
    public class WorkflowPropertyAttribute : Attribute
    {
		public WorkflowPropertyType Settable {get; private set;}
		public WorkflowPropertyType Createable { get; private set; }
		public string DisplayName { get; private set; }
        /// <summary>
        /// The arguments come in the order create, then set. This overload leaves DisplayName null.
        /// </summary>
        public WorkflowPropertyAttribute(WorkflowPropertyType create, WorkflowPropertyType set)
        {
            Settable = set;
            Createable = create;
            DisplayName = null;
        }

        public WorkflowPropertyAttribute(WorkflowPropertyType create, WorkflowPropertyType set, string display_name)
        {
            Settable = set;
            Createable = create;
            DisplayName = display_name;
        }

        /// <summary>
        /// Leaves Settable and Createable at the enum's default value and DisplayName null.
        /// </summary>
        public WorkflowPropertyAttribute()
        {
        }
    }

    /// <summary>
    /// A named state a task can be in, with its closure status, sort position and an optional
    /// completion percentage.
    /// </summary>
    [DataContract]
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    public class TaskState : BaseEFEntity, IImportTarget, IHasAttributes, ISynergyEntity
    {
        [DataMember]
        public EntityID id { get; set; }
        /// <summary>
        /// Flat view of id.ID: reads 0 when id is null. A write builds a new EntityID that keeps
        /// the current ServerID and ServerGUID, so id (5, 2, g) becomes (9, 2, g) after id_id = 9.
        /// The old EntityID object is replaced, not changed.
        /// </summary>
        public long id_id { 
			get { return (this.id != null ? this.id.ID : 0); } 
			set { var i = this.id ?? new EntityID(); this.id = new EntityID(value, i.ServerID, i.ServerGUID); } 
		}
		/// <summary>
		/// Same pattern as id_id, for the server part: the numeric ID and the GUID are kept and
		/// only ServerID changes.
		/// </summary>
		public int id_serverid { 
			get { return (this.id != null ? this.id.ServerID : 0); } 
			set { var i = this.id ?? new EntityID(); this.id = new EntityID(i.ID, value, i.ServerGUID); } 
		}
        [DataMember, PropertyExpression("Name", false)]
        public string name {get; set;}
        [DataMember]
        public TaskClosureStatus is_closure;
        [DataMember]
        public int sort_order { get; set; }

        /// <summary>
        /// Byte view of is_closure. It casts both ways with no range check, so any stored byte
        /// becomes an enum value even if no member has that value.
        /// </summary>
        public byte is_closure_db_field { get { return (byte)is_closure; } set { is_closure = (TaskClosureStatus)value; } }
        [DataMember]
        public List<AttributeInfo> attributes { get; set; }
        [DataMember]
        public int? completion_percentage { get; set; }
        /// <summary>
        /// Not marked DataMember, so the data contract serializer does not carry it.
        /// </summary>
        public string task_type_name;

        /// <summary>
        /// A new instance starts with an empty attributes list. DataContractSerializer does not run
        /// constructors, so a deserialized instance has whatever attributes the payload holds.
        /// </summary>
        public TaskState()
        {
            attributes = new List<AttributeInfo>();
        }

        public override string ToString()
        {
            return name;
        }

        /// <summary>
        /// States are equal when their ids compare equal with EntityID's == operator. Null and
        /// objects of other types are never equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            var other = obj as TaskState;
            if (other == null)
                return false;

            return other.id == id;
        }

        /// <summary>
        /// Hashes by id only once it has a nonzero ID. An unsaved state (null id or ID 0) uses the
        /// object's identity hash.
        /// </summary>
        public override int GetHashCode()
        {
			if (id != null && id.ID != 0)
				return id.GetHashCode ();
			
            return base.GetHashCode();
        }

        public EntityType Type
		{ 
			get 
			{ 
				return EntityType.TaskState; 
			} 
		}
	}

    /// <summary>
    /// One change entry: when the change happened, who made it and a description.
    /// </summary>
    [DataContract]
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    public class TaskHistory
    {
        [DataMember]
        public DateTime change_date;

        [DataMember]
        public ContactInfo contact_info;

        [DataMember]
        public string change_description;
    }

    [DataContract]
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    public class TaskUpdate
    {
        [DataMember]
        public EntityID todo_id;

        [DataMember]
        public int new_progress;

        [DataMember]
        public EntityID new_state;
    }

    /// <summary>
    /// Abstract CC recipient. Each subclass gets id, Name and Type from the object it wraps.
    /// </summary>
    [DataContract]
    [KnownType(typeof(TaskContactCC))]
    [KnownType(typeof(TaskGroupCC))]
	[KnownType(typeof(TaskRoleCC))]
    [JsonConverter(typeof(TaskCCJsonConverter))]
    public abstract class TaskCC
    {
        public abstract EntityID id { get; }

        public abstract string Name { get; }

        public abstract TaskCCType Type { get; }
    }

    [DataContract]
    public class TaskContactCC : TaskCC
    {
        [DataMember]
        public ContactInfo contact;

        public TaskContactCC(ContactInfo contact)
        {
            this.contact = contact;
        }

        public TaskContactCC()
        {
        }

        /// <summary>
        /// Dereferences contact with no null check, so contact must be set before Name or id is
        /// read.
        /// </summary>
        public override string Name
        {
            get { return contact.ToString(); }
        }

        public override TaskCCType Type
        {
            get { return TaskCCType.Contact; }
        }

        public override EntityID id
        {
            get { return contact.id; }
        }
    }

    [DataContract]
    public class TaskGroupCC : TaskCC
    {
        [DataMember]
        public GroupInfo group;

        public TaskGroupCC(GroupInfo group)
        {
            this.group = group;
        }

        public TaskGroupCC()
        {
        }

        /// <summary>
        /// Like the contact variant, reads group with no null check.
        /// </summary>
        public override string Name
        {
            get { return group.group_name; }
        }

        public override TaskCCType Type
        {
            get { return TaskCCType.Group; }
        }

        public override EntityID id
        {
            get { return group.group_id; }
        }
    }

	[DataContract]
	public class TaskRoleCC : TaskCC
	{
		[DataMember]
		public RoleDefinition role;

		public TaskRoleCC(RoleDefinition r)
		{
			role = r;
		}

		public TaskRoleCC()
		{
		}

		public override string Name
		{
			// Null-conditional: gives null instead of throwing when no role is set. The id getter
			// below does the same.
			get { return role?.role_name; }
		}

		public override TaskCCType Type
		{
			get { return TaskCCType.Role; }
		}

		public override EntityID id
		{
			get { return role?.role_id; }
		}
	}

    /// <summary>
    /// A task inside a job. It has an optional parent task, a child list, start and due dates that
    /// are either fixed or relative, a state, an assignee, dependencies and attributes. ReturnAs on
    /// a PropertyExpression names the entity type that an EntityID field refers to.
    /// </summary>
    [DataContract]
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    public class TaskItem : IHasAttributes, IImportTarget, IChangeTrackable, ISynergyEntity
    {
        /// <summary>
        /// Alias for the item_id field. Only item_id is serialized.
        /// </summary>
        [PropertyExpression("ID", false)]
        public EntityID id
        {
            get { return item_id; }
            set { item_id = value; }
        }
        [DataMember]
        public EntityID item_id;
        /// <summary>
        /// Exposed to expressions under two names, ParentJob and Job.
        /// </summary>
        [DataMember, PropertyExpression("ParentJob", false, ReturnAs=typeof(ProjectInfo)), PropertyExpression("Job", false, ReturnAs=typeof(ProjectInfo))]
        public EntityID project_id;
        [DataMember, PropertyExpression("ParentTask", false, ReturnAs=typeof(TaskItem))]
        public EntityID parent_item_id;
        [DataMember, PropertyExpression("Name", false)]
        public string name;
        [DataMember, PropertyExpression("Description", false)]
        public string description;
        [DataMember, PropertyExpression("Progress", false)]
        public int progress;
        /// <summary>
        /// Both dates start at DateTime.MinValue. The matching date mode decides whether a date is
        /// shown. With NoDate the string and day-count properties below report "Not set".
        /// </summary>
        [DataMember]
        public DateTime due_date_utc = DateTime.MinValue;
        [DataMember]
        public DateTime start_date_utc = DateTime.MinValue;
        [DataMember, PropertyExpression("Priority", false)]
        public TaskPriority priority;
        [DataMember, PropertyExpression("State", false, ReturnAs=typeof(TaskState))]
        public EntityID task_state;
        [DataMember, PropertyExpression("StateName", false)]
        public string task_state_name;
        [DataMember, PropertyExpression("IsClosed", false)]
        public bool is_closed;
        [DataMember]
        public AssignedEntity assigned_entity;
        [DataMember]
        public EntityID assigned_by;
        [DataMember, PropertyExpression("Owner", false)]
        public ContactInfo item_owner;
        [DataMember]
        public List<TaskHistory> history;
        [DataMember]
        public TaskDateMode due_date_mode;
        [DataMember, PropertyExpression("RelativeDueDays", false)]
        public int relative_due_date_days;
        [DataMember]
        public TaskDateMode start_date_mode;
        [DataMember, PropertyExpression("RelativeStartDays", false)]
        public int relative_start_date_days;
        [DataMember]
        public List<TaskItem> children;
        [DataMember]
        public string user_task_id;
        [DataMember]
        public List<EntityID> depends_on_ids;
        /// <summary>
        /// New instances start at version 1. ShallowCopy takes the value from the source.
        /// </summary>
        [DataMember, PropertyExpression("Version", false)]
        public int version = 1;

        [DataMember, PropertyExpression("TaskType", false, ReturnAs=typeof(TaskType))]
        public EntityID task_type_id;

        [DataMember, PropertyExpression("TaskTypeName", false)]
        public string task_type_name = "";
        [DataMember, PropertyExpression("TaskPath", false)]
        public string task_path;
        [DataMember, PropertyExpression("JobPath", false)]
        public string project_path;

        [DataMember]
        public TaskAction dependent_task_action;

        [DataMember]
        public TaskAction start_task_action;

        #region IHasAttributes Members
        [DataMember]
        public List<AttributeInfo> attributes { get; set; }
        #endregion

        public override string ToString()
        {
            return name;
        }

        [DataMember]
        public int order;

        [DataMember]
        public int colour;

        [DataMember]
        public List<FormDefinitionAttachment> form_attachments;

		/// <summary>
		/// Progress as GetProgress computes it, rolled up from the children, for expressions.
		/// </summary>
		[PropertyExpression("AllProgress", false)]
		public int AllProgress
		{
			get
			{
				return GetProgress();
			}
		}

		/// <summary>
		/// Gives "Not set" in NoDate mode. Otherwise it converts the stored UTC value to local time
		/// and formats it as a short date in the current culture.
		/// </summary>
		[PropertyExpression("DueDate", false)]
		public string DueDateString
		{
			get
			{
				return (due_date_mode == TaskDateMode.NoDate) ? "Not set" : due_date_utc.ToLocalTime().ToShortDateString();
			}
		}

		[PropertyExpression("StartDate", false)]
		public string StartDateString
		{
			get
			{
				return (start_date_mode == TaskDateMode.NoDate) ? "Not set" : start_date_utc.ToLocalTime().ToShortDateString();
			}
		}

		/// <summary>
		/// Signed count of calendar days from today to the due date, both taken as UTC dates with
		/// the time of day removed. A due date three days ahead gives 3, yesterday gives -1, and a
		/// due time late tomorrow checked early today still gives 1. Because both sides are
		/// midnights, Ceiling only turns the whole-day double into an int.
		/// </summary>
		[PropertyExpression("DueDays", false)]
		public EmailTemplateVariables.TaskInteger DueDays
		{
			get
			{
				if (due_date_mode == TaskDateMode.NoDate)
				{
					return new EmailTemplateVariables.TaskInteger("Not set");
				}
				else
				{
					var d1 = new DateTime(due_date_utc.Year, due_date_utc.Month, due_date_utc.Day);
					var d2 = new DateTime(DateTime.UtcNow.Year, DateTime.UtcNow.Month, DateTime.UtcNow.Day);
					var timeSpan = (d1 - d2);
					return new EmailTemplateVariables.TaskInteger((int)Math.Ceiling(timeSpan.TotalDays));
				}
			}
		}

		/// <summary>
		/// Same calculation as DueDays, using the start date and start date mode.
		/// </summary>
		[PropertyExpression("StartDays", false)]
		public EmailTemplateVariables.TaskInteger StartDays
		{
			get
			{
				if (start_date_mode == TaskDateMode.NoDate)
				{
					return new EmailTemplateVariables.TaskInteger("Not set");
				}
				else
				{
					var d1 = new DateTime(start_date_utc.Year, start_date_utc.Month, start_date_utc.Day);
					var d2 = new DateTime(DateTime.UtcNow.Year, DateTime.UtcNow.Month, DateTime.UtcNow.Day);
					var timeSpan = (d1 - d2);
					return new EmailTemplateVariables.TaskInteger((int)Math.Ceiling(timeSpan.TotalDays));
				}
			}
		}

		/// <summary>
		/// Copies most scalar and reference fields from other. Reference values such as item_owner
		/// and depends_on_ids end up shared, not cloned. children, history, attributes,
		/// form_attachments and project_path are left as they were.
		/// </summary>
		public void ShallowCopy(TaskItem other)
		{
			id = other.id;
			project_id = other.project_id;
			parent_item_id = other.parent_item_id;
			name = other.name;
			description = other.description;
			progress = other.progress;
			priority = other.priority;
			task_state = other.task_state;
			task_state_name = other.task_state_name;
			is_closed = other.is_closed;
			if (other.assigned_entity != null)
				assigned_entity = other.assigned_entity.Copy();
			item_owner = other.item_owner;
			due_date_utc = other.due_date_utc;
			start_date_utc = other.start_date_utc;
			due_date_mode = other.due_date_mode;
			start_date_mode = other.start_date_mode;
			relative_start_date_days = other.relative_start_date_days;
			relative_due_date_days = other.relative_due_date_days;
			user_task_id = other.user_task_id;
			depends_on_ids = other.depends_on_ids;
			version = other.version;
			task_type_id = other.task_type_id;
			task_type_name = other.task_type_name;
			dependent_task_action = other.dependent_task_action;
			start_task_action = other.start_task_action;
			assigned_entity = other.assigned_entity;
			order = other.order;
			colour = other.colour;
			task_path = other.task_path;
		}

		/// <summary>
		/// Recursive. A task's own progress wins when it is nonzero or the task has no children.
		/// Otherwise the result is the children's effective progress averaged and truncated toward
		/// zero. Children at 50, 25 and 0 give 75/3 = 25. Children at 33 and 34 give 67/2 = 33.5,
		/// which truncates to 33.
		/// </summary>
		public int GetProgress()
		{
			if (children == null || children.Count == 0 || progress != 0)
				return progress;

			int total = 0;
			foreach (var child in children)
				total += child.GetProgress();

			return (int)((double)total / children.Count);
		}

        /// <summary>
        /// Checks direct children only, comparing item_id with EntityID's == operator.
        /// Grandchildren are not searched.
        /// </summary>
        public bool ContainsChild(EntityID id)
        {
            if (children == null)
                return false;

            foreach (var task in children)
                if (task.item_id == id)
                    return true;

            return false;
        }

        /// <summary>
        /// Builds a new list on each read. A contact assignee gives that one contact. A role
        /// assignee gives every filled position of the role. Any other kind of assignee, or none,
        /// gives an empty list.
        /// </summary>
        public IEnumerable<ContactInfo> AssignedContacts
        {
            get
            {
                var contacts = new List<ContactInfo>();

                if (assigned_entity == null)
                    return contacts;
                
                if (assigned_entity is AssignedContact)
                    contacts.Add((assigned_entity as AssignedContact).contact);
                else if (assigned_entity is AssignedRole)
                    contacts.AddRange((assigned_entity as AssignedRole).role.filled_positions);

                return contacts;
            }
        }

        #region IChangeTrackable Members

        /// <summary>
        /// Joins the tracked fields and the attributes into one string. Fields left out here, such
        /// as order, colour, children and dependencies, do not change the string.
        /// </summary>
        public string ToChangeTrackerString()
        {
            return (ChangeTrackerHelper.GetFieldsString(project_id, parent_item_id, task_type_id, name, description, progress, priority, task_state, task_state_name, item_owner, assigned_entity, start_date_utc, start_date_mode, due_date_utc, due_date_mode) + ChangeTrackerHelper.GetAttributesString(attributes));
        }

        #endregion

        public EntityType Type
		{ 
			get 
			{ 
				return EntityType.Task; 
			} 
		}
	}
    
    /// <summary>
    /// Carries the CC recipients and change history for a task. It is tagged "Task" for workflow
    /// create and set.
    /// </summary>
    [DataContract]
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    [WorkflowCreateable("Task")]
    [WorkflowSettable("Task")]
    public class TaskItemPreview
    {
		[DataMember]
		public List<TaskCC> task_cc;
		[DataMember]
		public List<TaskHistory> task_history;
    }

    /// <summary>
    /// Repeat settings for a task: a pattern with a numeric value, plus a recurrence count and an
    /// end date.
    /// </summary>
    [DataContract]
    public class TaskRecurrence
    {
        [DataMember]
        public TaskRecurrencePattern pattern;

        [DataMember]
        public int pattern_value;

        [DataMember]
        public int number_of_recurrences;

        [DataMember]
        public DateTime end_date;

        /// <summary>
        /// Used to generate a unique name for each recurrence
        /// e.g. if prefix = "Annual Report 2012_" and suffix = "" then the first task will be named "Annual Report 2012_1",
        /// the second task will be named "Annual Report 2012_2" and so on
        /// </summary>
        [DataMember]
        public string prefix;

        [DataMember]
        public string suffix;
    }

    /// <summary>
    /// Describes one file upload. It carries a client-side transfer number and a server-side
    /// transfer Guid, plus the target job, folder and file. JSON goes through
    /// UploadFileRequestJsonConverter.
    /// </summary>
    [DataContract()]
    [JsonConverter(typeof(UploadFileRequestJsonConverter))]
    public class UploadFileRequest
    {
        [DataMember]
        public long client_transfer_id;

        [DataMember]
        public Guid server_transfer_id;

        [DataMember]
        public EntityID file_change_id;

        [DataMember]
        public EntityID job_id;

        [DataMember]
        public EntityID folder_id;

        [DataMember]
        public EntityID file_id;

        [DataMember]
        public int version;

        [DataMember]
        public string file_type;

        /// <summary>
        /// Reference data for the file, keyed by string.
        /// </summary>
        [DataMember]
        public Dictionary<string, ReferenceChangeData> file_references;

        [DataMember]
        public string file_name;
    }

    /// <summary>
    /// For local server to store file to from the client
    /// </summary>
    [DataContract()]
    public class ServerUploadFileRequest : UploadFileRequest
    {
        [DataMember]
        public String file_location;
    }

    /// <summary>
    /// Pairs a user with that user's permission list.
    /// </summary>
    [DataContract]
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    public class UserAccessInfo
    {
        public UserInfo User
        {
            get { return _info; }
        }

        /// <summary>
        /// Private but marked DataMember, so the serializer still carries it. Code outside the
        /// class reads it through the User property.
        /// </summary>
        [DataMember]
        private UserInfo _info;

        [DataMember]
        public List<EntityPermission> permissions;

        /// <summary>
        /// Stores the given list reference itself, so later changes to that list are visible here.
        /// </summary>
        public UserAccessInfo(UserInfo info, List<EntityPermission> p)
        {
            _info = info;
            permissions = p;
        }

        public UserAccessInfo()
        {
        }
    }

    /// <summary>
    /// A user account. The user's identity is the EntityID of the contact_info it holds. KnownType
    /// lets a ReadOnlyWebUserInfo be deserialized where a UserInfo is declared.
    /// </summary>
    [DataContract]
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    [KnownType(typeof(ReadOnlyWebUserInfo))]
    [JsonConverter(typeof(UserInfoJsonConverter))]
    public class UserInfo : ISynergyEntity
    {
		/// <summary>
		/// Reads and writes the same storage as windows_identity, which is the member that gets
		/// serialized.
		/// </summary>
		[PropertyExpression("Identity", false)]
        public string Identity
        {
            get { return windows_identity; }
            set { windows_identity = value; }
        }
        /// <summary>
        /// Reads contact_info.id with no null check. The lowercase id property below returns null
        /// instead, and its setter does nothing while contact_info is null.
        /// </summary>
        public EntityID ID
        {
            get { return contact_info.id; }
        }

		public EntityID id
		{
			get
			{
				if (contact_info != null)
					return contact_info.id;

				return null;
			}
			set
			{
				if (contact_info != null)
					contact_info.id = value;
			}
		}

		public EntityType Type
		{ 
			get 
			{ 
				return EntityType.User; 
			} 
		}

        [DataMember, PropertyExpression("Contact", false)]
        public ContactInfo contact_info;
        [Obsolete("Still used, but new code should refer to this using the Identity property")]
        [DataMember]
        public string windows_identity;
        [DataMember]
        public string timezone;
        [DataMember]
        public List<AttributeInfo> attributes;
		[DataMember, PropertyExpression("IsSysAdmin", false)]
        public bool is_sys_admin;
		[DataMember, PropertyExpression("IsJobCreator", false)]
        public bool is_job_creator;
		[DataMember, PropertyExpression("IsContactCompanyCreator", false)]
        public bool is_contact_company_creator;
        [DataMember, Obsolete("Use LoginType property to determine if the user has a custom login.")]
        public bool is_custom_login;
        [DataMember]
        public Auth.SSO.SSOConfig sso_config;
		[DataMember, PropertyExpression("IsLocked", false)]
        public bool is_locked;
        [DataMember]
        public EntityID personal_project_id;
		[DataMember, PropertyExpression("MultiFactorAuthMode", false)]
        public MFAMode multi_factor_auth_mode;
		[DataMember, PropertyExpression("LoginType", false)]
        public LoginType LoginType;

        [DataMember]
        public bool email_digest_mode;

        [DataMember]
        public DateTime last_checkout_reminder_date;

        [DataMember]
        public DateTime last_initial_reminder_date;

		public override string ToString()
		{
			return contact_info.ToString();
		}

		/// <summary>
		/// Two users are equal when their contact ids compare equal with EntityID's == operator.
		/// </summary>
		public override bool Equals(object obj)
		{
			if (obj == null)
				return false;

			var other = obj as UserInfo;
			if (other == null)
				return false;

			return ID == other.ID;
		}

		/// <summary>
		/// Uses the same ID as Equals, so equal users hash alike.
		/// </summary>
		public override int GetHashCode()
		{
			return ID.GetHashCode();
		}
	}

    /// <summary>
    /// Copy of a UserInfo. Reference fields such as contact_info, attributes and sso_config are
    /// shared with the source, not cloned.
    /// </summary>
    [DataContract]
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    public class ReadOnlyWebUserInfo : UserInfo
    {
        public ReadOnlyWebUserInfo(UserInfo user_info)
        {
            contact_info = user_info.contact_info;
            windows_identity = user_info.windows_identity;
            sso_config = user_info.sso_config;
            is_sys_admin = user_info.is_sys_admin;
            is_job_creator = user_info.is_job_creator;
            is_contact_company_creator = user_info.is_contact_company_creator;
            attributes = user_info.attributes;
            is_custom_login = user_info.is_custom_login;
            is_locked = user_info.is_locked;
            personal_project_id = user_info.personal_project_id;
            multi_factor_auth_mode = user_info.multi_factor_auth_mode;
            // Since contact_info is now the same object as in user_info, this writes back the id
            // it already holds.
            id = user_info.id;
            this.LoginType = user_info.LoginType;
            email_digest_mode = user_info.email_digest_mode;
            last_checkout_reminder_date = user_info.last_checkout_reminder_date;
            timezone = user_info.timezone;
        }

        public ReadOnlyWebUserInfo()
        {
        }

        /// <summary>
        /// The copy constructor does not set this, so it keeps its default of false.
        /// </summary>
        [DataMember]
        [Obsolete("Use LoginType property to determine if the user has windows login or custom login or SSO login.")]
        public bool IsSingleSignOn;
    }
}

namespace Contracts.Data.TDProject
{
  /// <summary>
  /// Links a server-side project folder to a local folder path, together with an ignore_files
  /// string.
  /// </summary>
  [DataContract]
  public class TDCustomisationFolderDetails
  {
    [DataMember]
    public ProjectFolder server_folder;

    [DataMember]
    public string local_folder_path;

    [DataMember]
    public string ignore_files;
  }
}
