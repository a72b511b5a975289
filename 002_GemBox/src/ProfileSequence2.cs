/*
 * ICC profile sequence description element holding an array of FontKey values. Equality checks the
 * base element and then the items one by one, and the hash is built from the tag type and the
 * items.
 */
#nullable enable

#region Using Directives

using System;
using System.Diagnostics;

#endregion

internal sealed class ProfileSequence2 : ElementBase, IEquatable<ProfileSequence2>
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly FontKey[] profiles;

    public ProfileSequence2(FontKey[] profiles) : this(profiles, CurveKind.Unknown)
    {}

    public ProfileSequence2(FontKey[] profiles, CurveKind kind) : base(IccTagType.ProfileSequenceDesc, kind)
    {
        // A null array throws. A non-null array is kept by reference, so later changes to it also
        // change the results of equality and hashing.
        this.profiles = profiles ?? throw new ArgumentNullException(ResourceStrings.ResolveString(1898409013));
    }

    public FontKey[] GetProfiles()
    {
        return profiles;
    }

    public override bool Equals(ElementBase other)
    {
        // Null, or an element of another type, compares unequal.
        var sequence = other as ProfileSequence2;
        return sequence != null && Equals(sequence);
    }

    public bool Equals(ProfileSequence2? other)
    {
        if (other == null)
        {
            return false;
        }

        if (ReferenceEquals(this, other))
        {
            return true;
        }

        // Base equality must hold, and both arrays must match item by item in order.
        return base.Equals((ElementBase)other) && MemoryExtensions.SequenceEqual<FontKey>(GetProfiles().AsSpan(), other.GetProfiles());
    }

    public override bool Equals(object? obj)
    {
        var sequence = obj as ProfileSequence2;
        return sequence != null && Equals(sequence);
    }

    public override int GetHashCode()
    {
        // Hashes the tag type and then each profile in order, which are the same items that Equals
        // compares.
        var hash = new HashCode();
        hash.Add(GetTagType());
        foreach (FontKey profile in GetProfiles())
        {
            hash.Add(profile);
        }
        return hash.ToHashCode();
    }
}
