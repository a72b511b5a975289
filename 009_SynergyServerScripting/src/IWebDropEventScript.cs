using Contracts.Data;
using Contracts.Databases;
using Contracts.Responses;
using System;
using System.Collections.Generic;

namespace SynergyServerScripting
{
    /// <summary>
    /// Interface for Web Drop Event Scripts. Scripts in folders marked 'Web' implement this interface to provide hooks
    /// for post processing of files dragged into the web module.
    /// </summary>
    public interface IWebDropEventScript
    {
        /// <summary>
        /// Hook for onAfterFileDrop. Occurs after a file drop. Will be called concurrently (preferable)
        /// or in series if ConcurrencyScripts is disabled. Once per batch of files if multifile upload allowed.
        /// </summary>
        /// <param name="token">The session token that relates to the uploaded file. It will not be available at
        /// any other script hook point.</param>
        /// <param name="folder_id">Optional. The Id of the folder that the files were dragged to.</param>
        /// <param name="files">The uploaded files.</param>
        /// <param name="contact_id">The Id of the contact uploading the file.</param>
        /// <param name="db">The system database.</param>
        /// <returns>Result of the post processing.</returns>
        OperationResponse OnAfterFileDrop(Guid token, EntityID folder_id, List<Contracts.Data.FileInfo> files, EntityID contact_id, IDatabase db);
    }
}
