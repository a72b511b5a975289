/*
 * Result of a folder lookup: a success flag, error text, folder id, whether the result is a
 * folder, and the project id.
 */
using System.Reflection;

namespace Contracts.Data
{
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    public class FoundFolderResult
    {
        public bool success;
        public string error;
        public EntityID folder_id;
        public bool is_folder;
        public EntityID project_id;
    }
}
