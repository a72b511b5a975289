/*
 * Defines the serialized data types the program exchanges: permission records, stored search
 * queries, server version details, web page, publishing and watch-folder records. Permission holds
 * each right as a byte flag, where 1 means allowed and 2 means denied. It converts those flags to
 * and from a pair of RoleAccessType bit masks, and Permission.Clone and EntityPermission.Clone
 * copy flags through that round trip. Several entities keep an EntityID id plus id_id and
 * id_serverid properties that read or replace one part of it. StoredSearchQuery and
 * FileSearchQuery use DataContractSerializer, and FileSearchQuery retries a failed read after
 * rewriting a namespace string in the XML text.
 */
using GemBox.Spreadsheet;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Security;
using System.Security.Principal;
using System.Xml;
using System.Xml.Serialization;
using ZetaLongPaths;

namespace Contracts.Data
{
    /// <summary>
    /// FileTable, ContactTable and ContactsList have no members beyond a parameterless constructor.
    /// </summary>
    public class FileTable
    {
        public FileTable() { }
    }

    public class ContactTable
    {
        public ContactTable() { }
    }

    public class ContactsList
    {
        public ContactsList() { }
    }

    /// <summary>
    /// Serialized record linking template text in data to a project; convert_to_pdf starts false on
    /// a newly constructed instance.
    /// </summary>
    [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = true)]
    [DataContract]
    public class TransmittalCoverTemplate
    {
        [DataMember]
        public EntityID id;
        [DataMember]
        public String data;
        [DataMember]
        public EntityID project_id;
        [DataMember]
        public Boolean convert_to_pdf = false;
    }

    /// <summary>
    /// WebServerPageInfo
    /// </summary>
    [DataContract]
    public class WebServerPageInfo
    {
        [DataMember]
        public long? id;
        /// <summary>
        /// Gets default.
        /// </summary>
        public string Default { get { if (is_default == false) return string.Empty; return "DEFAULT"; } }
        /// <summary>
        /// The Default property above yields "DEFAULT" only while is_default is true, and an empty
        /// string otherwise. Both content and name start as empty strings rather than null.
        /// </summary>
        [DataMember]
        public String content = "";
        [DataMember]
        public String name = "";
        [DataMember]
        public Boolean is_default = false;
        /// <summary>
        /// A new page is a LOCATION_PAGE until type is set.
        /// </summary>
        [DataMember]
        public WebServerPageType type = WebServerPageType.LOCATION_PAGE;

        /// <summary>
        /// Returns name, which starts empty, so an unnamed page shows as empty text.
        /// </summary>
        public override string ToString()
        {
            return name;
        }
    }

    /// <summary>
    /// RoleAccessInfo
    /// </summary>
    [DataContract]
    [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = true)]
    public class RoleAccessInfo
    {
        /// <summary>
        /// _info is private but still serialized, because DataMember also applies to private
        /// fields. RoleDefinition only reads it, so after construction it changes only through
        /// deserialization.
        /// </summary>
        [DataMember]
        private RoleDefinition _info;
        [DataMember]
        public List<EntityPermission> permissions;

        /// <summary>
        /// Initializes a new instance of the <see cref="RoleAccessInfo"/> class.
        /// </summary>
        public RoleAccessInfo(RoleDefinition info, List<EntityPermission> p)
        {
            // Both references are stored as given, with no null check. The parameterless
            // constructor leaves both null.
            _info = info;
            permissions = p;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RoleAccessInfo"/> class.
        /// </summary>
        public RoleAccessInfo()
        { }

        /// <summary>
        /// Get role definition.
        /// </summary>
        public RoleDefinition RoleDefinition
        {
            get { return _info; }
        }
    }

    /// <summary>
    /// EntityPermission
    /// </summary>
    [DataContract]
    public class EntityPermission : BaseEFEntity, IImportTarget
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="EntityPermission"/> class.
        /// </summary>
        public EntityPermission()
        {
            // id is not set here, so it stays null until assigned, and id_id and id_serverid then
            // read 0. Setting either one builds a new EntityID that keeps the other parts of the
            // old id, or of a fresh EntityID when id is null.
            target_id = new EntityID();
            entity_id = new EntityID();
        }

        /// <inheritdoc />
        [DataMember]
        public EntityID target_id { get; set; }

        /// <inheritdoc />
        [DataMember]
        public EntityType target_type { get; set; }

        /// <inheritdoc />
        [DataMember]
        public EntityID entity_id { get; set; }

        /// <inheritdoc />
        [DataMember]
        public RoleAccessEntity entity_type { get; set; }

        /// <inheritdoc />
        [DataMember]
        public Permission Permission { get; set; }

        /// <inheritdoc />
        [DataMember]
        public PermissionType permission_type { get; set; }

        /// <inheritdoc />
        [DataMember]
        public EntityID id { get; set; }
        /// <summary>
        /// Gets id_id.
        /// </summary>
        public long id_id { get { if (id == null) { return 0; } else { return id.ID; } } set { EntityID entity = id ?? new EntityID(); id = new EntityID(value, entity.ServerID, entity.ServerGUID); } }
        /// <summary>
        /// Gets id_serverid.
        /// </summary>
        public int id_serverid { get { if (id == null) { return 0; } else { return id.ServerID; } } set { EntityID entity = id ?? new EntityID(); id = new EntityID(entity.ID, value, entity.ServerGUID); } }

        /// <summary>
        /// Builds a new EntityPermission from the entity and target fields. id is not carried over,
        /// so the clone's id is null and id_id reads 0. entity_id and target_id are the same
        /// EntityID instances as in the source, not copies, and Permission must be non-null.
        /// </summary>
        public EntityPermission Clone()
        {
            // Clone(true) is requested only for an Explicit permission_type, giving a separate
            // Permission with the flags copied. For any other type, Clone(false) returns the same
            // Permission object, so both EntityPermissions share it.
            return (new EntityPermission()
            {
                entity_type = entity_type,
                entity_id = entity_id,
                target_type = target_type,
                target_id = target_id,
                permission_type = permission_type,
                Permission = this.Permission.Clone(this.permission_type == PermissionType.Explicit)

            });
        }
    }

    /// <summary>
    /// PermissionSet
    /// </summary>
    [DataContract]
    public class PermissionSet : BaseEFEntity, IImportTarget, ISynergyEntity
    {
        /// <inheritdoc />
        [DataMember]
        public String Name { get; set; }

        /// <inheritdoc />
        [DataMember]
        public Permission Permission { get; set; }

        /// <inheritdoc />
        [DataMember]
        public EntityID id { get; set; }
        /// <summary>
        /// Gets id_id.
        /// </summary>
        public long id_id { get { if (id == null) { return 0; } else { return id.ID; } } set { EntityID entity = id ?? new EntityID(); id = new EntityID(value, entity.ServerID, entity.ServerGUID); } }
        /// <summary>
        /// Gets id_serverid.
        /// </summary>
        public int id_serverid { get { if (id == null) { return 0; } else { return id.ServerID; } } set { EntityID entity = id ?? new EntityID(); id = new EntityID(entity.ID, value, entity.ServerGUID); } }

        /// <inheritdoc />
        public EntityType Type => EntityType.PermissionSet;
    }

    /// <summary>
    /// Permission
    /// </summary>
    [DataContract]
    public class Permission : BaseEFEntity, IImportTarget
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Permission"/> class.
        /// </summary>
        public Permission()
        {
            // Both collections are get-only and created here. They are not data members, so they
            // are not serialized.
            permissions = new List<EntityPermission>();
            permission_sets = new List<PermissionSet>();
        }

        /// <inheritdoc />
        [DataMember]
        public byte can_list { get; set; }

        /// <inheritdoc />
        [DataMember]
        public byte can_read { get; set; }

        /// <inheritdoc />
        [DataMember]
        public byte can_write { get; set; }

        /// <inheritdoc />
        [DataMember]
        public byte can_report { get; set; }

        /// <inheritdoc />
        [DataMember]
        public byte can_create_files { get; set; }

        /// <inheritdoc />
        [DataMember]
        public byte can_create_folders { get; set; }

        /// <inheritdoc />
        [DataMember]
        public byte can_create_projects { get; set; }

        /// <inheritdoc />
        [DataMember]
        public byte can_leave_notes { get; set; }

        /// <inheritdoc />
        [DataMember]
        public byte can_update_attributes { get; set; }

        /// <inheritdoc />
        [DataMember]
        public byte can_admin { get; set; }

        /// <inheritdoc />
        [DataMember]
        public byte can_create_td_projects { get; set; }

        /// <inheritdoc />
        [DataMember]
        public byte can_publish { get; set; }

        /// <inheritdoc />
        [DataMember]
        public byte can_create_tasks { get; set; }
        /// <summary>
        /// This attribute still applies to can_assign_tasks below; the doc comment in between does
        /// not detach it.
        /// </summary>
        [DataMember]

        /// <inheritdoc />
        public byte can_assign_tasks { get; set; }

        /// <inheritdoc />
        [DataMember]
        public byte can_edit_tasks { get; set; }

        /// <inheritdoc />
        [DataMember]
        public byte can_delete_tasks { get; set; }

        /// <inheritdoc />
        [DataMember]
        public byte can_view_td_projects { get; set; }

        /// <inheritdoc />
        [DataMember]
        public byte can_share_td_projects { get; set; }

        /// <inheritdoc />
        [DataMember]
        public byte can_open_td_projects { get; set; }

        /// <inheritdoc />
        [DataMember]
        public byte can_manage_teams { get; set; }

        /// <inheritdoc />
        [DataMember]
        public byte can_create_web_drops { get; set; }

        /// <inheritdoc />
        [DataMember]
        public byte can_create_issue_set { get; set; }

        /// <inheritdoc />
        [DataMember]
        public byte can_modify_issue_set { get; set; }

        /// <inheritdoc />
        [DataMember]
        public byte can_issue_issue_set { get; set; }

        /// <inheritdoc />
        [DataMember]
        public byte can_read_forums { get; set; }

        /// <inheritdoc />
        [DataMember]
        public byte can_write_forums { get; set; }

        /// <inheritdoc />
        [DataMember]
        public byte can_moderate_forums { get; set; }
        /// <summary>
        /// As above, this attribute applies to can_view_issue_tickets despite the doc comment
        /// between them.
        /// </summary>
        [DataMember]

        /// <inheritdoc />
        public byte can_view_issue_tickets { get; set; }

        /// <inheritdoc />
        [DataMember]
        public byte can_edit_issue_tickets { get; set; }

        /// <inheritdoc />
        public ICollection<EntityPermission> permissions { get; }

        /// <inheritdoc />
        public ICollection<PermissionSet> permission_sets { get; }

        /// <inheritdoc />
        [DataMember]
        public EntityID id { get; set; }
        /// <summary>
        /// Gets id_id.
        /// </summary>
        public long id_id { get { if (id == null) { return 0; } else { return id.ID; } } set { EntityID entity = id ?? new EntityID(); id = new EntityID(value, entity.ServerID, entity.ServerGUID); } }
        /// <summary>
        /// Gets id_serverid.
        /// </summary>
        public int id_serverid { get { if (id == null) { return 0; } else { return id.ServerID; } } set { EntityID entity = id ?? new EntityID(); id = new EntityID(entity.ID, value, entity.ServerGUID); } }

        /// <summary>
        /// Copy the permissions to the specified destination_obj,
        /// </summary>
        /// <param name="destination_obj"></param>
        public void Copy(Permission destination_obj)
        {
            // Copies every byte flag onto destination_obj one by one, leaving its id, permissions
            // and permission_sets untouched. A flag added to this class needs a line here and in
            // PermissionToRoleAccess and RoleAccessToPermission, or Copy and Clone(true) drop it.
            destination_obj.can_list = this.can_list;
            destination_obj.can_read = this.can_read;
            destination_obj.can_write = this.can_write;
            destination_obj.can_report = this.can_report;
            destination_obj.can_create_files = this.can_create_files;
            destination_obj.can_create_folders = this.can_create_folders;
            destination_obj.can_create_projects = this.can_create_projects;
            destination_obj.can_leave_notes = this.can_leave_notes;
            destination_obj.can_update_attributes = this.can_update_attributes;
            destination_obj.can_admin = this.can_admin;
            destination_obj.can_create_td_projects = this.can_create_td_projects;
            destination_obj.can_publish = this.can_publish;
            destination_obj.can_create_tasks = this.can_create_tasks;
            destination_obj.can_assign_tasks = this.can_assign_tasks;
            destination_obj.can_edit_tasks = this.can_edit_tasks;
            destination_obj.can_delete_tasks = this.can_delete_tasks;
            destination_obj.can_view_td_projects = this.can_view_td_projects;
            destination_obj.can_share_td_projects = this.can_share_td_projects;
            destination_obj.can_open_td_projects = this.can_open_td_projects;
            destination_obj.can_manage_teams = this.can_manage_teams;
            destination_obj.can_create_web_drops = this.can_create_web_drops;
            destination_obj.can_create_issue_set = this.can_create_issue_set;
            destination_obj.can_issue_issue_set = this.can_issue_issue_set;
            destination_obj.can_modify_issue_set = this.can_modify_issue_set;
            destination_obj.can_read_forums = this.can_read_forums;
            destination_obj.can_write_forums = this.can_write_forums;
            destination_obj.can_moderate_forums = this.can_moderate_forums;
            destination_obj.can_view_issue_tickets = this.can_view_issue_tickets;
            destination_obj.can_edit_issue_tickets = this.can_edit_issue_tickets;
        }

        /// <summary>
        /// Folds each byte flag into the two masks by calling GetRoleAccess once per flag with its
        /// matching RoleAccessType bit. Bits are added with OR, so bits already set in allowed or
        /// denied stay set. Callers start both masks at RoleAccessType.None, as Clone does, to get
        /// only this Permission's flags.
        /// </summary>
        public static void PermissionToRoleAccess(Permission p, ref RoleAccessType allowed, ref RoleAccessType denied)
        {
            GetRoleAccess(p.can_list, RoleAccessType.List, ref allowed, ref denied);
            GetRoleAccess(p.can_read, RoleAccessType.Read, ref allowed, ref denied);
            GetRoleAccess(p.can_write, RoleAccessType.Write, ref allowed, ref denied);
            GetRoleAccess(p.can_report, RoleAccessType.Report, ref allowed, ref denied);
            GetRoleAccess(p.can_create_files, RoleAccessType.CreateFiles, ref allowed, ref denied);
            GetRoleAccess(p.can_create_folders, RoleAccessType.CreateFolders, ref allowed, ref denied);
            GetRoleAccess(p.can_create_projects, RoleAccessType.CreateProjects, ref allowed, ref denied);
            GetRoleAccess(p.can_leave_notes, RoleAccessType.CanLeaveNotes, ref allowed, ref denied);
            GetRoleAccess(p.can_update_attributes, RoleAccessType.CanUpdateAttributes, ref allowed, ref denied);
            GetRoleAccess(p.can_admin, RoleAccessType.Admin, ref allowed, ref denied);
            GetRoleAccess(p.can_create_td_projects, RoleAccessType.CreateTDProjects, ref allowed, ref denied);
            GetRoleAccess(p.can_publish, RoleAccessType.CanPublish, ref allowed, ref denied);
            GetRoleAccess(p.can_create_tasks, RoleAccessType.CreateTasks, ref allowed, ref denied);
            GetRoleAccess(p.can_assign_tasks, RoleAccessType.AssignTasks, ref allowed, ref denied);
            GetRoleAccess(p.can_edit_tasks, RoleAccessType.EditTasks, ref allowed, ref denied);
            GetRoleAccess(p.can_delete_tasks, RoleAccessType.DeleteTasks, ref allowed, ref denied);
            GetRoleAccess(p.can_view_td_projects, RoleAccessType.ViewTDProjects, ref allowed, ref denied);
            GetRoleAccess(p.can_share_td_projects, RoleAccessType.ShareTDProjects, ref allowed, ref denied);
            GetRoleAccess(p.can_open_td_projects, RoleAccessType.OpenTDProjects, ref allowed, ref denied);
            GetRoleAccess(p.can_manage_teams, RoleAccessType.CanManageTeams, ref allowed, ref denied);
            GetRoleAccess(p.can_create_web_drops, RoleAccessType.CanCreateWebDrop, ref allowed, ref denied);
            GetRoleAccess(p.can_create_issue_set, RoleAccessType.CanCreateIssueSet, ref allowed, ref denied);
            GetRoleAccess(p.can_issue_issue_set, RoleAccessType.CanIssueIssueSet, ref allowed, ref denied);
            GetRoleAccess(p.can_modify_issue_set, RoleAccessType.CanModifyIssueSet, ref allowed, ref denied);
            GetRoleAccess(p.can_read_forums, RoleAccessType.CanReadForum, ref allowed, ref denied);
            GetRoleAccess(p.can_write_forums, RoleAccessType.CanWriteForum, ref allowed, ref denied);
            GetRoleAccess(p.can_moderate_forums, RoleAccessType.CanModerateForum, ref allowed, ref denied);
            GetRoleAccess(p.can_view_issue_tickets, RoleAccessType.CanViewIssueTickets, ref allowed, ref denied);
            GetRoleAccess(p.can_edit_issue_tickets, RoleAccessType.CanEditIssueTickets, ref allowed, ref denied);
        }

        /// <summary>
        /// Inverse of PermissionToRoleAccess: overwrites every byte flag on p from the two masks
        /// via GetPermissionField. A bit present in both masks becomes 2, because denial is checked
        /// first.
        /// </summary>
        public static void RoleAccessToPermission(RoleAccessType allowed, RoleAccessType denied, Permission p)
        {
            p.can_list = GetPermissionField(RoleAccessType.List, allowed, denied);
            p.can_read = GetPermissionField(RoleAccessType.Read, allowed, denied);
            p.can_write = GetPermissionField(RoleAccessType.Write, allowed, denied);
            p.can_report = GetPermissionField(RoleAccessType.Report, allowed, denied);
            p.can_create_files = GetPermissionField(RoleAccessType.CreateFiles, allowed, denied);
            p.can_create_folders = GetPermissionField(RoleAccessType.CreateFolders, allowed, denied);
            p.can_create_projects = GetPermissionField(RoleAccessType.CreateProjects, allowed, denied);
            p.can_leave_notes = GetPermissionField(RoleAccessType.CanLeaveNotes, allowed, denied);
            p.can_update_attributes = GetPermissionField(RoleAccessType.CanUpdateAttributes, allowed, denied);
            p.can_admin = GetPermissionField(RoleAccessType.Admin, allowed, denied);
            p.can_create_td_projects = GetPermissionField(RoleAccessType.CreateTDProjects, allowed, denied);
            p.can_publish = GetPermissionField(RoleAccessType.CanPublish, allowed, denied);
            p.can_create_tasks = GetPermissionField(RoleAccessType.CreateTasks, allowed, denied);
            p.can_assign_tasks = GetPermissionField(RoleAccessType.AssignTasks, allowed, denied);
            p.can_edit_tasks = GetPermissionField(RoleAccessType.EditTasks, allowed, denied);
            p.can_delete_tasks = GetPermissionField(RoleAccessType.DeleteTasks, allowed, denied);
            p.can_view_td_projects = GetPermissionField(RoleAccessType.ViewTDProjects, allowed, denied);
            p.can_share_td_projects = GetPermissionField(RoleAccessType.ShareTDProjects, allowed, denied);
            p.can_open_td_projects = GetPermissionField(RoleAccessType.OpenTDProjects, allowed, denied);
            p.can_manage_teams = GetPermissionField(RoleAccessType.CanManageTeams, allowed, denied);
            p.can_create_web_drops = GetPermissionField(RoleAccessType.CanCreateWebDrop, allowed, denied);
            p.can_create_issue_set = GetPermissionField(RoleAccessType.CanCreateIssueSet, allowed, denied);
            p.can_modify_issue_set = GetPermissionField(RoleAccessType.CanModifyIssueSet, allowed, denied);
            p.can_issue_issue_set = GetPermissionField(RoleAccessType.CanIssueIssueSet, allowed, denied);
            p.can_read_forums = GetPermissionField(RoleAccessType.CanReadForum, allowed, denied);
            p.can_write_forums = GetPermissionField(RoleAccessType.CanWriteForum, allowed, denied);
            p.can_moderate_forums = GetPermissionField(RoleAccessType.CanModerateForum, allowed, denied);
            p.can_view_issue_tickets = GetPermissionField(RoleAccessType.CanViewIssueTickets, allowed, denied);
            p.can_edit_issue_tickets = GetPermissionField(RoleAccessType.CanEditIssueTickets, allowed, denied);
        }

        /// <summary>
        /// Maps one stored flag value. 1 adds type to allowed, 2 adds it to denied, and 0 or any
        /// other byte changes nothing. For example, val 2 with type Write leaves allowed as it was
        /// and adds Write to denied.
        /// </summary>
        internal static void GetRoleAccess(byte val, RoleAccessType type, ref RoleAccessType allowed, ref RoleAccessType denied)
        {
            if (val == 1)
            {
                allowed |= type;
            }
            else if (val == 2)
            {
                denied |= type;
            }
        }

        /// <summary>
        /// Returns 2 when every bit of permission is set in denied, else 1 when every bit is set in
        /// allowed, else 0. Denied wins: with Read in both masks the result is 2.
        /// </summary>
        private static byte GetPermissionField(RoleAccessType permission, RoleAccessType allowed, RoleAccessType denied)
        {
            if ((denied & permission) == permission)
            {
                return 2;
            }
            else if ((allowed & permission) == permission)
            {
                return 1;
            }
            return 0;
        }

        /// <inheritdoc />
        public Permission Clone(bool new_id)
        {
            // With new_id true, a fresh Permission is built by round-tripping the flags through
            // the two masks, so the result has no id and empty collections. The round trip keeps
            // only 1 and 2, so a flag holding any other byte comes back as 0; for example,
            // can_read of 3 becomes 0 in the clone.
            if (new_id)
            {
                Permission clone = new Permission();

                // Both masks must start empty because PermissionToRoleAccess only adds bits.
                RoleAccessType allowed = RoleAccessType.None;
                RoleAccessType denied = RoleAccessType.None;
                Permission.PermissionToRoleAccess(this, ref allowed, ref denied);
                Permission.RoleAccessToPermission(allowed, denied, clone);

                return clone;
            }
            else
            {
                // With new_id false, the same instance is returned, so changes made through the
                // result also change this object.
                return this;
            }
        }
    }

    /// <summary>
    /// AccessDeniedStatus
    /// </summary>
    [DataContract]
    public class AccessDeniedStatus
    {
        /// <inheritdoc />
        [DataMember]
        public RoleAccessType Access { get; set; }

        /// <inheritdoc />
        [DataMember]
        public RoleAccessType Denied { get; set; }

    }

    /// <summary>
    /// IssuePublishingInfo
    /// </summary>
    [DataContract]
    public class IssuePublishingInfo
    {
        /// <summary>
        /// contact_id and link start null and num_downloads starts at 0 until set or read from the
        /// stream.
        /// </summary>
        [DataMember]
        public EntityID contact_id;
        [DataMember]
        public string link;
        [DataMember]
        public int num_downloads;
    }

    [DataContract]
    public class ServerVersionInfo
    {
        /// <summary>
        /// On a newly constructed instance, protocol_version, feature_version and
        /// file_server_comms_version start at -1 and serializer_version at 40001. These
        /// initializers do not run when DataContractSerializer creates the object.
        /// </summary>
        [DataMember]
        public int protocol_version = -1;
        [DataMember]
        public string server_version;
        [DataMember]
        public string upgrade_version;
        [DataMember]
        public string alternative_client_dl_uri;
        [DataMember]
        public bool upgrade_optional;
        [DataMember]
        public int feature_version = -1;
        [DataMember]
        public int serializer_version = 40001;
        [DataMember]
        public bool is_64_bit;
        [DataMember]
        public bool cloud_server;
        [DataMember]
        public int file_server_comms_version = -1;// comms version with file server

        /// <summary>
        /// Parses server_version with Version.TryParse, so null, empty or malformed text yields
        /// null instead of throwing. The text needs two to four dot-separated numbers; "5.2.1"
        /// parses with Revision -1.
        /// </summary>
        public Version ToVersion()
        {
            Version v = null;
            if (Version.TryParse(server_version, out v))
                return v;
            return null;
        }

        /// <summary>
        /// Determines whether the specified other version is later.
        /// </summary>
        /// <param name="other">The other.</param>
        /// <returns>
        ///   true if the specified other is later; otherwise, false.
        /// </returns>
        public bool IsLater(ServerVersionInfo other)
        {
            // Compares Major, Minor, Build and Revision in that order and decides on the first one
            // that differs. Equal versions, or either side unparsable, give false, and other must
            // not be null. Missing parts count as -1, so "1.2" against "1.2.0" compares Build -1
            // with 0 and returns false, while "2.1" against "2.0.9" returns true at Minor.
            var my_version = this.ToVersion();
            var other_version = other.ToVersion();
            if (my_version == null || other_version == null)
                return false;

            if (my_version.Major != other_version.Major)
                return my_version.Major > other_version.Major;
            if (my_version.Minor != other_version.Minor)
                return my_version.Minor > other_version.Minor;
            if (my_version.Build != other_version.Build)
                return my_version.Build > other_version.Build;
            // Revision is compared last; an equal revision falls through to false.
            if (my_version.Revision > other_version.Revision)
                return true;

            return false;
        }
    }

    /// <summary>
    /// SetLicenseResult
    /// </summary>
    [DataContract]
    public class SetLicenseResult
    {
        [DataMember]
        public bool ok;
        /// <summary>
        /// errors is not initialized here, so it is null unless assigned or deserialized.
        /// </summary>
        [DataMember]
        public List<string> errors;
    }

    /// <summary>
    /// Adds no fields of its own; its Deserialize reads streams whose root is a FileSearchQuery
    /// contract.
    /// </summary>
    [DataContract]
    public class FileSearchQuery : StoredSearchQuery
    {
        /// <summary>
        /// The new keyword hides StoredSearchQuery.Deserialize, so only calls made through
        /// FileSearchQuery reach this version. The stream must be seekable, because a failed first
        /// read rewinds it.
        /// </summary>
        public static new StoredSearchQuery Deserialize(Stream stream)
        {
            // Remembered so the second attempt can reread the same bytes after the XmlReader has
            // consumed part of the stream.
            long pos = stream.Position;

            try
            {
                // verifyObjectName false lets the root element have any name. The result counts
                // only when it is a StoredSearchQuery with a non-null query; otherwise the method
                // falls through to the rewrite path.
                if (new DataContractSerializer(typeof(FileSearchQuery)).ReadObject(XmlReader.Create(stream), false) is StoredSearchQuery sq)
                {
                    if (sq.query != null)
                        return sq;
                }
            }
            catch
            {
            }

            // Reached after any exception or a null query from the first read.
            stream.Position = pos;


            // A GUID name gives each call its own file under TempPathHelper's temp path.
            string file = Contracts.IO.Path.Combine(new string[] { TempPathHelper.Instance.TempPath, Guid.NewGuid().ToString() });
            try
            {
                // Copies from the restored position to the end, so bytes before the original
                // position are excluded.
                using (var fout = File.OpenWrite(file))
                    stream.CopyTo(fout);

                string str = ZlpIOHelper.ReadAllText(file);
                // Plain text replacement changes every occurrence of that namespace string,
                // including any inside data values, into Contracts.Data before the second read.
                str = str.Replace("SynergyClient", "Contracts.Data");
                ZlpIOHelper.WriteAllText(file, str);


                using (var fin = File.OpenRead(file))
                {
                    try
                    {
                        // This read uses the serializer's default root-name check, so the root
                        // must match FileSearchQuery's contract; any failure returns null.
                        return new DataContractSerializer(typeof(FileSearchQuery)).ReadObject(fin) as StoredSearchQuery;
                    }
                    catch
                    {
                        return null;
                    }
                }
            }
            finally
            {
                // Runs on every exit, including the returns above. The existence check covers a
                // failure before the file was created.
                if (ZlpIOHelper.FileExists(file))
                    ZlpIOHelper.DeleteFile(file);
            }
        }
    }

    /// <summary>
    /// KnownType lets a FileSearchQuery stored where a StoredSearchQuery is declared be written and
    /// read back as its own type.
    /// </summary>
    [DataContract]
    [KnownType(typeof(FileSearchQuery))]
    public class StoredSearchQuery
    {
        /// <summary>
        /// These defaults apply to new instances: whole-database limit, File search type, empty
        /// strings and a null query.
        /// </summary>
        [DataMember]
        public SearchLimitOption limit_option = SearchLimitOption.WHOLE_DATABASE;
        [DataMember]
        public EntityID limit_id;
        [DataMember]
        public String limit_name = "";
        [DataMember]
        public String search_string = "";
        [DataMember]
        public EntityType search_type = EntityType.File;
        [DataMember]
        public SearchQuery query = null;

        public StoredSearchQuery()
        {

        }

        /// <summary>
        /// limit_name and search_string keep their empty defaults here, and query and limit_id are
        /// stored by reference.
        /// </summary>
        public StoredSearchQuery(SearchQuery query, SearchLimitOption limit, EntityID limit_id, EntityType search_type)
        {
            this.query = query;
            this.limit_option = limit;
            this.limit_id = limit_id;
            this.search_type = search_type;
        }



        public String GetQuickSearchString()
        {

            // Stays null when query or its domain_specific_values is null, or when no entry
            // matches.
            string search_text = null;
            if (query != null && query.domain_specific_values != null)
            {
                // Looks for the first entry whose collection holds a "QuickSearchValue" with a
                // non-null query_value.Value, and returns that value's ToString text. "First"
                // follows the collection's enumeration order.
                search_text = query.domain_specific_values.Where(d => { return d.Value.ContainsKey("QuickSearchValue") && d.Value["QuickSearchValue"] != null && d.Value["QuickSearchValue"].query_value != null && d.Value["QuickSearchValue"].query_value.Value != null; }).Select<KeyValuePair<AttributeSearchContext, DomainValueCollection>, string>((d) => { return d.Value["QuickSearchValue"].query_value.Value.ToString(); }).FirstOrDefault();
            }

            return search_text;
        }

        /// <summary>
        /// Serializes the specified st.
        /// </summary>
        /// <param name="st">The st.</param>
        public void Serialize(Stream st)
        {
            // Always writes under the StoredSearchQuery contract; with KnownType, a
            // FileSearchQuery instance is written with a type hint so it reads back as
            // FileSearchQuery.
            var ser = new DataContractSerializer(typeof(StoredSearchQuery));
            ser.WriteObject(st, this);
        }

        /// <summary>
        /// Deserializes the specified st.
        /// </summary>
        /// <param name="st">The st.</param>
        /// <returns></returns>
        public static StoredSearchQuery Deserialize(Stream st)
        {
            // Any exception, such as malformed XML or an unexpected root, yields null, as does a
            // read object that is not a StoredSearchQuery.
            try
            {
                var ser = new DataContractSerializer(typeof(StoredSearchQuery));
                var obj = ser.ReadObject(st) as StoredSearchQuery;

                return obj;
            }
            catch
            {
                return null;
            }
        }


        /// <summary>
        /// Shallow copy through the four-argument constructor. query and limit_id are shared with
        /// the original, limit_name and search_string go back to empty, and the result is a
        /// StoredSearchQuery even when this is a FileSearchQuery.
        /// </summary>
        public StoredSearchQuery Clone()
        {
            return new StoredSearchQuery(this.query, this.limit_option, this.limit_id, this.search_type);
        }
    }

    /// <summary>
    /// Resolves serialized type names by asking the known-type resolver first and falling back to
    /// name rules for types in EntityID's assembly.
    /// </summary>
    public class SearchQueryContractResolver : DataContractResolver
    {
        public override bool TryResolveType(Type type, Type declared_type, DataContractResolver known_type_resolver, out XmlDictionaryString type_name, out XmlDictionaryString type_namespace)
        {
            // The known-type resolver's answer wins whenever it succeeds.
            bool result = known_type_resolver.TryResolveType(type, declared_type, null, out type_name, out type_namespace);

            // Only types from EntityID's assembly get the fallback name: their simple Name,
            // without CLR namespace, under one fixed namespace URI. Any other unresolved type
            // returns false.
            if (!result && type.Assembly == typeof(EntityID).Assembly)
            {
                // A fresh XmlDictionary per call supplies the XmlDictionaryString objects the out
                // parameters need.
                XmlDictionary dictionary = new XmlDictionary();
                type_name = dictionary.Add(type.Name);
                type_namespace = dictionary.Add(@"http://www.vendor.example/");

                return true;
            }

            return result;
        }

        public override Type ResolveName(string type_name, string type_namespace, Type declared_type, DataContractResolver known_type_resolver)
        {
            // Only a null result from the known-type resolver triggers the fallback below.
            var type = known_type_resolver.ResolveName(type_name, type_namespace, declared_type, known_type_resolver);
            if (type == null)
            {
                // Takes the text after the last slash as a CLR namespace. For example, a namespace
                // ending in "/Contracts.Data" with name "EntityID" looks up
                // "Contracts.Data.EntityID". With no slash, LastIndexOf gives -1 and the whole
                // namespace string is used.
                var i = type_namespace.LastIndexOf("/");
                var k = type_namespace.Substring(i + 1);

                // Assembly.GetType returns null when no such type exists in EntityID's assembly,
                // so an unknown name still resolves to null.
                return typeof(EntityID).Assembly.GetType(k + "." + type_name);
            }

            return type;
        }
    }

    /// <summary>
    /// TDSharedElementInfo
    /// </summary>
    [DataContract]
    public class TDSharedElementInfo
    {
        /// <summary>
        /// Serialized bundle of one file's info, its project info, a display path, a header_state
        /// value and whether the current user has it checked out.
        /// </summary>
        [DataMember]
        public FileInfo file_info;
        [DataMember]
        public bool is_checked_out_by_current_user;
        [DataMember]
        public String cosmetic_path;
        [DataMember]
        public TDProjectInfo proj_info;
        [DataMember]
        public Int32 header_state;
    }

    /// <summary>
    /// Settings record for a watched folder. extensions and default_description are kept as plain
    /// strings with no parsing in this class.
    /// </summary>
    [DataContract]
    public class WatchFolder : BaseEFEntity, IImportTarget
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="WatchFolder"/> class.
        /// </summary>
        public WatchFolder()
        {
            // folder_id, created_by_id and custom_attributes start non-null, while id stays null,
            // so id_id and id_serverid read 0. created_date stays DateTime.MinValue until
            // assigned.
            folder_id = new EntityID();
            created_by_id = new EntityID();
            custom_attributes = new List<AttributeInfo>();
        }

        /// <inheritdoc />
        [DataMember]
        public EntityID id { get; set; }
        /// <summary>
        /// Gets id_id.
        /// </summary>
        public long id_id { get { if (id == null) { return 0; } else { return id.ID; } } set { EntityID entity = id ?? new EntityID(); id = new EntityID(value, entity.ServerID, entity.ServerGUID); } }
        /// <summary>
        /// Gets id_serverid.
        /// </summary>
        public int id_serverid { get { if (id == null) { return 0; } else { return id.ServerID; } } set { EntityID entity = id ?? new EntityID(); id = new EntityID(entity.ID, value, entity.ServerGUID); } }

        /// <inheritdoc />
        [DataMember]
        public String name { get; set; }

        /// <inheritdoc />
        [DataMember]
        public EntityID folder_id { get; set; }

        /// <inheritdoc />
        [DataMember]
        public String folder_to_watch { get; set; }

        /// <inheritdoc />
        [DataMember]
        public EntityID created_by_id { get; set; }

        /// <inheritdoc />
        [DataMember]
        public DateTime created_date { get; set; }

        /// <inheritdoc />
        [DataMember]
        public List<AttributeInfo> custom_attributes { get; set; }

        /// <inheritdoc />
        [DataMember]
        public String extensions { get; set; }

        /// <inheritdoc />
        [DataMember]
        public String default_description { get; set; }

        /// <inheritdoc />
        [DataMember]
        public WatchFolderMode watch_folder_mode { get; set; }

        /// <inheritdoc />
        [DataMember]
        public long file_server_id { get; set; }

    }
}
