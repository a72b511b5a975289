/// <summary>
/// Abstract base whose instances act as a one-element collection of themselves. Members and Related
/// each build a new HashSet holding only this on every get, so changes to a returned set are not
/// seen by later calls.
/// </summary>
internal abstract class ResourceBase : ISetBase, IRegion, CopyResult, System.Collections.Generic.IEnumerable<CopyResult>, System.Collections.IEnumerable {
    protected ResourceBase() {
    }
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public System.Collections.Generic.HashSet<CopyResult> Members {
        get {
            return new System.Collections.Generic.HashSet<CopyResult> {
                this
            };
        }
    }
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public System.Collections.Generic.HashSet<CopyResult> Related {
        get {
            return new System.Collections.Generic.HashSet<CopyResult> {
                this
            };
        }
    }
}
