using System;
using System.Collections.Generic;
using Contracts.Data;

namespace Contracts.ServiceContracts
{
    public interface IFileReferenceEntityService
    {
        bool HasReferencesInLatestVersion(EntityID file_id);

        List<ReferenceInfo> GetReferencedFileInfoList(EntityID file_id, int version);

        /// <summary>
        /// Resolves reference_path relative to file_path, within what user_id is allowed to reach.
        /// </summary>
        EntityID FindReferenceFileIdFromRelativePath(string reference_path, string file_path, EntityID user_id);

        /// <summary>
        /// Gets the create time of the first change of file_id to refer to reference_id
        /// </summary>
        DateTime GetFirstReferenceChangeTime(EntityID reference_id, EntityID file_id);
    }
}
