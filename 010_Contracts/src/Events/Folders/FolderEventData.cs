/*
 * Payload for creating or updating a folder, extending ProjectEventData. It bundles the name,
 * extensions and inheritance flags with paired change and delete collections for user, group, role
 * and read-only web user access, for file-change, file and folder attributes, and for naming rule
 * sets. It also embeds save data for workflow, CAD layout templates, download dependency rules and
 * data flows.
 */
using Contracts.Data;
using Contracts.Events.CADLayoutTemplates;
using Contracts.Events.DataFlows;
using Contracts.Events.Projects;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Contracts.Events.Folders
{
    [DataContract]
    public class FolderEventData : ProjectEventData
    {
        [DataMember] public string folder_name;

        [DataMember] public bool is_creating;

        [DataMember] public EntityID folder_id;

        [DataMember] public List<string> extensions;

        [DataMember] public bool inherit_permissions;

        [DataMember] public bool inherit_file_attributes;

        [DataMember] public bool inherit_file_naming_rules;

        [DataMember] public bool inherits_triggers_from_parent;

        [DataMember] public List<EntityPermission> changed_user_access;

        [DataMember] public List<EntityPermission> changed_group_access;

        [DataMember] public List<EntityID> file_change_attribs_to_delete;

        [DataMember] public List<AttributeInfo> file_change_attribs_to_set;

        [DataMember] public List<EntityID> file_attribs_to_delete;

        /// <summary>
        /// Keyed by AttributeInfo, so key matching depends on that type's equality; each attribute
        /// maps to a list of strings.
        /// </summary>
        [DataMember] public Dictionary<AttributeInfo, List<string>> file_attribs_to_set;

        [DataMember] public List<EntityID> folder_attribs_to_delete;

        [DataMember] public List<AttributeInfo> folder_attribs_to_set;

        [DataMember] public List<NamingRuleSet> modified_naming_sets;

        [DataMember] public Dictionary<EntityID, string> deleted_naming_sets;

        [DataMember] public bool is_managed;

        [DataMember] public List<EntityPermission> changed_role_access;

        /// <summary>
        /// The explicit null equals the field default, so this stays unset unless a caller assigns
        /// it.
        /// </summary>
        [DataMember] public EntityID create_from_other_folder_id = null;

        /// <summary>
        /// Deletions use HashSets, so repeated IDs collapse by EntityID equality, while additions
        /// and changes use lists.
        /// </summary>
        [DataMember] public HashSet<EntityID> deleted_group_access;

        [DataMember] public HashSet<EntityID> deleted_role_access;

        [DataMember] public HashSet<EntityID> deleted_user_access;

        [DataMember] public List<ReadOnlyWebUserAccessItem> read_only_web_users_to_add_or_update_access;

        [DataMember] public HashSet<EntityID> read_only_web_users_to_revoke_access;

        [DataMember] public WorkflowNonAttributeCaptureData workflow_capture_data;

        [DataMember] public CADLayoutTemplateSaveEventData cad_layout_template_data;

        [DataMember] public DownloadDependencyRuleSaveData download_dependency_rule_data;

        [DataMember] public DataFlowConfigurationSaveEventData data_flow_config_data;

        /// <summary>
        /// The field shares its name with its enum type, which C# allows; it is nullable, so
        /// absence stays distinct from every enum value.
        /// </summary>
        [DataMember] public FederatedModelStatus? FederatedModelStatus = null;
    }
}
