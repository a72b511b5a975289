// Data contracts for contacts, files, projects, users and the like, written from their callers in this part, 009 and 001.
namespace Contracts.Data
{
    /// <summary>A contact (or user) of the server.</summary>
    [DataContract]
    [Serializable]
    public class ContactInfo
    {
        [DataMember] public EntityID id;
        [DataMember] public string first_name;
        [DataMember] public string last_name;
        [DataMember] public string email;
        [DataMember] public bool active;
        [DataMember] public DateTime create_date;
        [DataMember] public List<AttributeInfo> attributes;
        [DataMember] public bool is_user;
        [DataMember] public List<CompanyInfo> companies = new List<CompanyInfo>();
        public string FullName => ((first_name ?? "") + " " + (last_name ?? "")).Trim();
        public override string ToString() => FullName;
    }
    [DataContract]
    [Serializable]
    public class GroupInfo
    {
        [DataMember] public EntityID id;
        [DataMember] public string group_name;
        public EntityID group_id { get { return id; } set { id = value; } }
        public override string ToString() => group_name;
    }
    [DataContract]
    [Serializable]
    public class GroupAccessInfo
    {
    }
    /// <summary>A file as the server describes it to the client.</summary>
    [DataContract]
    [Serializable]
    public class FileInfo
    {
        [DataMember] public EntityID file_id;
        [DataMember] public string file_name;
        [DataMember] public long file_size;
        [DataMember] public FileType file_type;
        [DataMember] public bool has_file_access;
        [DataMember] public PreviewState preview_state;
        [DataMember] public bool has_references;
        [DataMember] public int latest_version;
        [DataMember] public bool is_link_source;
        [DataMember] public string link_path;
        [DataMember] public EntityID link_source_id;
        [DataMember] public string path;
        [DataMember] public int version;
        [DataMember] public CheckOutInfo active_check_out;
        [DataMember] public CheckOutInfo active_folder_check_out;
        [DataMember] public DateTime file_created_utc;
        [DataMember] public DateTime file_modified_utc;
        [DataMember] public EntityID folder_id;
        [DataMember] public DateTime last_change_time;
        [DataMember] public FileChangeType last_change_type;
        [DataMember] public string last_user_name;
        [DataMember] public EntityID last_user_id;
        [DataMember] public RoleAccessType file_access;
        [DataMember] public List<AttributeInfo> attributes;
        [DataMember] public List<AttributeInfo> change_attribs;
        [DataMember] public List<SourcedAttributeInfo> flattened_parent_attributes;
        [DataMember] public string display_name;
        [DataMember] public LockInfo file_lock;
        [DataMember] public bool is_referenced;
        [DataMember] public bool has_layouts;
        [DataMember] public bool has_folder_references;
        [DataMember] public Contracts.Data.Microsoft365Session.Microsoft365Session Microsoft365Session;
        [DataMember] public bool has_geometry;
        [DataMember] public bool has_properties;
        public override string ToString() => path ?? file_name;
    }
    [DataContract]
    [Serializable]
    public class BasicFileInfo
    {
        [DataMember] public EntityID id;
        [DataMember] public string name;
    }
    [DataContract]
    [Serializable]
    public class CheckOutInfo : ICloneable
    {
        [DataMember] public DateTime checkout_time;
        [DataMember] public string checkout_user_name;
        [DataMember] public EntityID checkout_user_id;
        [DataMember] public string machine_id;
        public object Clone() => MemberwiseClone();
    }
    [DataContract]
    [Serializable]
    public class FileHistory
    {
    }
    [DataContract]
    [Serializable]
    public class FileChangeData
    {
    }
    [DataContract]
    [Serializable]
    public class FileStoreInfo
    {
    }
    /// <summary>An attribute value together with the entity it was inherited from.</summary>
    [DataContract]
    [Serializable]
    public class SourcedAttributeInfo
    {
        [DataMember] public EntityID source_id;
        [DataMember] public EntityType source_type;
        [DataMember] public AttributeInfo attribute;
    }
    [DataContract]
    [Serializable]
    public class CategoryInfo
    {
    }
    [DataContract]
    [Serializable]
    public class TDProjectInfo
    {
        [DataMember] public EntityID id;
        [DataMember] public string name;
        [DataMember] public EntityID parent_project_id;
        [DataMember] public EntityID parent_folder_id;
        [DataMember] public List<AttributeInfo> attributes;
        [DataMember] public bool inherits_file_attributes;
        [DataMember] public TDCustomisationMode customisation_mode;
        [DataMember] public int project_version;
    }
    [DataContract]
    [Serializable]
    public class TDElement
    {
    }
    [DataContract]
    [Serializable]
    public class TDProjectHistory
    {
    }
    [DataContract]
    [Serializable]
    public class TDProjectFullHistory
    {
    }
    [DataContract]
    [Serializable]
    public class TDProjectTemplate
    {
    }
    [DataContract]
    public enum TDProjectVersion { Undefined }
    [DataContract]
    [Serializable]
    public class ForumTopic
    {
    }
    [DataContract]
    [Serializable]
    public class ForumCategory
    {
    }
    [DataContract]
    [Serializable]
    public class ForumPost
    {
    }
    [DataContract]
    [Serializable]
    public class ManagedFolderChange
    {
    }
    [DataContract]
    [Serializable]
    public class WebFileServerData
    {
    }
    /// <summary>A stored e-mail template: category, name, subject, body data and whether it goes in the digest.</summary>
    [DataContract]
    [Serializable]
    public class EmailTemplate
    {
        [DataMember] public EmailTemplateCategory category;
        [DataMember] public string name;
        [DataMember] public string subject;
        [DataMember] public string data;
        [DataMember] public string digest;
        public EmailTemplate() { }
        public EmailTemplate(EmailTemplateCategory category, string name, string subject, string data, string digest) { this.category = category; this.name = name; this.subject = subject; this.data = data; this.digest = digest; }
        /// <summary>
        /// The stock templates, one per name that EmailTemplateVariables registers. No file holds their wording, so each
        /// is made of what EmailTemplateVariables holds for it: its name as the subject, and a body line per variable
        /// (description, then the {Name} placeholder); the category is the one its variables' entity implies.
        /// </summary>
        public static class StockTemplates
        {
            public static EmailTemplate EntityRequested => Stock(nameof(EntityRequested), EmailTemplateCategory.General);
            public static EmailTemplate Digest => Stock(nameof(Digest), EmailTemplateCategory.General);
            public static EmailTemplate FileCheckoutCancelled => Stock(nameof(FileCheckoutCancelled), EmailTemplateCategory.File);
            public static EmailTemplate FilesCheckedIn => Stock(nameof(FilesCheckedIn), EmailTemplateCategory.File);
            public static EmailTemplate NewFiles => Stock(nameof(NewFiles), EmailTemplateCategory.File);
            public static EmailTemplate NewFile => Stock(nameof(NewFile), EmailTemplateCategory.File);
            public static EmailTemplate FileCopied => Stock(nameof(FileCopied), EmailTemplateCategory.File);
            public static EmailTemplate FileMoved => Stock(nameof(FileMoved), EmailTemplateCategory.File);
            public static EmailTemplate FileCheckedOut => Stock(nameof(FileCheckedOut), EmailTemplateCategory.File);
            public static EmailTemplate FileChangeUserNotification => Stock(nameof(FileChangeUserNotification), EmailTemplateCategory.File);
            public static EmailTemplate PublishedFileDownloaded => Stock(nameof(PublishedFileDownloaded), EmailTemplateCategory.File);
            public static EmailTemplate PublishedFile => Stock(nameof(PublishedFile), EmailTemplateCategory.File);
            public static EmailTemplate PublishedFileWithPassword => Stock(nameof(PublishedFileWithPassword), EmailTemplateCategory.File);
            public static EmailTemplate FolderCheckoutCancelled => Stock(nameof(FolderCheckoutCancelled), EmailTemplateCategory.Folder);
            public static EmailTemplate FolderCheckedOut => Stock(nameof(FolderCheckedOut), EmailTemplateCategory.Folder);
            public static EmailTemplate FolderCheckedIn => Stock(nameof(FolderCheckedIn), EmailTemplateCategory.Folder);
            public static EmailTemplate NewFolder => Stock(nameof(NewFolder), EmailTemplateCategory.Folder);
            public static EmailTemplate FolderChangeUserNotification => Stock(nameof(FolderChangeUserNotification), EmailTemplateCategory.Folder);
            public static EmailTemplate WebFileDropInvitation => Stock(nameof(WebFileDropInvitation), EmailTemplateCategory.Folder);
            public static EmailTemplate WebFileDropNotification => Stock(nameof(WebFileDropNotification), EmailTemplateCategory.Folder);
            public static EmailTemplate TDModelCheckedIn => Stock(nameof(TDModelCheckedIn), EmailTemplateCategory.TDProject);
            public static EmailTemplate TDModelCreated => Stock(nameof(TDModelCreated), EmailTemplateCategory.TDProject);
            public static EmailTemplate TDModelCheckedOut => Stock(nameof(TDModelCheckedOut), EmailTemplateCategory.TDProject);
            public static EmailTemplate TDModelChangeUserNotification => Stock(nameof(TDModelChangeUserNotification), EmailTemplateCategory.TDProject);
            public static EmailTemplate NewNote => Stock(nameof(NewNote), EmailTemplateCategory.Note);
            public static EmailTemplate NewForumPost => Stock(nameof(NewForumPost), EmailTemplateCategory.Forum);
            public static EmailTemplate ForumTopicNotification => Stock(nameof(ForumTopicNotification), EmailTemplateCategory.Forum);
            public static EmailTemplate TaskChangeUserNotification => Stock(nameof(TaskChangeUserNotification), EmailTemplateCategory.Task);
            public static EmailTemplate DependentTaskItemClosed => Stock(nameof(DependentTaskItemClosed), EmailTemplateCategory.Task);
            public static EmailTemplate TaskDueToStart => Stock(nameof(TaskDueToStart), EmailTemplateCategory.Task);
            public static EmailTemplate TaskItemReminderDueDateFuture => Stock(nameof(TaskItemReminderDueDateFuture), EmailTemplateCategory.Task);
            public static EmailTemplate TaskItemReminderDueDatePast => Stock(nameof(TaskItemReminderDueDatePast), EmailTemplateCategory.Task);
            public static EmailTemplate TaskItemReminderStartDatePast => Stock(nameof(TaskItemReminderStartDatePast), EmailTemplateCategory.Task);
            public static EmailTemplate TaskItemReminderStartDateFuture => Stock(nameof(TaskItemReminderStartDateFuture), EmailTemplateCategory.Task);
            public static EmailTemplate NewTaskItemCreated => Stock(nameof(NewTaskItemCreated), EmailTemplateCategory.Task);
            public static EmailTemplate TaskItemUpdated => Stock(nameof(TaskItemUpdated), EmailTemplateCategory.Task);
            public static EmailTemplate IssuedFiles => Stock(nameof(IssuedFiles), EmailTemplateCategory.Issue);
            public static EmailTemplate Transmittal => Stock(nameof(Transmittal), EmailTemplateCategory.Issue);
            public static EmailTemplate TransmittalInternally => Stock(nameof(TransmittalInternally), EmailTemplateCategory.Issue);
            public static EmailTemplate TransmittalNotification => Stock(nameof(TransmittalNotification), EmailTemplateCategory.Issue);
            public static EmailTemplate TransmittalReceipt => Stock(nameof(TransmittalReceipt), EmailTemplateCategory.Issue);
            public static EmailTemplate TransmittalReceiptManual => Stock(nameof(TransmittalReceiptManual), EmailTemplateCategory.Issue);
            public static EmailTemplate NewUser => Stock(nameof(NewUser), EmailTemplateCategory.User);
            public static EmailTemplate AssignedWorkflow => Stock(nameof(AssignedWorkflow), EmailTemplateCategory.Workflow);
            public static EmailTemplate CollaboratorCreated => Stock(nameof(CollaboratorCreated), EmailTemplateCategory.Collaborator);
            public static EmailTemplate CollaboratorJobAccessGranted => Stock(nameof(CollaboratorJobAccessGranted), EmailTemplateCategory.Collaborator);

            private static EmailTemplate Stock(string name, EmailTemplateCategory category) =>
                new EmailTemplate(category, name, name, string.Join(Environment.NewLine, EmailTemplateVariables.GetVariables(name)
                    .Select(v => v.description + ": " + (v.name.StartsWith("{") ? v.name : "{" + v.name + "}"))), null);
        }
    }
    /// <summary>What a report is built with: the application that made it and the file options.</summary>
    [DataContract]
    [Serializable]
    public class ReportParameters
    {
        [DataMember] public ReportMetaData MetaData = new ReportMetaData();
        [DataMember] public FileReportParameters FileParameters = new FileReportParameters();
    }
    [DataContract]
    [Serializable]
    public class ReportMetaData
    {
        [DataMember] public ReportApplicationInfo Application = new ReportApplicationInfo();
    }
    /// <summary>The application that produced a report, written into the report's meta data.</summary>
    [DataContract]
    [Serializable]
    public class ReportApplicationInfo
    {
        [DataMember] public string Application;
        [DataMember] public string ApplicationBuild;
        [DataMember] public DateTime ApplicationDateUTC;
        [DataMember] public string ApplicationPath;
        [DataMember] public string Manufacturer;
        [DataMember] public Uri ManufacturerURL;
        [DataMember] public string Name;
    }
    /// <summary>One page of results and how many there are in all.</summary>
    [DataContract]
    [Serializable]
    public class PagedResults<T>
    {
        [DataMember] public List<T> Items = new List<T>();
        [DataMember] public long TotalCount;
    }
    [DataContract]
    [Serializable]
    public class FileReportParameters
    {
        [DataMember] public bool IncludeInheritedAttributeValues;
    }
    [DataContract]
    [Serializable]
    public class ServerReport
    {
    }
    [DataContract]
    [Serializable]
    public class EntityTypeServerReport : ServerReport
    {
    }
    [DataContract]
    [Serializable]
    public class ServerReportLibrary
    {
    }
    [DataContract]
    [Serializable]
    public class ServerScriptLibrary
    {
    }
    [DataContract]
    [Serializable]
    public class ServerTaskLibrary
    {
    }
    [DataContract]
    [Serializable]
    public class ServerWorkflowLibrary
    {
    }
    [DataContract]
    [Serializable]
    public class ReportInput
    {
    }
    [DataContract]
    [Serializable]
    public class PrimitiveReportInput : ReportInput
    {
    }
    [DataContract]
    [Serializable]
    public class EntityReportInput : ReportInput
    {
    }
    [DataContract]
    [Serializable]
    public class CustomReportInput : ReportInput
    {
    }
    [DataContract]
    [Serializable]
    public class NamingRuleSet
    {
        [DataMember] public EntityID id;
        [DataMember] public string name;
        [DataMember] public string extensions;
        [DataMember] public List<NamingRule> rules;
    }
    [DataContract]
    [Serializable]
    public class NamingRule
    {
        [DataMember] public EntityID id;
        [DataMember] public string name;
        [DataMember] public List<NamingRuleComponent> components;
    }
    [DataContract]
    public enum NamingRuleCaptureType { FreeText, Required, OnceOrMoreRequired }
    [DataContract]
    public enum WebServerPageType { LOCATION_PAGE }
    [Flags]
    public enum TeighaPDFExportFlags { None = 0 }
    [DataContract]
    public enum CefSharpActionTypes { None }
    public interface IExtensionData
    {
    }
    /// <summary>Creates HTTP clients for code that should not reference this assembly's helpers directly (ClientCreator implements it).</summary>
    public interface IClientCreator
    {
        System.Net.Http.HttpClient Create(string client_name, ILogger logger, Uri base_address);
        void ClearServices();
    }
}
namespace Contracts
{
    [DataContract]
    public enum MFAMode { None }
}
