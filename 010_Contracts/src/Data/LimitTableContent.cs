/*
 * Scopes that limit a table's content, from NoLimit at 0 down to File at 5.
 */
using System.Reflection;

namespace Contracts.Data
{
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    public enum LimitTableContent
    {
        NoLimit,

        Project,

        Folder,

        ForumCategory,

        Forum,

        File
    }
}
