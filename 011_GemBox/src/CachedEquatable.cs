/// <summary>
/// Base for value-equal objects that can store their hash code. Subclasses supply the parts to hash
/// and the field comparison, and cachedHash holds the result once RecomputeHash runs; until then
/// GetHashCode recomputes it on each call. Clones start uncached and get an OnCloned hook for
/// resolving shared nodes.
/// </summary>
internal abstract class CachedEquatable<TSelf> : global::System.IEquatable<TSelf> where TSelf : CachedEquatable<TSelf> {
    protected abstract ColorUsage GetIdentityKey();
    protected abstract bool EqualsCore(TSelf other);
    protected abstract void AddHashParts(ref global::System.HashCode hash);

    /// <summary>
    /// -1 means no stored hash. ComputeHash clears the sign bit, so a real hash is never negative
    /// and cannot be mistaken for this marker.
    /// </summary>
    private int cachedHash = -1;

    protected CachedEquatable() {
    }

    public bool IsHashCached() => cachedHash != -1;

    protected void ResetHash(bool _) => RecomputeHash();

    protected virtual void OnCloned(AttachMode _) {
    }

    /// <summary>
    /// When the identity key lacks the usage flag, identity is ignored and any two objects count as
    /// the same; otherwise only the same reference does.
    /// </summary>
    public bool IsSameIdentity(CachedEquatable<TSelf> other, ColorUsage usage) {
        if (!GraphicsStateExtensions.HasFlag(GetIdentityKey(), usage))
            return true;
        return ReferenceEquals(this, other);
    }

    public bool Equals(TSelf other) => ReferenceEquals(other, this) || EqualsCore(other);

    public sealed override bool Equals(object obj) => obj is TSelf other && Equals(other);

    public sealed override int GetHashCode() => cachedHash != -1 ? cachedHash : ComputeHash();

    public void RecomputeHash() {
        cachedHash = ComputeHash();
    }

    private int ComputeHash() {
        var hashCode = new global::System.HashCode();
        AddHashParts(ref hashCode);
        // Masking with 0x7FFFFFFF keeps the result in 0..int.MaxValue, e.g. -5 becomes 2147483643.
        return hashCode.ToHashCode() & 0x7FFFFFFF;
    }

    public virtual TSelf CloneWith(AttachMode mode) {
        var clone = (TSelf)MemberwiseClone();
        // The memberwise copy carried over the source's cached hash. Clearing it lets the clone
        // compute its own hash after OnCloned may have changed fields.
        clone.cachedHash = -1;
        clone.OnCloned(mode);
        return clone;
    }

    protected void Assign<TValue>(ref TValue target, TValue value) => target = value;

    protected static void ReplaceIfCloneable(ref PdfValue value, AttachMode mode) {
        // Only values reporting IsNode are replaced with what mode.Resolve returns; null and other
        // values stay as they are.
        if (value?.IsNode() == true)
            value = mode.Resolve((DataNode2)value);
    }
}
