using System;

/// <summary>
/// Immutable key whose equality compares the entry arrays element by element.
/// </summary>
internal readonly struct ResourceKey2 : System.IEquatable<ResourceKey2> {
    private readonly uint majorVersion;
    private readonly uint minorVersion;
    private readonly TransformMatrix transform;
    private readonly ColorProfileKind style;
    private readonly Entry2[] primaryEntries;
    private readonly Entry2[] secondaryEntries;

    public ResourceKey2(uint offset, uint length, TransformMatrix imageMask, ColorProfileKind bitsPerComponent,
        Entry2[] decode, Entry2[] matte) {
        majorVersion = offset;
        minorVersion = length;
        transform = imageMask;
        style = bitsPerComponent;
        // Both entry arrays are required and null throws. The arrays are stored without copying,
        // so mutating them afterwards changes the key's equality.
        primaryEntries = decode ?? throw new System.ArgumentNullException(StringTable.GetLabel(-535575931));
        secondaryEntries = matte ?? throw new System.ArgumentNullException(StringTable.GetLabel(-535575888));
    }

    public uint GetMajorVersion() {
        return majorVersion;
    }

    public uint GetMinorVersion() {
        return minorVersion;
    }

    public TransformMatrix GetTransform() {
        return transform;
    }

    public ColorProfileKind GetStyle() {
        return style;
    }

    public Entry2[] GetPrimaryEntries() {
        return primaryEntries;
    }

    public Entry2[] GetSecondaryEntries() {
        return secondaryEntries;
    }

    // Summary:
    // Determines whether the specified object is equal to the current object.
    //
    // Parameters:
    // other:
    // The object to compare with the current object.
    //
    // Returns:
    // true if the specified object  is equal to the current
    // object; otherwise, false.
    public bool Equals(ResourceKey2 other) {
        // SequenceEqual compares array contents; the hash below uses only the array lengths.
        return
            (GetMajorVersion() == other.GetMajorVersion()) && 
            (GetMinorVersion() == other.GetMinorVersion()) && 
            (GetTransform() == other.GetTransform()) && 
            (GetStyle() == other.GetStyle()) && 
            GetPrimaryEntries().AsSpan().SequenceEqual(other.GetPrimaryEntries()) && 
            GetSecondaryEntries().AsSpan().SequenceEqual(other.GetSecondaryEntries());
    }

    // Summary:
    // Determines whether the specified object is equal to the current object.
    //
    // Parameters:
    // obj:
    // The object to compare with the current object.
    //
    // Returns:
    // true if the specified object  is equal to the current
    // object; otherwise, false.
    public override bool Equals(object obj) {
        if (!(obj is ResourceKey2)) return false;
        ResourceKey2 other = (ResourceKey2) obj;
        return Equals(other);
    }

    // Summary:
    // Serves as the default hash function.
    //
    // Returns:
    // A hash code for the current object.
    public override int GetHashCode() {
        return HashBuilder.Combine<uint, uint, TransformMatrix, ColorProfileKind, int, int>(GetMajorVersion(), GetMinorVersion(), GetTransform(), GetStyle(), GetPrimaryEntries().Length, GetSecondaryEntries().Length);
    }
}
