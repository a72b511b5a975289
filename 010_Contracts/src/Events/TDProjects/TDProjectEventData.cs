/*
 * Describes a change to a project of this kind. It carries the parent project and folder, its own
 * ID, name, type and version, and access changes split into changed and deleted sets for users,
 * groups and roles. It also carries attributes to set or delete, upload data, two separate sharing
 * payloads, map-file settings and customisation options. A second constructor fills the identity
 * fields from a TDProjectInfo.
 */
using System.Runtime.Serialization;
using System.Collections.Generic;
using Contracts.Data;
using Contracts.Events.Files;

namespace Contracts.Events.TDProjects
{
	[DataContract]
	public class TDProjectEventData : EventData
	{
		[DataMember]
		public EntityID project_id;

		[DataMember]
		public EntityID folder_id;

		[DataMember]
		public EntityID td_project_id;

		[DataMember]
		public string project_name = "";

		/// <summary>
		/// Defaults to NetworkRedirect, but the TDProjectInfo constructor sets CheckInCheckOut
		/// instead.
		/// </summary>
		[DataMember]
		public TDProjectType proj_type = TDProjectType.NetworkRedirect;

		[DataMember]
		public List<EntityPermission> changed_user_access;

		[DataMember]
		public HashSet<EntityID> deleted_user_access;

		[DataMember]
		public List<EntityPermission> changed_group_access;

		[DataMember]
		public HashSet<EntityID> deleted_group_access;

		[DataMember]
		public List<EntityPermission> changed_role_access;

		[DataMember]
		public HashSet<EntityID> deleted_role_access;

		[DataMember]
		public List<AttributeInfo> attribs;

		[DataMember]
		public List<EntityID> attribs_to_del;

		[DataMember]
		public List<ChangeData> upload_data;

		[DataMember]
		public SetSharedElementsEventData model_sharing_data;

		[DataMember]
		public SetSharedElementsEventData tin_sharing_data;

		[DataMember]
		public EntityID map_file;

		[DataMember]
		public TDProjectMapFileMode map_file_mode;

		[DataMember]
		public WorkflowNonAttributeCaptureData workflow_capture_data;

		[DataMember]
		public bool inherit_file_attribs;

		[DataMember]
		public TDCustomisationMode customisation_mode;

		[DataMember]
		public DownloadDependencyRuleSaveData download_dependency_rule_data;

		[DataMember]
		public bool use_old_shares_when_disconnected;

		/// <summary>
		/// Has no DataMember attribute, so contract serialization leaves it out.
		/// </summary>
		public string custom_commit_message_for_new_projects;

		[DataMember]
		public TDProjectVersion project_version = TDProjectVersion.Undefined;

		public TDProjectEventData()
		{
		}

		/// <summary>
		/// Maps the info's parent IDs to project_id and folder_id, and its own id to td_project_id.
		/// The attribs member shares the info's list rather than copying it.
		/// </summary>
		public TDProjectEventData(TDProjectInfo project)
		{
			project_id = project.parent_project_id;
			folder_id = project.parent_folder_id;
			td_project_id = project.id;
			project_name = project.name;
			attribs = project.attributes;
			inherit_file_attribs = project.inherits_file_attributes;
			customisation_mode = project.customisation_mode;
			project_version = (TDProjectVersion)project.project_version;
			proj_type = TDProjectType.CheckInCheckOut;
		}
	}
}
