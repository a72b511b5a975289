/*
 * Contract over file changes. It maps a file ID and version to a file change ID and back to file
 * ID and version, finds a file's last change, and lists required attributes.
 */
using System.Collections.Generic;
using Contracts.Data;

namespace Contracts.ServiceContracts
{
    public interface IFileChangeEntityService
    {
        EntityID GetLastChangeId(EntityID file_id);
        EntityID GetFileChangeID(EntityID file_id, int version);
        List<AttributeInfo> GetRequiredFileChangeAttributes(string file_name, EntityID folder_id);
        EntityID GetFileID(EntityID file_change_id);
        int GetFileChangeVersion(EntityID file_change_id);
    }
}
