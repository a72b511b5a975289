using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Numerics;
using System.Text;
using System.Threading;

internal readonly struct CompositeKey : IEquatable<CompositeKey> {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly string primary;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly string secondary;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly string tertiary;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly string quaternary;

    public CompositeKey(string primary, string secondary, string tertiary, string quaternary) {
        Guard.ccml(primary, ResourceStrings.GetString(-1865276210));
        // The primary part is trimmed, so keys differing only in surrounding whitespace there
        // compare equal.
        this.primary = primary.Trim();
        this.secondary = secondary;
        this.tertiary = tertiary;
        this.quaternary = quaternary;
    }

    public string GetPrimary() {
        return primary;
    }

    public string GetSecondary() {
        return secondary;
    }

    public string GetTertiary() {
        return tertiary;
    }

    public string GetQuaternary() {
        return quaternary;
    }

    public static bool operator ==(CompositeKey left, CompositeKey right) {
        return left.Equals(right);
    }

    public static bool operator !=(CompositeKey left, CompositeKey right) {
        return !(left == right);
    }

    public override bool Equals(object obj) {
        return obj is CompositeKey other && Equals(other);
    }

    public override int GetHashCode() {
        return HashCombiner.Of(GetPrimary(), GetSecondary(), GetTertiary(), GetQuaternary());
    }

    public override string ToString() {
        return ResourceStrings.GetString(-1865278672) + GetPrimary() + ResourceStrings.GetString(-1865278698) + GetSecondary() + ResourceStrings.GetString(-1865260426);
    }

    public bool Equals(CompositeKey other) {
        // The other three parts are compared as given; a null one throws here.
        return GetPrimary().Equals(other.GetPrimary())
            && GetSecondary().Equals(other.GetSecondary())
            && GetTertiary().Equals(other.GetTertiary())
            && GetQuaternary().Equals(other.GetQuaternary());
    }
}
