/*
 * Carries download dependency rules, their grouping into named rule sets, and the batched
 * add/modify/delete payloads used to save them. Both rules and sets record an owner type and owner
 * ID, and saves send changed objects in full but deletions as IDs only.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Contracts.Data {
	[DataContract]
	public class DownloadDependencyRuleSet {
		[DataMember] public EntityID Id;
		[DataMember] public string Name;
		/// <summary>
		/// A single string, not a list, for the extensions the set applies to.
		/// </summary>
		[DataMember] public string FileExtensions;
		[DataMember] public List<DownloadDependencyRule> Rules;
		[DataMember] public DownloadDependencyRuleOwnerType OwnerType;
		[DataMember] public EntityID OwnerID;
	}

	[DataContract]
	public class DownloadDependencyRule {
		[DataMember] public EntityID Id;
		[DataMember] public string Name;
		[DataMember] public DownloadDependencyRuleType Type;
		[DataMember] public EntityID SpecificFolderID;
		[DataMember] public EntityID SpecificFileID;
		[DataMember] public string FolderRelativePath;
		[DataMember] public DownloadDependencyRuleOwnerType OwnerType;
		[DataMember] public EntityID OwnerID;
	}

	[DataContract]
	public class DownloadDependencyRuleSaveData {
		/// <summary>
		/// Added and modified rules share one list; removals are sent separately by ID.
		/// </summary>
		[DataMember] public List<DownloadDependencyRule> add_or_modified_download_dependency_rules;
		[DataMember] public List<EntityID> deleted_download_dependency_rule_ids;
	}

	[DataContract]
	public class DownloadDependencyRuleSetSaveData {
		[DataMember] public List<DownloadDependencyRuleSet> add_or_modified_download_dependency_rule_sets;
		[DataMember] public List<EntityID> deleted_download_dependency_rule_set_ids;
	}

	[DataContract]
	public class DependencyInfo {
		/// <summary>
		/// Pairs folder descriptions with bare file IDs.
		/// </summary>
		[DataMember] public List<ProjectFolder> folder_info;
		[DataMember] public List<EntityID> file_ids;
	}
}
