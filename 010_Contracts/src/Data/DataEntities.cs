/*
 * Declares serializable data-contract classes for map layers, packaging options, import rename and
 * exclusion rules, reference graphs, report schedules, search profiles, file server queues and
 * statistics, email records, file placeholders and lock info. Several entity classes expose their
 * composite EntityID through flat id_id and id_serverid properties; each setter builds a new
 * EntityID that changes one part and keeps the others. ImportModifiers keeps a two-level
 * dictionary keyed first by entity type and then by id, filled on demand by its writers and read
 * with defaults by its readers. FileServerStatistic stores every value as a string tagged with a
 * type, and Add parses it back by that type to combine values. Most members carry DataMember, so
 * DataContract serializers include them, while unmarked members such as LocalId, internal_name and
 * persisted are left out.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection.Emit;
using System.Runtime.Serialization;
using System.Web;
using GemBox.Spreadsheet;
using Newtonsoft.Json;

namespace Contracts.Data
{
    [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = true)]
    [DataContract]
    public class MapLayer
    {
        /// <summary>
        /// The composite identifier; id_id and id_serverid below read and write its parts without
        /// exposing the EntityID object.
        /// </summary>
        [DataMember]
        public EntityID id { get; set; }
        /// <summary>
        /// Reads 0 when id is null. The setter replaces id with a new EntityID that takes the new
        /// ID and keeps the current ServerID and ServerGUID, using a default EntityID for those
        /// parts if id was null. For example, with id (5, 2, g), setting id_id to 9 gives (9, 2,
        /// g). The existing instance is not altered. There is no DataMember, so only id itself is
        /// serialized.
        /// </summary>
        public long id_id
        {
            get { return id == null ? 0 : id.ID; }
            set
            {
                var i = id ?? new EntityID();
                id = new EntityID(value, i.ServerID, i.ServerGUID);
            }
        }
        /// <summary>
        /// Mirrors id_id for the server part: with id (5, 2, g), setting id_serverid to 7 yields a
        /// new EntityID (5, 7, g). Reads 0 when id is null.
        /// </summary>
        public int id_serverid
        {
            get { return id == null ? 0 : id.ServerID; }
            set
            {
                var i = id ?? new EntityID();
                id = new EntityID(i.ID, value, i.ServerGUID);
            }
        }
        [DataMember] public MapLayerType Type { get; set; }
        [DataMember] public string Uri { get; set; }
        [DataMember] public string Name { get; set; }
        /// <summary>
        /// Obsolete with error set to true makes any code that reads or writes this property fail
        /// to compile. DataMember keeps the member in the data contract.
        /// </summary>
        [Obsolete("Not used. Username is now stored in Cred.db file.", error: true)]
        [DataMember] public string Username { get; set; }
        [Obsolete("Not used. Password is now stored in Cred.db file.", error: true)]
        [DataMember] public string Password { get; set; }
        [DataMember] public bool Active { get; set; }
        [DataMember] public bool ShouldUserPromptForUserAccount { get; set; }
        [DataMember] public string Layer { get; set; }
        [DataMember] public string Style { get; set; }
        [DataMember] public ServiceMode ServiceMode { get; set; }
        [DataMember] public EntityID project_id { get; set; }
        [DataMember] public EntityID created_by { get; set; }
        [DataMember] public int LayerOrder { get; set; }

        /// <summary>
        /// Has no DataMember, so it is not carried through DataContract serialization and stays at
        /// its default on a deserialized instance.
        /// </summary>
        public long LocalId { get; set; }
    }

    /// <summary>
    /// Bundles the three option sets. Each field is readonly and initialized here, so a constructed
    /// instance never has a null set. Callers can change the flags inside a set but cannot swap the
    /// set itself.
    /// </summary>
    [DataContract]
    public class PackageParameters
    {
        [DataMember]
        public readonly FolderParameters folder_parameters = new FolderParameters();
        [DataMember]
        public readonly ProjectParameters project_parameters = new ProjectParameters();
        [DataMember]
        public readonly TDProjectParameters td_project_parameters = new TDProjectParameters();
    }

    [DataContract]
    public class TDProjectParameters
    {

        /// <summary>
        /// Every flag starts true, so each item is packaged unless a caller turns it off.
        /// </summary>
        public TDProjectParameters()
        {
            package_permissions = true;
            package_notes = true;
            package_notifications = true;
            package_associations = true;

        }
        /// <summary>
        /// Category and DisplayName are System.ComponentModel metadata that property-editing
        /// components use to group and label the option. They do not affect serialization.
        /// </summary>
        [DataMember]
        [Category("oblazo Model Parameters")]
        [DisplayName("Package permissions")]
        public bool package_permissions { get; set; }

        [DataMember]
        [Category("oblazo Model Parameters")]
        [DisplayName("Package notes")]
        public bool package_notes { get; set; }

        [DataMember]
        [Category("oblazo Model Parameters")]
        [DisplayName("Package notifications")]
        public bool package_notifications { get; set; }
        [DataMember]
        [Category("oblazo Model Parameters")]
        [DisplayName("Package associations")]
        public bool package_associations { get; set; }
    }

    [DataContract]
    public class ProjectParameters
    {
        /// <summary>
        /// Sets all twelve flags to true, so a new instance packages every part of the job until a
        /// caller clears a flag.
        /// </summary>
        public ProjectParameters()
        {
            package_permissions = true;
            package_file_change_attributes = true;
            package_file_attributes = true;

            package_forums = true;
            package_issues = true;
            package_naming_rules = true;
            package_tasks = true;
            package_team = true;
            package_notes = true;
            package_notifications = true;
            package_associations = true;
            package_forms = true;
        }

        [DataMember]
        [Category("Job Parameters")]
        [DisplayName("Package permissions")]
        public bool package_permissions { get; set; }
        [DataMember]
        [Category("Job Parameters")]
        [DisplayName("Package file change attribute settings")]
        public bool package_file_change_attributes { get; set; }
        [DataMember]
        [Category("Job Parameters")]
        [DisplayName("Package file attribute settings")]
        public bool package_file_attributes { get; set; }
        [DataMember]
        [Category("Job Parameters")]
        [DisplayName("Package forums")]
        public bool package_forums { get; set; }
        [DataMember]
        [Category("Job Parameters")]
        [DisplayName("Package file naming settings")]
        public bool package_naming_rules { get; set; }
        [DataMember]
        [Category("Job Parameters")]
        [DisplayName("Package notification settings")]
        public bool package_notifications { get; set; }
        [DataMember]
        [Category("Job Parameters")]
        [DisplayName("Package tasks")]
        public bool package_tasks { get; set; }
        [DataMember]
        [Category("Job Parameters")]
        [DisplayName("Package notes")]
        public bool package_notes { get; set; }
        [DataMember]
        [Category("Job Parameters")]
        [DisplayName("Package issues")]
        public bool package_issues { get; set; }
        [DataMember]
        [Category("Job Parameters")]
        [DisplayName("Package team")]
        public bool package_team { get; set; }
        [DataMember]
        [Category("Job Parameters")]
        [DisplayName("Package job associations")]
        public bool package_associations { get; set; }
        [DataMember]
        [Category("Job Parameters")]
        [DisplayName("Package Forms")]
        public bool package_forms { get; set; }
    }

    [DataContract]
    public class FolderParameters
    {
        /// <summary>
        /// Sets nine of the ten flags to true. package_latest_file_version_only is not set here, so
        /// it starts false.
        /// </summary>
        public FolderParameters()
        {
            package_permissions = true;
            package_file_change_attributes = true;
            package_file_attributes = true;
            package_files = true;
            package_folder_layout = true;
            package_naming_rules = true;
            package_notes = true;
            package_notifications = true;
            package_associations = true;
        }

        [DataMember]
        [Category("Folder Parameters")]
        [DisplayName("Package permissions")]
        public bool package_permissions { get; set; }
        [DataMember]
        [Category("Folder Parameters")]
        [DisplayName("Package file change settings")]
        public bool package_file_change_attributes { get; set; }
        [DataMember]
        [Category("Folder Parameters")]
        [DisplayName("Package file settings")]
        public bool package_file_attributes { get; set; }
        [DataMember]
        [Category("Folder Parameters")]
        [DisplayName("Package file naming settings")]
        public bool package_naming_rules { get; set; }
        [DataMember]
        [Category("Folder Parameters")]
        [DisplayName("Package notification settings")]
        public bool package_notifications { get; set; }
        [DataMember]
        [Category("Folder Parameters")]
        [DisplayName("Package notes")]
        public bool package_notes { get; set; }
        [DataMember]
        [Category("Folder Parameters")]
        [DisplayName("Package folder layout")]
        public bool package_folder_layout { get; set; }
        [DataMember]
        [Category("Folder Parameters")]
        [DisplayName("Package all files")]
        public bool package_files { get; set; }
        [DataMember]
        [Category("Folder Parameters")]
        [DisplayName("Package folder associations")]
        public bool package_associations { get; set; }
        /// <summary>
        /// Starts false because the constructor leaves it unset, unlike the other flags in this
        /// class.
        /// </summary>
        [DataMember]
        [Category("Folder Parameters")]
        [DisplayName("Package last file version only")]
        public bool package_latest_file_version_only { get; set; }
    }

    /// <summary>
    /// A tree node for a preview. sub_items is initialized empty, so a leaf has an empty list
    /// rather than null.
    /// </summary>
    [System.Reflection.Obfuscation(Exclude = true)]
    [DataContract]
    public class PreviewItem
    {
        [DataMember] public EntityID id;
        [DataMember] public string name;
        [DataMember] public EntityType type;
        [DataMember] public List<PreviewItem> sub_items = new List<PreviewItem>();
    }

    /// <summary>
    /// Per-entity import setting. A new instance has exclude false and new_name null, meaning the
    /// entity is neither excluded nor renamed.
    /// </summary>
    [DataContract]
    public class ImportModifier
    {
        [DataMember] public bool exclude;
        [DataMember] public string new_name;
    }

    /// <summary>
    /// Holds modifiers grouped by entity type, then by entity id. Writers create missing buckets
    /// and entries on demand. Readers return false or null for anything absent instead of throwing
    /// on a missing key.
    /// </summary>
    public class ImportModifiers
    {
        /// <summary>
        /// Outer key is the entity type and inner key is the entity id. Inner lookups rely on
        /// EntityID equality.
        /// </summary>
        [DataMember] public Dictionary<EntityType, Dictionary<EntityID, ImportModifier>> modifiers = new Dictionary<EntityType, Dictionary<EntityID, ImportModifier>>();

        public void AddExclusion(EntityType type, EntityID id)
        {
            // The type bucket is created before the null id check, so AddExclusion(type, null)
            // still registers the type. After that call HasType returns true even though the
            // bucket has no ids.
            if (!modifiers.ContainsKey(type))
                modifiers[type] = new Dictionary<EntityID, ImportModifier>();
            if (id == null) return;
            // An existing entry is reused, so a name already set through SetName survives the
            // exclusion.
            if (!modifiers[type].ContainsKey(id))
                modifiers[type][id] = new ImportModifier();
            modifiers[type][id].exclude = true;
        }

        /// <summary>
        /// Only clears the flag. The entry, any new_name and the type bucket all remain, so HasType
        /// stays true afterwards. A null id or unknown type or id is ignored.
        /// </summary>
        public void RemoveExclusion(EntityType type, EntityID id)
        {
            if (id == null) return;
            if (!modifiers.ContainsKey(type))
                return;
            if (!modifiers[type].ContainsKey(id))
                return;
            modifiers[type][id].exclude = false;
        }

        /// <summary>
        /// Creates the bucket and entry if needed and overwrites any earlier name, leaving the
        /// exclude flag as it was. There is no null check on id, so a null id reaches the
        /// dictionary key lookup, which throws ArgumentNullException.
        /// </summary>
        public void SetName(EntityType type, EntityID id, string name)
        {
            if (!modifiers.ContainsKey(type))
                modifiers[type] = new Dictionary<EntityID, ImportModifier>();
            if (!modifiers[type].ContainsKey(id))
                modifiers[type][id] = new ImportModifier();
            modifiers[type][id].new_name = name;
        }

        /// <summary>
        /// True once any AddExclusion or SetName call has created the bucket, even if it holds no
        /// ids or all exclusions were later removed.
        /// </summary>
        public bool HasType(EntityType type)
        {
            return modifiers.ContainsKey(type);
        }

        /// <summary>
        /// Returns false for a null id, an unknown type or an id with no entry, so only an explicit
        /// AddExclusion makes it true.
        /// </summary>
        public bool IsExcluded(EntityType type, EntityID id)
        {
            if (id == null) return false;
            if (!modifiers.ContainsKey(type))
                return false;
            if (!modifiers[type].ContainsKey(id))
                return false;
            return modifiers[type][id].exclude;
        }

        /// <summary>
        /// Returns null when the type or id has no entry, and also when the entry exists only
        /// because of an exclusion. Like SetName, it has no null check, so a null id throws at the
        /// dictionary lookup.
        /// </summary>
        public string GetItemName(EntityType type, EntityID id)
        {
            if (!modifiers.ContainsKey(type))
                return null;
            if (!modifiers[type].ContainsKey(id))
                return null;
            return modifiers[type][id].new_name;
        }
    }

    /// <summary>
    /// File nodes in items and folder nodes in folder_items are keyed by entity id. links holds the
    /// edges, each from id to references_id with a mode.
    /// </summary>
    [DataContract]
    public class ReferenceGraph
    {
        [DataMember]
        public Dictionary<EntityID, FileInfo> items = new Dictionary<EntityID, FileInfo>();
        [DataMember]
        public Dictionary<EntityID, ProjectFolder> folder_items = new Dictionary<EntityID, ProjectFolder>();
        [DataMember]
        public List<ReferenceLink> links = new List<ReferenceLink>();
    }

    [DataContract]
    public class ReferenceLink
    {
        [DataMember] public EntityID id;
        [DataMember] public EntityID references_id;
        [DataMember] public ReferenceMode ref_mode;

        /// <summary>
        /// Stores one edge: the entity id refers to references_id in the given mode.
        /// </summary>
        public ReferenceLink(EntityID id, EntityID references_id, ReferenceMode ref_mode)
        {
            this.id = id;
            this.references_id = references_id;
            this.ref_mode = ref_mode;
        }

        /// <summary>
        /// Leaves both ids null and ref_mode at its default value.
        /// </summary>
        public ReferenceLink()
        {
        }
    }

    /// <summary>
    /// end_date_time, last_execution_date_time and entity_type may be null. In contrast,
    /// start_date_time and next_execution_date_time always hold a value.
    /// </summary>
    [DataContract]
    public class ReportSchedule
    {
        [DataMember]
        public ReportDeliveryMode delivery_mode;
        [DataMember]
        public ReportScheduleDeliveryData email_recipient_data;
        [DataMember]
        public DateTime? end_date_time;
        [DataMember]
        public EntityType? entity_type;
        [DataMember]
        public ReportScheduleFrequency frequency;
        [DataMember]
        public EntityID id;
        [DataMember]
        public bool is_active;
        [DataMember]
        public DateTime? last_execution_date_time;
        [DataMember]
        public string name;
        [DataMember]
        public string network_path;
        [DataMember]
        public DateTime next_execution_date_time;
        [DataMember]
        public string output_extension;
        [DataMember]
        public EntityID owner_id;
        [DataMember]
        public ReportScheduleReportData report_data;
        [DataMember]
        public Guid report_guid;
        [DataMember]
        public DateTime start_date_time;
        [DataMember]
        public EntityID synergy_path_folder_id;
        [DataMember]
        public EntityID user_id;
    }

    /// <summary>
    /// Changes to recipients are kept as paired add and delete sets per kind. A HashSet keeps each
    /// id at most once per set. None of the sets is initialized, so unset ones are null.
    /// </summary>
    [DataContract]
    public class ReportScheduleDeliveryData
    {
        [DataMember]
        public HashSet<EntityID> groups_to_be_added;
        [DataMember]
        public HashSet<EntityID> groups_to_be_deleted;
        [DataMember]
        public HashSet<EntityID> contacts_to_be_added;
        [DataMember]
        public HashSet<EntityID> contacts_to_be_deleted;
        [DataMember]
        public HashSet<EntityID> roles_to_be_added;
        [DataMember]
        public HashSet<EntityID> roles_to_be_deleted;
    }

    /// <summary>
    /// report_input lists the script inputs. entity_id_input_type together with entity_id_input
    /// describes how the entity selection is supplied.
    /// </summary>
    [DataContract]
    public class ReportScheduleReportData
    {
        [DataMember]
        public List<ScriptInput> report_input;
        [DataMember]
        public EntityIDInputType entity_id_input_type;
        [DataMember]
        public EntitySelectionInput entity_id_input;
    }

    /// <summary>
    /// ToString returns Name, so anything that formats a profile as text shows its name, or null
    /// when Name is unset.
    /// </summary>
    [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = true)]
    [DataContract]
    public class SearchProfile
    {
        [DataMember] public long Id { get; set; }
        [DataMember] public string Name { get; set; }
        [DataMember] public List<FolderColumn> Columns { get; set; }
        [DataMember] public List<SearchProfileCondition> Conditions { get; set; }

        public override string ToString()
        {
            return Name;
        }
    }

    /// <summary>
    /// One condition of a search profile, pairing a file extension with a percentage and the
    /// operator used to compare against it.
    /// </summary>
    [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = true)]
    [DataContract]
    public class SearchProfileCondition
    {
        [DataMember] public long Id { get; set; }
        [DataMember] public string FileExtension { get; set; }
        [DataMember] public int Percentage { get; set; }
        [DataMember] public RelationalOperatorType RelationalOperator { get; set; }
    }

    /// <summary>
    /// A named queue. items is not initialized, so it is null until assigned.
    /// </summary>
    [DataContract]
    public class FileServerQueue
    {
        [DataMember]
        public string name;
        [DataMember]
        public List<FileServerQueueItem> items;
    }

    /// <summary>
    /// Progress counters for one queued owner: active_files, completed_files and total_files,
    /// together with queue and update times and a running flag.
    /// </summary>
    [DataContract]
    public class FileServerQueueItem
    {
        [DataMember]
        public EntityID owner_id;
        [DataMember]
        public string owner_info;
        [DataMember]
        public DateTime queue_time;
        [DataMember]
        public DateTime last_updated_time;
        [DataMember]
        public int active_files;
        [DataMember]
        public int completed_files;
        [DataMember]
        public int total_files;
        [DataMember]
        public bool running;
    }


    /// <summary>
    /// Child folders, child projects and data sets of one folder. None of the lists is initialized
    /// here.
    /// </summary>
    [DataContract]
    public class FolderItems
    {
        [DataMember]
        public List<ProjectFolder> sub_folders;
        [DataMember]
        public List<TDProjectInfo> sub_td_projects;
        [DataMember]
        public List<DataSet> data_sets;

        /// <summary>
        /// Sorts the two child lists in place through Sorters. data_sets keeps the order it arrived
        /// in.
        /// </summary>
        public void Sort()
        {
            Sorters.Sort(sub_folders);
            Sorters.Sort(sub_td_projects);
        }
    }


    /// <summary>
    /// The constructor gives attached_to_entity_id a default EntityID, so it is non-null before a
    /// caller sets it. id itself starts null, so id_id reads 0.
    /// </summary>
    [DataContract]
    public class Counter : BaseEFEntity, IImportTarget
    {
        public Counter()
        {
            attached_to_entity_id = new EntityID();
        }

        [DataMember]
        public EntityID id { get; set; }
        /// <summary>
        /// Same rebuild pattern as MapLayer.id_id: a new EntityID with the new ID and the old
        /// server parts.
        /// </summary>
        public long id_id
        {
            get { return id == null ? 0 : id.ID; }
            set
            {
                var i = id ?? new EntityID();
                id = new EntityID(value, i.ServerID, i.ServerGUID);
            }
        }
        /// <summary>
        /// Same rebuild pattern as MapLayer.id_serverid.
        /// </summary>
        public int id_serverid
        {
            get { return id == null ? 0 : id.ServerID; }
            set
            {
                var i = id ?? new EntityID();
                id = new EntityID(i.ID, value, i.ServerGUID);
            }
        }
        [DataMember] public string counter_name { get; set; }
        [DataMember] public int value { get; set; }
        [DataMember] public EntityID attached_to_entity_id { get; set; }
        [DataMember] public EntityType attached_to_entity_type { get; set; }
    }

    /// <summary>
    /// ToString returns description, so a rule formats as its description text.
    /// </summary>
    [DataContract]
    public class EmailExceptionRule : BaseEFEntity, IImportTarget
    {
        [DataMember] public EntityID id { get; set; }
        /// <summary>
        /// Same rebuild pattern as MapLayer.id_id.
        /// </summary>
        public long id_id
        {
            get { return id == null ? 0 : id.ID; }
            set
            {
                var i = id ?? new EntityID();
                id = new EntityID(value, i.ServerID, i.ServerGUID);
            }
        }
        /// <summary>
        /// Same rebuild pattern as MapLayer.id_serverid.
        /// </summary>
        public int id_serverid
        {
            get { return id == null ? 0 : id.ServerID; }
            set
            {
                var i = id ?? new EntityID();
                id = new EntityID(i.ID, value, i.ServerGUID);
            }
        }
        [DataMember] public string description { get; set; }
        [DataMember] public string value { get; set; }
        [DataMember] public bool active { get; set; }

        public override string ToString()
        {
            return description;
        }

        /// <summary>
        /// The argument order differs from the field order: the first argument is the value and the
        /// second is the description. For example, new EmailExceptionRule("x", "Rule", true) gives
        /// value "x" and description "Rule". id is left null.
        /// </summary>
        public EmailExceptionRule(string val, string desc_name, bool active)
        {
            this.description = desc_name;
            this.value = val;
            this.active = active;
        }

        /// <summary>
        /// Leaves every member at its default, so id is null and id_id reads 0 until assigned.
        /// </summary>
        public EmailExceptionRule()
        {
        }

    }

    /// <summary>
    /// Ties a numeric message_id to a file. file_id is pre-set to a default EntityID so it is never
    /// null on a new instance.
    /// </summary>
    [DataContract]
    public class EmailMessageID : BaseEFEntity, IImportTarget
    {
        public EmailMessageID()
        {
            file_id = new EntityID();
        }

        [DataMember]
        public EntityID id { get; set; }

        /// <summary>
        /// Same rebuild pattern as MapLayer.id_id.
        /// </summary>
        public long id_id
        {
            get { return id == null ? 0 : id.ID; }
            set
            {
                var i = id ?? new EntityID();
                id = new EntityID(value, i.ServerID, i.ServerGUID);
            }
        }

        /// <summary>
        /// Same rebuild pattern as MapLayer.id_serverid.
        /// </summary>
        public int id_serverid
        {
            get { return id == null ? 0 : id.ServerID; }
            set
            {
                var i = id ?? new EntityID();
                id = new EntityID(i.ID, value, i.ServerGUID);
            }
        }

        [DataMember]
        public long message_id { get; set; }
        [DataMember]
        public EntityID file_id { get; set; }
    }

    /// <summary>
    /// Records that the message with message_id references the one with references_message_id. The
    /// constructor sets nothing, so id starts null.
    /// </summary>
    [DataContract]
    public class EmailMessageIDReference : BaseEFEntity, IImportTarget
    {
        public EmailMessageIDReference()
        {

        }

        [DataMember]
        public EntityID id { get; set; }

        /// <summary>
        /// Same rebuild pattern as MapLayer.id_id.
        /// </summary>
        public long id_id
        {
            get { return id == null ? 0 : id.ID; }
            set
            {
                var i = id ?? new EntityID();
                id = new EntityID(value, i.ServerID, i.ServerGUID);
            }
        }

        /// <summary>
        /// Same rebuild pattern as MapLayer.id_serverid.
        /// </summary>
        public int id_serverid
        {
            get { return id == null ? 0 : id.ServerID; }
            set
            {
                var i = id ?? new EntityID();
                id = new EntityID(i.ID, value, i.ServerGUID);
            }
        }
        [DataMember]
        public long message_id { get; set; }
        [DataMember]
        public long references_message_id { get; set; }
    }

    /// <summary>
    /// attrib_stamp_ids is initialized empty so it is non-null on a constructed instance. The other
    /// settings start null, false or at their default.
    /// </summary>
    [DataContract]
    [System.Reflection.Obfuscation(Exclude = true)]
    public class EmailSettings
    {
        [DataMember]
        public string default_email_folder_name;
        [DataMember]
        public string default_outlook_columns;
        [DataMember]
        public bool use_subject_as_filename;
        [DataMember]
        public string submission_mode;
        [DataMember]
        public EmailStampSourceType source_type;
        [DataMember]
        public string email_stamp_attrib_display;
        [DataMember]
        public string email_stamp_attrib_string;
        [DataMember]
        public List<EntityID> attrib_stamp_ids = new List<EntityID>();
    }


    /// <summary>
    /// Has no DataContract attributes. The constructor only ensures entity_id is non-null.
    /// </summary>
    public class EntitySearchResult
    {
        public EntitySearchResult()
        {
            entity_id = new EntityID();
        }

        public int id { get; set; }
        public Guid context { get; set; }
        public EntityID entity_id { get; set; }
        public float rank { get; set; }
        public DateTime timestamp { get; set; }
    }


    /// <summary>
    /// Pairs an attribute with a value and an optional property suffix. property defaults to an
    /// empty string rather than null.
    /// </summary>
    [DataContract]
    public class FilePlaceHolder
    {

        [DataMember] public AttributeInfo attribute;
        [DataMember] public string value;
        [DataMember] public string property = "";
        /// <summary>
        /// Builds attribute.name and appends "." plus property when property is not blank. For
        /// example, name "Title" with property "Length" gives "Title.Length". A null attribute
        /// throws NullReferenceException. Because the class carries DataContract, Json.NET
        /// serializes only opted-in members, and JsonProperty adds this computed name to them.
        /// </summary>
        [JsonProperty]
        public string Name
        {
            get
            {
                string s = attribute.name;
                if (!string.IsNullOrWhiteSpace(property))
                    s += "." + property;
                return s;
            }
        }

        /// <summary>
        /// Adds the suffix only when display_name itself is non-blank, so a blank or null display
        /// name is returned unchanged rather than becoming ".Length". Without JsonProperty or
        /// DataMember, Json.NET does not write this property for this class.
        /// </summary>
        public string DisplayName
        {
            get
            {
                string s = attribute.display_name;
                if (!string.IsNullOrWhiteSpace(s) && !string.IsNullOrWhiteSpace(property))
                    s += "." + property;
                return s;
            }
        }

        /// <summary>
        /// Name, a space and value. For example, "Title.Length 12".
        /// </summary>
        public override string ToString()
        {
            return Name + " " + value;
        }

        /// <summary>
        /// Equality compares ToString text. Two placeholders are equal when name, property and
        /// value produce the same string, whatever the other attribute fields hold.
        /// </summary>
        public override bool Equals(object obj)
        {
            FilePlaceHolder fph = obj as FilePlaceHolder;
            return fph != null && this.ToString() == fph.ToString();
        }

        /// <summary>
        /// Uses the length of the ToString text. Equal placeholders have equal text and therefore
        /// equal hashes, and placeholders whose text has the same length share a hash code.
        /// </summary>
        public override int GetHashCode()
        {
            return this.ToString().Length;
        }

    }

    /// <summary>
    /// Statistics split into general, session and persistent groups. None of the lists is
    /// initialized.
    /// </summary>
    [DataContract]
    public class FileServerStatistics
    {
        [DataMember]
        public List<FileServerStatistic> general_stats;
        [DataMember]
        public List<FileServerStatistic> session_stats;
        [DataMember]
        public List<FileServerStatistic> persistent_stats;
    }

    /// <summary>
    /// The value lives only in string_value, and type tells how to parse it. internal_name and
    /// persisted lack DataMember, so they return at their defaults after DataContract
    /// deserialization.
    /// </summary>
    [DataContract]
    public class FileServerStatistic
    {
        [DataMember]
        public string name;
        [DataMember]
        public string category;
        [DataMember]
        public string string_value;
        [DataMember]
        public FileServerStatisticType type;
        public string internal_name;
        public bool persisted;

        public FileServerStatistic() { }

        /// <summary>
        /// The type comes from the caller and is not derived from val. val.ToString() throws
        /// NullReferenceException for a null val.
        /// </summary>
        public FileServerStatistic(string name, string internal_name, string category, object val, FileServerStatisticType type, bool persisted)
        {
            this.name = name;
            this.category = category;
            string_value = val.ToString();
            this.type = type;
            this.internal_name = internal_name;
            this.persisted = persisted;
        }
        
        /// <summary>
        /// Stores the duration as its tick count. For example, 1.5 seconds becomes "15000000",
        /// since one tick is 100 nanoseconds.
        /// </summary>
        public static FileServerStatistic Create(string name, string internal_name, string category, TimeSpan value, bool persisted)
        {
            return new FileServerStatistic()
            {
                name = name,
                internal_name = internal_name,
                category = category,
                string_value = value.Ticks.ToString(),
                type = FileServerStatisticType.TimeSpan,
                persisted = persisted
            };
        }
        
        public static FileServerStatistic Create(string name, string internal_name, string category, long value, bool persisted)
        {
            return new FileServerStatistic()
            {
                name = name,
                internal_name = internal_name,
                category = category,
                string_value = value.ToString(),
                type = FileServerStatisticType.Long,
                persisted = persisted
            };
        }
        
        /// <summary>
        /// double.ToString formats with the current culture, which is the same culture that
        /// double.Parse in Add uses.
        /// </summary>
        public static FileServerStatistic Create(string name, string internal_name, string category, double value, bool persisted)
        {
            return new FileServerStatistic()
            {
                name = name,
                internal_name = internal_name,
                category = category,
                string_value = value.ToString(),
                type = FileServerStatisticType.Double,
                persisted = persisted
            };
        }
        
        /// <summary>
        /// ToBinary packs the ticks and Kind into one long, which DateTime.FromBinary can turn back
        /// into the same DateTime.
        /// </summary>
        public static FileServerStatistic Create(string name, string internal_name, string category, DateTime value, bool persisted)
        {
            return new FileServerStatistic()
            {
                name = name,
                internal_name = internal_name,
                category = category,
                string_value = value.ToBinary().ToString(),
                type = FileServerStatisticType.DateTime,
                persisted = persisted
            };
        }

        /// <summary>
        /// Combines an incoming string with the stored one according to type. Long and Bytes values
        /// are summed as longs: "100" plus "25" gives "125". Double and TimeSpan values are summed
        /// as doubles, so tick strings "15000000" plus "5000000" give "20000000". DateTime and Age
        /// values are replaced by the new string. Any other type throws
        /// ArgumentOutOfRangeException, and text that does not parse throws FormatException.
        /// </summary>
        public void Add(string to_add)
        {
            switch (type)
            {
                case FileServerStatisticType.Long:
                case FileServerStatisticType.Bytes:
                    string_value = (long.Parse(string_value) + long.Parse(to_add)).ToString();
                    break;
                case FileServerStatisticType.Double:
                    string_value = (double.Parse(string_value) + double.Parse(to_add)).ToString();
                    break;
                case FileServerStatisticType.TimeSpan:
                    string_value = (double.Parse(string_value) + double.Parse(to_add)).ToString();
                    break;
                case FileServerStatisticType.DateTime:
                    string_value = to_add;
                    break;
                case FileServerStatisticType.Age:
                    string_value = to_add;
                    break;
                default: throw new ArgumentOutOfRangeException();
            }

        }

    }

    /// <summary>
    /// Describes what a lock is held for, plus a name used for display.
    /// </summary>
    [DataContract]
    public class LockInfo : ICloneable
    {
        [DataMember]
        public EntityID locked_for_id;
        [DataMember]
        public EntityType locked_for_type;
        [DataMember]
        public string cosmetic_lock_name;

        /// <summary>
        /// Copies the three fields into a new LockInfo. locked_for_id is a reference, so the clone
        /// and the original share the same EntityID object.
        /// </summary>
        public object Clone()
        {
            return new LockInfo()
            {
                locked_for_id = locked_for_id,
                locked_for_type = locked_for_type,
                cosmetic_lock_name = cosmetic_lock_name
            };
        }
    }
}
