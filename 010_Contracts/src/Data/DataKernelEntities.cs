/*
 * Declares serializable data contracts for notes, project folders, projects and file and folder
 * references. Note data starts in NoteInfo. EntityNoteInfo adds a record id and created date and
 * splits its EntityID values into plain numeric properties, and the project and folder subclasses
 * fix the note target in their constructors. ProjectInfo and ProjectFolder expose their entity
 * through an id property and offer copy methods that duplicate attributes and some nested objects
 * while sharing EntityID references. The reference classes hold an id, a mode and a version that
 * stays -1 unless a constructor sets it.
 */
using Contracts.DocManagement;
using Contracts.Expressions.Properties;
using Contracts.Journal;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using Contracts.Data.Attributes;
using Contracts.Data.DataFlows;
using Newtonsoft.Json;

#pragma warning disable CS1591

namespace Contracts.Data
{
    [DataContract, Obfuscation(Exclude = true, ApplyToMembers = true)]
    public class NoteInfo
    {
        /// <summary>
        /// Subject and body start as empty strings rather than null; the ids, target and
        /// in_reply_to stay at their defaults until assigned.
        /// </summary>
        public NoteInfo()
        {
            this.subject = "";
            this.body = "";
        }

        [DataMember]
        public EntityID target_id
        {
            get;
            set;
        }
        [DataMember]
        public NoteTarget target
        {
            get;
            set;
        }
        [DataMember]
        public EntityID from_id
        {
            get;
            set;
        }
        [DataMember]
        public string subject
        {
            get;
            set;
        }
        [DataMember]
        public string body
        {
            get;
            set;
        }
        [DataMember]
        public EntityID in_reply_to
        {
            get;
            set;
        }
    }

    /// <summary>
    /// Note record with its own id and created date. Each split property reads one component of an
    /// EntityID and, when written, builds a replacement EntityID that keeps the components it does
    /// not change.
    /// </summary>
    public class EntityNoteInfo : NoteInfo, Contracts.Data.BaseEFEntity, Contracts.Data.IImportTarget, Contracts.Data.IChangeTrackable
    {
        public EntityID id
        {
            get;
            set;
        }

        /// <summary> Split ID for database access </summary>
        public long id_id
        {
            // A null id reads as 0 instead of throwing.
            get => (id == null) ? 0 : id.ID;
            set
            {
                // Because each setter copies the untouched components, setting id_id and
                // id_serverid in either order gives the same id. Example: id is null, id_id = 42
                // gives EntityID(42, default server id, default GUID); then id_serverid = 3 gives
                // EntityID(42, 3, same GUID).
                EntityID current = id ?? new EntityID();
                // A new EntityID is assigned rather than changing the current one, so other
                // objects holding the old reference keep its values.
                id = new EntityID(value, current.ServerID, current.ServerGUID);
            }
        }

        /// <summary> Split ID for database access </summary>
        public int id_serverid
        {
            get => (id == null) ? 0 : id.ServerID;
            set
            {
                // Same rebuild as id_id, keeping the current ID and GUID.
                EntityID current = id ?? new EntityID();
                id = new EntityID(current.ID, value, current.ServerGUID);
            }
        }        

        /// <summary>
        /// Reading with no in_reply_to gives 0, not null, while writing null clears in_reply_to as
        /// a whole, dropping its server id too.
        /// </summary>
        public Int64? InReplyTo_id
        {
            get => (in_reply_to == null) ? 0 : in_reply_to.ID;
            set
            {
                if (value == null)
                {
                    in_reply_to = null;
                    return;
                }

                // With no existing in_reply_to, a default EntityID supplies the server id and GUID
                // for the new value.
                EntityID current = in_reply_to ?? new EntityID();
                in_reply_to = new EntityID(value.Value, current.ServerID, current.ServerGUID);
            }
        }

        /// <summary> Split ID for database access </summary>
        public Int32? InReplyTo_serverid
        {
            // As with InReplyTo_id, a missing reply reads as 0 and writing null removes the whole
            // in_reply_to, including its ID.
            get => (in_reply_to == null) ? 0 : in_reply_to.ServerID;
            set
            {
                if (value == null)
                {
                    in_reply_to = null;
                    return;
                }

                EntityID current = in_reply_to ?? new EntityID();
                in_reply_to = new EntityID(current.ID, value.Value, current.ServerGUID);
            }
        }

        public System.DateTime created_date
        {
            get;
            set;
        }

        #region Change Control

        public string ToChangeTrackerString()
        {
            return "";
        }

        #endregion
    }

    public class ProjectNoteInfo : EntityNoteInfo
    {
        /// <summary>
        /// Fixes target to Project so callers need not set it; a later assignment to target can
        /// still change it.
        /// </summary>
        public ProjectNoteInfo()
        {
            this.target = Contracts.Data.NoteTarget.Project;
        }
        public string external_id
        {
            get;
            set;
        }
    }

    public class FolderNoteInfo : EntityNoteInfo
    {
        /// <summary>
        /// Fixes target to Folder; a later assignment can still change it.
        /// </summary>
        public FolderNoteInfo()
        {
            this.target = Contracts.Data.NoteTarget.Folder;
        }
    }

    /// <summary>
    /// Field-based summary of one note; the parameterless constructor leaves every field at its
    /// default, so notifies_sent_to is null until assigned.
    /// </summary>
    [DataContract, Obfuscation(Exclude = true, ApplyToMembers = true)]
    public class NoteHeader
    {
        public NoteHeader() { }

        [DataMember]
        public EntityID note_id;

        [DataMember]
        public string subject;

        [DataMember]
        public System.DateTime date;

        [DataMember]
        public EntityID from_id;

        [DataMember]
        public string from_details;

        [DataMember]
        public EntityID in_reply_to_id;

        [DataMember]
        public List<ContactInfo> notifies_sent_to;

        [DataMember]
        public string message;
    }

    [DataContract, Obfuscation(Exclude = true, ApplyToMembers = true)]
    public class SimpleFolder
    {
        [DataMember]
        public FolderType folder_type;

        [DataMember]
        public string path;

        public SimpleFolder() {}
    }

    /// <summary>
    /// Folder inside a project. folder_id is the backing store for the id property, so the two
    /// always read the same value.
    /// </summary>
    [DataContract, Obfuscation(Exclude = true, ApplyToMembers = true)]
    public class ProjectFolder : ISynergyEntity, IHasAttributes, IImportTarget, ICloneable
    {
        [DataMember]
        [PropertyExpression("CheckOut", false)]
        public CheckOutInfo active_checkout;

        [DataMember]
        [PropertyExpression("CreatedDate", false)]
        public System.DateTime created_date;

        [DataMember]
        public DataFlowTypes? attached_data_flow_type
        {
            get;
            set;
        }

        [DataMember]
        public EntityID folder_id;

        [DataMember]
        [PropertyExpression("Name", false)]
        public string folder_name;

        [DataMember]
        public FolderState folder_state;

        [DataMember]
        public FolderType folder_type;

        [DataMember]
        public FederatedModelStatus FederatedModelStatus;

        [DataMember]
        public bool inherits_file_attributes;

        [DataMember]
        public bool inherits_file_naming_rules;

        [DataMember]
        public bool inherits_permissions;

        [DataMember]
        public bool inherits_triggers_from_parent;

        [DataMember]
        public LockInfo lock_info;

        [DataMember]
        public int num_sub_folders;

        [DataMember]
        public int num_files;

        [DataMember]
        public int num_td_projects;

        [DataMember]
        [PropertyExpression("ParentFolder", false, ReturnAs = typeof(ProjectFolder))]
        public EntityID parent_folder_id;
        
        [DataMember]
        [PropertyExpression("Job", false, ReturnAs = typeof(ProjectInfo))]
        public EntityID project_id;

        [DataMember]
        public List<AttributeInfo> attributes
        {
            get;
            set;
        }

        [DataMember]
        public DateTime updated_date;

        [DataMember]
        [PropertyExpression("CreatedBy", false, ReturnAs = typeof(ContactInfo))]
        public EntityID user_id;
        
        #region Helper Properties
        /// <summary>
        /// These flags are derived from the stored counts; is_empty is true only when all three
        /// counts are zero or less.
        /// </summary>
        public bool has_sub_folders { get { return this.num_sub_folders > 0; } }
        public bool has_files { get { return this.num_files > 0; } }
        public bool has_td_projects { get { return this.num_td_projects > 0; } }
        public bool is_empty { get { return !has_sub_folders && !has_files && !has_td_projects; } }

        /// <summary>
        /// Builds a new ProjectFolder field by field. EntityID fields are shared references, while
        /// attributes, checkout and lock info get copies of their own.
        /// </summary>
        public object Clone()
        {
            ProjectFolder ret_val = new ProjectFolder();
            // The null-conditional keeps a missing checkout as null; the as cast yields null if
            // Clone returns some other type.
            ret_val.active_checkout = active_checkout?.Clone() as CheckOutInfo;
            ret_val.folder_id = folder_id;
            ret_val.folder_name = folder_name;
            ret_val.folder_state = folder_state;
            ret_val.folder_type = folder_type;
            ret_val.num_sub_folders = num_sub_folders;
            ret_val.num_td_projects = num_td_projects;
            ret_val.project_id = project_id;
            ret_val.num_td_projects = num_td_projects;
            ret_val.num_files = num_files;
            ret_val.parent_folder_id = parent_folder_id;
            ret_val.user_id = user_id;
            ret_val.inherits_file_attributes = inherits_file_attributes;
            ret_val.inherits_file_naming_rules = inherits_file_naming_rules;
            ret_val.inherits_permissions = inherits_permissions;
            ret_val.inherits_triggers_from_parent = inherits_triggers_from_parent;
            ret_val.created_date = created_date;
            ret_val.attached_data_flow_type = attached_data_flow_type;
            ret_val.lock_info = lock_info?.Clone() as LockInfo;
            ret_val.FederatedModelStatus = this.FederatedModelStatus;
            // A null attributes list stays null in the copy; otherwise each item goes through
            // AttributeInfo.Copy into a new list.
            if (attributes != null)
            {
                ret_val.attributes = new List<AttributeInfo>(attributes.Select(x => x.Copy()));
            }
            return ret_val;
        }
        #endregion

        /// <summary>
        /// Alias over folder_id, so code using the common id property reads and writes the same
        /// field.
        /// </summary>
        [PropertyExpression("ID", false, ReturnAs = typeof(ProjectFolder))]
        public EntityID id
        {
            get { return folder_id; }
            set { folder_id = value; }
        }

        public EntityType Type { get { return EntityType.Folder; } }

        public override string ToString()
        {
            // May be null when folder_name was never set.
            return folder_name;
        }
    }

    [DataContract, Obfuscation(Exclude = true, ApplyToMembers = true)]
    public class FolderHistory
    {
        [DataMember]
        public System.DateTime change_date;

        [DataMember]
        public string change_description;

        [DataMember]
        public EntityID change_id;

        [DataMember]
        public ContactInfo contact_info;

        [DataMember]
        public string edit_history;

        [DataMember]
        public FolderState state;

        [DataMember]
        public long version;
    }

    /// <summary>
    /// Project record. Its id is split into id_id and id_serverid the same way as in
    /// EntityNoteInfo, and parent_project_id gets nullable split properties.
    /// </summary>
    [DataContract, Obfuscation(Exclude = true, ApplyToMembers = true)]
    public class ProjectInfo : IHasAttributes, IImportTarget, BaseEFEntity, Contracts.Data.IChangeTrackable, ISynergyEntity, ICloneable
    {     
        [DataMember]
        [PropertyExpression("Parent", false, ReturnAs = typeof(ProjectInfo))]
        public EntityID parent_project_id;

        [DataMember]
        public string creator_name;

        [DataMember]
        public int num_children;

        [DataMember]
        public int num_folders;

        [DataMember]
        public int num_td_projects;

        [DataMember]
        public bool always_display_parent;

        /// <summary>
        /// Defaults to true, unlike the other flags, which start false.
        /// </summary>
        [DataMember]
        public bool inherit_permissions = true;

        [DataMember]
        public FileStoreRuleSet rule_set;

        [DataMember]
        public bool inherits_file_naming_rules;

        [DataMember]
        public bool inherits_triggers_from_parent;

        [DataMember]
        public bool delete_locked;

        [DataMember]
        public string cad_publish_output_path;

        [DataMember]
        public ProjectTDCustomisationInfo customisation_info;

        [DataMember]
        public List<Contracts.Data.WebForms.FormDefinitionAttachment> form_attachments;

        /// <summary>
        /// description starts empty and type starts as Normal; name, id and the parent id stay
        /// null.
        /// </summary>
        public ProjectInfo()
        {
            this.description = "";
            this.type = Contracts.Data.ProjectType.Normal;
        }

        #region IHasEntityID

        [DataMember]
        [PropertyExpression("ID", false)]
        public EntityID id
        {
            get;
            set;
        }

        public Int64 id_id
        {
            get => (id == null) ? 0 : id.ID;
            set
            {
                EntityID current = id ?? new EntityID();
                id = new EntityID(value, current.ServerID, current.ServerGUID);
            }
        }

        public Int32 id_serverid
        {
            get => (id == null) ? 0 : id.ServerID;
            set
            {
                EntityID current = id ?? new EntityID();
                id = new EntityID(current.ID, value, current.ServerGUID);
            }
        }
        #endregion


        public EntityType Type { get { return EntityType.Project; } }

        public Int64? parent_project_id_id
        {
            // Reads null when there is no parent, whereas parent_project_id_serverid reads 0 in
            // the same case.
            get => (parent_project_id == null) ? new long?() : parent_project_id.ID;
            set
            {
                // A null write is ignored and leaves an existing parent_project_id in place, so
                // these setters can add or change a parent but never remove one.
                if (value == null)
                {
                    return;
                }

                EntityID current = parent_project_id ?? new EntityID();
                parent_project_id = new EntityID(value.Value, current.ServerID, current.ServerGUID);
            }
        }

        /// <summary> Split ID for database access </summary>
        public Int32? parent_project_id_serverid
        {
            get => (parent_project_id == null) ? 0 : parent_project_id.ServerID;
            set
            {
                if (value == null)
                {
                    return;
                }

                EntityID current = parent_project_id ?? new EntityID();
                parent_project_id = new EntityID(current.ID, value.Value, current.ServerGUID);
            }
        }

        [DataMember]
        [PropertyExpression("Name", false)]
        public string name
        {
            get;
            set;
        }

        [DataMember]
        [PropertyExpression("CreatedDate", false)]
        public System.DateTime create_date
        {
            get;
            set;
        }

        [DataMember]
        [PropertyExpression("CreatedBy", false, ReturnAs = typeof(ContactInfo))]        
        public EntityID creator_id
        {
            get;
            set;
        }

        [DataMember]
        public List<AttributeInfo> attributes
        {
            get;
            set;
        }

        [DataMember]
        [PropertyExpression("Description", false)]
        public string description
        {
            get;
            set;
        }

        [DataMember]
        public Contracts.Data.ProjectType type
        {
            get;
            set;
        }

        public override string ToString()
        {
            return name;
        }

        #region Change Control
        /// <summary>
        /// The result depends only on name, description, parent id and attributes; counters, flags
        /// and dates do not affect it.
        /// </summary>
        public string ToChangeTrackerString()
        {
            string ret_val = ChangeTrackerHelper.GetFieldsString(this.name, this.description, this.parent_project_id);
            ret_val += ChangeTrackerHelper.GetAttributesString(this.attributes);
            return ret_val;
        }
        #endregion

        /// <summary>
        /// Attributes and customisation info are copied deeply; id, parent id, creator id and
        /// rule_set stay shared. form_attachments is copied into a new list.
        /// </summary>
        public ProjectInfo Copy()
        {
            ProjectInfo ret_val = new ProjectInfo();

            ret_val.id = this.id;
            ret_val.parent_project_id = this.parent_project_id;
            ret_val.name = this.name;
            ret_val.create_date = this.create_date;
            ret_val.creator_id = this.creator_id;
            ret_val.creator_name = this.creator_name;
            ret_val.description = this.description;
            ret_val.num_children = this.num_children;
            ret_val.num_folders = this.num_folders;
            ret_val.num_td_projects = this.num_td_projects;
            ret_val.type = this.type;
            ret_val.inherit_permissions = this.inherit_permissions;
            ret_val.always_display_parent = this.always_display_parent;          
            ret_val.rule_set = this.rule_set;
            ret_val.inherits_file_naming_rules = this.inherits_file_naming_rules;
            ret_val.delete_locked = this.delete_locked;
            ret_val.cad_publish_output_path = this.cad_publish_output_path;
            // customisation_info gets its own Copy; a null value stays null.
            ret_val.customisation_info = this.customisation_info?.Copy();
            ret_val.inherits_triggers_from_parent = this.inherits_triggers_from_parent;
            // A new list holding the same FormDefinitionAttachment objects: adding or removing
            // items in the copy leaves the original list alone, but editing an item is seen by
            // both.
            ret_val.form_attachments = this.form_attachments == null ? null : new List<Contracts.Data.WebForms.FormDefinitionAttachment>(this.form_attachments);

            if (attributes != null)
            {
                List<AttributeInfo> attribute_info = new List<AttributeInfo>();
                foreach (AttributeInfo item in attributes)
                    attribute_info.Add(item.Copy());

                ret_val.attributes = attribute_info;
            }
            return ret_val;
        }

        /// <summary>
        /// ICloneable entry point; returns the same result as Copy, typed as object.
        /// </summary>
        public object Clone()
        {
            return Copy();
        }
    }

    /// <summary>
    /// Link from a file to a referenced file. version defaults to -1, and no constructor here sets
    /// ref_version, so it stays -1 until assigned.
    /// </summary>
    [DataContract]
    public class ReferenceInfo
    {
        [DataMember]
        public EntityID file_id;

        [DataMember]
        public DocumentType doc_type;

        [DataMember]
        public ReferenceMode ref_mode;

        [DataMember]
        public int version = -1;

        [DataMember]
        public int ref_version = -1;

        /// <summary>
        /// Leaves version at -1.
        /// </summary>
        public ReferenceInfo(EntityID id, DocumentType type, ReferenceMode mode) 
        {            
            this.file_id = id;
            this.doc_type = type;
            this.ref_mode = mode;
        }

        public ReferenceInfo(EntityID id, DocumentType type, ReferenceMode mode, int version)
        {
            this.file_id = id;
            this.doc_type = type;
            this.ref_mode = mode;
            this.version = version;
        }

        public ReferenceInfo()
        {
        }

        /// <summary>
        /// True only for CAD_2D and DWF; every other DocumentType returns false.
        /// </summary>
        public bool IsCadDrawingType()
        {
            return doc_type == DocumentType.CAD_2D || doc_type == DocumentType.DWF;
        }
    }

    [DataContract]
    public class ReferencingFileInfo
    {
        [DataMember]
        public EntityID file_id;

        [DataMember]
        public ReferenceMode ref_mode;

        public ReferencingFileInfo(EntityID file_id, ReferenceMode mode)
        {
            this.file_id = file_id;
            this.ref_mode = mode;           
        }

        public ReferencingFileInfo()
        {
        }
    }

    /// <summary>
    /// version is -1 unless the three-argument constructor sets it.
    /// </summary>
    [DataContract]
    public class ReferencedFolderInfo
    {
        [DataMember]
        public EntityID folder_id;

        [DataMember]
        public ReferenceMode ref_mode;

        [DataMember]
        public int version = -1;

        public ReferencedFolderInfo(EntityID id, ReferenceMode mode, int version)
        {
            this.folder_id = id;
            this.ref_mode = mode;
            this.version = version;
        }

        public ReferencedFolderInfo()
        {
        }
    }
    /// <summary>
    /// Pairs a file with its untracked references, each keyed by DocReference and mapped to its
    /// suggestions.
    /// </summary>
    [DataContract]
    public class FileWithMissingReferences
    {
        [DataMember]
        public FileInfo file;

        [DataMember]
        public Dictionary<DocReference, MissingReferenceSuggestions> untracked_references;
    }
}
