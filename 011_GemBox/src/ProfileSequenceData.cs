/*
 * Holds an array of chx elements as DataBase data of kind ProfileSequenceIdentifier. Two instances
 * are equal when the base data matches and the arrays hold equal elements in the same order.
 */
using System;
using System.Diagnostics;

internal sealed class ProfileSequenceData : DataBase, IEquatable<ProfileSequenceData> {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly chx[] profiles;

    /// <summary>
    /// Uses ColorSpaceKind2.Unknown as the kind.
    /// </summary>
    public ProfileSequenceData(
        chx[] profiles
    ) :
        this(profiles, ColorSpaceKind2.Unknown) { }

    public ProfileSequenceData(
        chx[] profiles,
        ColorSpaceKind2 kind
    ) :
        base(DataKind.ProfileSequenceIdentifier, kind) {
        // A null array throws. The array reference is kept as given and GetElements returns it, so
        // changes made through it are seen here.
        this.profiles = profiles ?? throw new System.ArgumentNullException(StringTable.bvwc(-1060754852));
    }

    public chx[] GetElements() => this.profiles;

    public override bool Equals(DataBase other) => other is ProfileSequenceData && this.Equals((ProfileSequenceData)other);

    public bool Equals(ProfileSequenceData other) {
        if (other is null)
            return false;

        if (ReferenceEquals(this, other))
            return true;

        // The span comparison needs equal lengths and pairwise equal elements in order, so a
        // reordered array is not equal.
        return base.Equals(other)
            && this.GetElements().AsSpan().SequenceEqual(other.GetElements().AsSpan());
    }

    public override bool Equals(object other) => other is ProfileSequenceData && this.Equals((ProfileSequenceData)other);

    /// <summary>
    /// Hashes the elements in order, so sequences that are equal in content give the same hash
    /// code.
    /// </summary>
    public override int GetHashCode() {
        var hash = new HashCode();
        // The base type's bbzg value is mixed in before the elements.
        hash.Add(bbzg());
        foreach (var element in this.GetElements())
            hash.Add(element);
        return hash.ToHashCode();
    }
}
