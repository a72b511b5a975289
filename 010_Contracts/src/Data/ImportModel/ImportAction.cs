using System.Web;

namespace Contracts.Data.ImportModel {
    /// <summary>
    /// Create is 0 and the default; numbers differ from ImportMode, where Update is 3, not 1.
    /// </summary>
    public enum ImportAction {
        Create,
        Update,
        OnlySetReferences, // Only set references on a Container
        Edit = Update
    }
}
