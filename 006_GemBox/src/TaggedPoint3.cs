using System;
using Diag = System.Diagnostics;
using System.Numerics;
using System.Runtime.CompilerServices;

/// <summary>
/// Immutable three-component point carrying a reference tag; equality and hashing include the tag,
/// so equal coordinates with different tags are not equal.
/// </summary>
internal readonly struct TaggedPoint3 : IEquatable<TaggedPoint3> {
    [Diag::DebuggerBrowsable(Diag::DebuggerBrowsableState.Never)]
    public readonly float X, Y, Z;
    [Diag::DebuggerBrowsable(Diag::DebuggerBrowsableState.Never)]
    public readonly static FloatVector3 DefaultTag = StandardIlluminants.IlluminantD50;
    [Diag::DebuggerBrowsable(Diag::DebuggerBrowsableState.Never)]
    public readonly FloatVector3 Tag;

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public TaggedPoint3(float a, float b, float c) : this(a, b, c, DefaultTag) { }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public TaggedPoint3(float a, float b, float c, FloatVector3 d) : this(new Vector3(a, b, c), d) { }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public TaggedPoint3(Vector3 a) : this(a, DefaultTag) { }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public TaggedPoint3(Vector3 a, FloatVector3 b) : this() {
        this.X = a.X;
        this.Y = a.Y;
        this.Z = a.Z;
        this.Tag = b;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static bool operator ==(TaggedPoint3 a, TaggedPoint3 b) => a.Equals(b);

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static bool operator !=(TaggedPoint3 a, TaggedPoint3 b) => !a.Equals(b);

    public override int GetHashCode() => HashCombiner.Combine(X, Y, Z, Tag);
    /// <summary>
    /// Formats with the invariant culture, so the decimal separator does not depend on the current
    /// thread culture.
    /// </summary>
    public override string ToString() => FormattableString.Invariant(FormattableStringFactory.Create(ResourceStrings.GetString(-1865256913), X, Y, Z));

    public override bool Equals(object a) {
        return a is TaggedPoint3 b && Equals(b);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public bool Equals(TaggedPoint3 a) {
        // float.Equals treats NaN as equal to NaN, unlike ==, so a point holding NaN still equals
        // itself and stays usable as a dictionary key.
        return X.Equals(a.X) &&
               Y.Equals(a.Y) &&
               Z.Equals(a.Z) &&
               Tag.Equals(a.Tag);
    }
}
