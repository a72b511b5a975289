/*
 * Search scope; WHOLE_DATABASE aliases NoLimit at value 0, and each recursive option follows its
 * non-recursive one.
 */
using System.Reflection;

namespace Contracts.Data
{
    [Obfuscation(Exclude = true, ApplyToMembers=true)]
    public enum SearchLimitOption
    {
        NoLimit,

        CurrentProject,

        CurrentProjectRecursive,

        CurrentFolder,

        CurrentFolderRecursive,
        WHOLE_DATABASE = NoLimit
    }
}
