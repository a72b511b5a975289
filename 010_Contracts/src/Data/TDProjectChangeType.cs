/*
 * Kinds of project change: creation, snapshot, or check-in, valued 0 to 2.
 */
using System.Reflection;

namespace Contracts.Data {
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    public enum TDProjectChangeType {
        Create,
        Snapshot,
        CheckedIn
    }

}
