/*
 * Contract for files uploaded to web form questions. Files are addressed by session GUID, question
 * ID and form fill ID. Operations list, add, remove, clear, read and copy them, move them out of
 * temporary storage, and build their paths.
 */
using Contracts.Data;
using Contracts.Data.WebForms;
using Contracts.Databases;
using Contracts.Responses;
using System;
using System.Collections.Generic;

namespace Contracts.ServiceContracts.WebForms
{
    public interface IWebFormsFileStorageService
    {
        List<string> GetUploadsForFormFill(EntityID form_fill_id);
        /// <summary>
        /// Uploads can be listed either by a saved form fill ID or by a session GUID.
        /// </summary>
        List<string> GetUploadsForSession(Guid session_id);
        void UploadFileToFormFill(Guid session_id, string question_id, string file_name, byte[] file_bytes, EntityID form_fill_id);
        void TransferFilesOutOfTemp(UnifiedFormModel form_model, FormFill form_fill, Guid session_id);
        void CopyFilesFromDirectory(EntityID source_id, EntityID destination);
        void RemoveFileFromFormFill(Guid session_id, string question_id, EntityID form_fill_id, string file_name);
        void ClearFilesFromFormFill(Guid session_id, string question_id, EntityID form_fill_id);
        /// <summary>
        /// The file's bytes come back through the out parameter rather than a return value.
        /// </summary>
        void GetFormFillAttachedFile(Guid session_id, string question_id, EntityID form_fill_id, string file_name, out byte[] data);
        /// <summary>
        /// The path form needs a question ID and a file name on top of the form fill ID that the
        /// directory form takes.
        /// </summary>
        string GetUploadPath(EntityID form_fill_id, string question_id, string file_name);
        string GetUploadDirectory(EntityID form_fill_id);
    }
}
