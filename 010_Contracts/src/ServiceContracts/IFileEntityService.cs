/*
 * Contract for file records. It streams content asynchronously into a FileStream the caller
 * supplies and gathers info by ID and version. It also covers names, modified times, checkouts,
 * links, previews, paged change lists and user access.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Contracts.Data;

namespace Contracts.ServiceContracts
{
    public interface IFileEntityService
    {
        /// <summary>
        /// The caller owns and passes in the FileStream; the returned Task represents the work, and
        /// the token is handed to it.
        /// </summary>
        Task GetFileStreamAsync(EntityID file_change_id, CancellationToken cancellation_token, System.IO.FileStream stream);
        /// <summary>
        /// The input maps each file ID to a version, so one call can ask about many files, each at
        /// a version.
        /// </summary>
        IEnumerable<FileInfo> GatherFileInfo(Dictionary<EntityID, int> file_ids_and_versions);

        /// <summary>
        /// Gets basic info for all files referred to in the provided collection of file Ids
        /// </summary>
        /// <param name="file_ids">Collection of file Ids</param>
        /// <param name="include_linked_files">If a referred file has linked files, include those too</param>
        List<BasicFileInfo> GetBasicFileInfoList(HashSet<EntityID> file_ids, bool include_linked_files);

        /// <summary>
        /// The result is keyed by file ID, and the HashSet input cannot hold duplicate IDs.
        /// </summary>
        Dictionary<EntityID,System.DateTime> GetFilesModifiedTime(HashSet<EntityID> file_ids);

        string GenerateFileName(string template, Dictionary<string, object> variables, string original_file_name);

        CheckOutInfo CheckoutFile(EntityID file_id, EntityID user_id, string client_machine_id);

        List<AttributeInfo> GetAttachedFileAttributes(string file_name, EntityID project_id, EntityID folder_id);

        /// <summary>
        /// Takes a page number and page size and returns a list, while record_total comes back
        /// through an out parameter.
        /// </summary>
        IList<ChangedFileInfo> GetChangedFiles(EntityID user_id, GetChangedFilesRequest changed_files_request, int page_number, int page_size,
            out int record_total);

        string GetSynergyLink(EntityID file_id);

        string GetWebLink(EntityID file_id, EntityID folder_id);

        /// <summary>
        /// Returns a bool and sets preview_type through an out parameter; add_extension defaults to
        /// false.
        /// </summary>
        bool GenerateFilePreview(string input_file, string ext, string output_file, bool force_external, out FilePreviewType preview_type, bool add_extension = false);

        EntityID GetFileId(EntityID folder_id, string file_name);

        /// <summary>
        /// Keyed by file ID; because the input is a HashSet, no ID is asked for twice.
        /// </summary>
        Dictionary<EntityID, string> GetFileNamesForListOfFiles(HashSet<EntityID> file_ids);
        void SaveSynergyFileToPath(EntityID file_change_id, string file_path);
        string GetFileName(EntityID file_id);
        RoleAccessType GetUserAccess(EntityID file_id, EntityID user_id);
    }
}
