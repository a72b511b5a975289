/// <summary>
/// Base for keys whose Equals, unless overridden, compares only the stored CurveKind.
/// </summary>
internal abstract class WrappedKeyBase : System.IEquatable<WrappedKeyBase> {
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    readonly CurveKind kind;
    protected WrappedKeyBase(CurveKind kind) {
        this.kind = kind;
    }
    #region IEquatable<WrappedKeyBase> Members
    public CurveKind GetKey() {
        return kind;
    }

    public virtual bool Equals(WrappedKeyBase other) {
        if (other == null)
            return false;

        // This is a reference comparison, since this type declares no == operator.
        if (this == other)
            return true;

        return GetKey() == other.GetKey();
    }

    #endregion
}
