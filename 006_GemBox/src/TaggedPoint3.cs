using System;
using Diag = System.Diagnostics;
using System.Numerics;
using System.Runtime.CompilerServices;

/// <summary>
/// Immutable three-float point carrying a vector tag that defaults to DefaultTag, with value
/// equality over all four parts and invariant-culture text of the coordinates only.
/// </summary>
internal readonly struct TaggedPoint3 : IEquatable<TaggedPoint3> {
    [Diag::DebuggerBrowsable(Diag::DebuggerBrowsableState.Never)]
    public readonly float X, Y, Z;
    [Diag::DebuggerBrowsable(Diag::DebuggerBrowsableState.Never)]
    public readonly static FloatVector3 DefaultTag = StandardIlluminants.IlluminantD50;
    [Diag::DebuggerBrowsable(Diag::DebuggerBrowsableState.Never)]
    public readonly FloatVector3 Tag;

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public TaggedPoint3(float x, float y, float z) : this(x, y, z, DefaultTag) { }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public TaggedPoint3(float x, float y, float z, FloatVector3 tag) : this(new Vector3(x, y, z), tag) { }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public TaggedPoint3(Vector3 vector) : this(vector, DefaultTag) { }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public TaggedPoint3(Vector3 vector, FloatVector3 tag) : this() {
        this.X = vector.X;
        this.Y = vector.Y;
        this.Z = vector.Z;
        this.Tag = tag;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static bool operator ==(TaggedPoint3 a, TaggedPoint3 b) => a.Equals(b);

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static bool operator !=(TaggedPoint3 a, TaggedPoint3 b) => !a.Equals(b);

    public override int GetHashCode() => HashCombiner.Combine(X, Y, Z, Tag);
    /// <summary>
    /// The tag is left out of the text, so two points differing only in tag print the same.
    /// </summary>
    public override string ToString() => FormattableString.Invariant(FormattableStringFactory.Create(ResourceStrings.GetString(-1865256913), X, Y, Z));

    public override bool Equals(object obj) {
        return obj is TaggedPoint3 other && Equals(other);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public bool Equals(TaggedPoint3 other) {
        return X.Equals(other.X) &&
               Y.Equals(other.Y) &&
               Z.Equals(other.Z) &&
               Tag.Equals(other.Tag);
    }
}
