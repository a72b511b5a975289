/*
 * Import modes; InsertOrUpdate is value 0 and so the enum default, followed by Insert,
 * OnlySetReferences, Update.
 */
using System.Reflection;

namespace Contracts.Data.ImportModel {
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    public enum ImportMode {
        InsertOrUpdate,
        Insert,
        OnlySetReferences,
        Update
    }
}
