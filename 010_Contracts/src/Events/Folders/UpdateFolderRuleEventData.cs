/*
 * Folder rule payload extending ProjectEventData. It repeats most members of FolderEventData,
 * including extensions, inheritance flags, access changes and attribute and naming-set changes. It
 * has no folder name, create flag, folder attributes or web-user access.
 */
using Contracts.Data;
using Contracts.Events.Projects;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Contracts.Events.Folders
{
    [DataContract]
    public class UpdateFolderRuleEventData : ProjectEventData
    {
        [DataMember] public EntityID folder_id;

        [DataMember] public List<string> extensions;

        [DataMember] public bool inherit_permissions;

        [DataMember] public bool inherit_file_attributes;

        [DataMember] public List<EntityPermission> changed_user_access;

        [DataMember] public List<EntityPermission> changed_group_access;

        [DataMember] public List<EntityID> file_change_attribs_to_delete;

        [DataMember] public List<AttributeInfo> file_change_attribs_to_set;

        [DataMember] public List<EntityID> file_attribs_to_delete;

        /// <summary>
        /// Keyed by AttributeInfo, so key matching relies on that type's equality.
        /// </summary>
        [DataMember] public Dictionary<AttributeInfo, List<string>> file_attribs_to_set;

        [DataMember] public List<NamingRuleSet> modified_naming_sets;

        [DataMember] public Dictionary<EntityID, string> deleted_naming_sets;

        [DataMember] public bool is_managed;

        [DataMember] public List<EntityPermission> changed_role_access;

        [DataMember] public EntityID create_from_other_folder_id = null;

        /// <summary>
        /// Removed access uses HashSets, so repeated IDs collapse by EntityID equality.
        /// </summary>
        [DataMember] public HashSet<EntityID> deleted_group_access;

        [DataMember] public HashSet<EntityID> deleted_role_access;

        [DataMember] public HashSet<EntityID> deleted_user_access;

        /// <summary>
        /// Raw bytes here, whereas FolderEventData carries workflow data as a
        /// WorkflowNonAttributeCaptureData object.
        /// </summary>
        [DataMember] public byte[] workflow_properties;

        [DataMember] public DownloadDependencyRuleSaveData download_dependency_rules;
    }
}
