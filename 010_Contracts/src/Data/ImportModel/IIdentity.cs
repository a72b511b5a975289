/*
 * Exposes a read-only string UniqueID for identifying an import object.
 */
using System.Reflection;
namespace Contracts.Data.ImportModel {
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    public interface IIdentity {
        string UniqueID { get; }
    }
}
