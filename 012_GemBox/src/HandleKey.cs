/// <summary>
/// Base for keys that compare by their stored CurveType. Equals returns false for null, true for
/// the same reference and otherwise compares the two CurveType values, and subclasses may override
/// it.
/// </summary>
internal abstract class HandleKey : System.IEquatable<HandleKey> {
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly CurveType curveType;

    protected HandleKey(CurveType type) {
        curveType = type;
    }

    public CurveType GetHandle() {
        return curveType;
    }

    public virtual bool Equals(HandleKey? other) {
        if (other == null) {
            return false;
        }

        if (this == other) {
            return true;
        }

        return GetHandle() == other.GetHandle();
    }
}
