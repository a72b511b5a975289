using System.Collections.Generic;
using Contracts.Data;

namespace Contracts.ServiceContracts
{
    public interface ITDProjectEntityService
    {
        /// <summary>
        /// retrieve_attributes adds attributes to the result, at the cost of extra lookups.
        /// </summary>
        TDProjectInfo GetTDProjectInfo(EntityID proj_id, bool retrieve_attributes);
        FileInfo GetTDProjectFileInfo(EntityID project_id, bool project_folder, string file_name, bool retrieve_attributes);

        /// <summary>
        /// Gets TDSharedElementInfo for the passed ID's
        /// </summary>
        /// <param name="share_ids">List of shared ID's to retrieve info for</param>
        /// <param name="use_basic_info">Indicates if only basic project or folder information is to be retrieved</param>
        /// <param name="user_id">Indicates the ID of the user requesting the shared elements</param>
        /// <param name="machine_id">Indicates the client machine id of the user requesting the shared elements</param>
        /// <returns>Collection of TDSharedElementInfo mapped to the ID's requested.</returns>
        Dictionary<EntityID, TDSharedElementInfo> GetSharingElementInfo(List<EntityID> share_ids, bool use_basic_info, EntityID user_id, string machine_id);
        /// <summary>
        /// Builds the project path from info that is already loaded, with no lookup by ID.
        /// </summary>
        string GetTDProjectPath(TDProjectInfo td_project_info);
        /// <summary>
        /// Project IDs and their folder IDs can be converted in both directions.
        /// </summary>
        EntityID GetTDProjectFolderID(EntityID project_id);
        EntityID GetTDProjectIDForFolder(EntityID folder_id);
    }
}
