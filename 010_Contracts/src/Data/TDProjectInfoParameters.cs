using System.Reflection;

namespace Contracts.Data {
	/// <summary>
	/// Provides the values for TDProjectInfo
	/// </summary>
	[Obfuscation(Exclude = true, ApplyToMembers = true)]
	public class TDProjectInfoParameters {
		/// <summary>
		/// The TDProjectID
		/// </summary>
		public EntityID td_proj_id;
		/// <summary>
		/// Name of the project
		/// </summary>
		public string project_name;
		/// <summary>
		/// The TDProjectType of the project
		/// </summary>
		public TDProjectType proj_type;
		/// <summary>
		/// The project in which the TDProjectInfo is to be created. Highly recommended
		/// </summary>
		public EntityID project_id;
		/// <summary>
		/// The main map file to which this TDProject is to link
		/// </summary>
		public EntityID map_file;
		/// <summary>
		/// The TDProjectMapFileMode which indicates how the main map file has been chosen
		/// </summary>
		public TDProjectMapFileMode map_file_mode;
		/// <summary>
		/// The customisation mode of the TDProject - allow only MicroStation (default), only workspace customisations or MicroStation and workspace customisations
		/// </summary>
		public TDCustomisationMode customisation_mode;
		/// <summary>
		/// Indicates if the project details shared previously should be used when disconnected from CloudManage instance
		/// </summary>
		public bool use_old_shares_when_disconnected;
		/// <summary>
		/// Default commit message used when a new project is created; no XML comment describes it.
		/// </summary>
		public string commit_message_for_new_projects = "Project created";
		/// <summary>
		/// The folder in which the TDProjectInfo is to be created. The project_id is not required. Highly recommended
		/// </summary>
		public EntityID folder_id;
		/// <summary>
		/// The TDProjectVersion of the TDProject
		/// </summary>
		public TDProjectVersion version;
	}
}
