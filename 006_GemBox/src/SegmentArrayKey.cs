/*
 * Serves as a hashable, comparable key made of an ordered array of CacheKey segments plus the base
 * class state. Two keys are equal only when their base parts match and their arrays hold equal
 * elements in the same order.
 */
using System;

internal sealed class SegmentArrayKey : CurveSetBase, IEquatable<SegmentArrayKey>
{
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    readonly CacheKey[] segments;

	public SegmentArrayKey(CacheKey[] profileSequenceDescription) : this(profileSequenceDescription, FixedDataKind.Unknown)
    {
    }

	public SegmentArrayKey(CacheKey[] profileSequenceDescription, FixedDataKind preLoadedDataSize) : base(CurveKind.ProfileSequenceIdentifier, preLoadedDataSize)
    {
		// A null array is rejected here, so the other members use the segments without null
		// checks. The array reference is stored as given, so later changes to that array change
		// the key.
		segments = profileSequenceDescription ?? throw new ArgumentNullException(ResourceStrings.GetString(-1865156940));
    }

    public CacheKey[] GetSegments()
    {
        return this.segments;
    }

    public override bool Equals(CurveSetBase obj)
    {
        SegmentArrayKey profileSequenceIdentifierTag = obj as SegmentArrayKey;
        return profileSequenceIdentifierTag != null && this.Equals(profileSequenceIdentifierTag);
    }

    public bool Equals(SegmentArrayKey other)
    {
        if (other == null) return false;
        if (ReferenceEquals(this, other)) return true;
		// SequenceEqual compares element by element using each element's equality, so arrays that
		// differ in length or order are unequal.
		return base.Equals(other) && GetSegments().AsSpan().SequenceEqual(other.GetSegments());
    }

	public override bool Equals(object other)
	{
		var profileSequenceIdentifierTag = other as SegmentArrayKey;
		return profileSequenceIdentifierTag != null && this.Equals(profileSequenceIdentifierTag);
	}

    public override int GetHashCode()
    {
        // Mixes GetIdentity and then each segment in order, matching the ordered comparison in
        // Equals.
        var hash = new HashCode();
        hash.Add(GetIdentity());
        foreach (var segment in GetSegments())
            hash.Add(segment);
        return hash.ToHashCode();
    }
}
