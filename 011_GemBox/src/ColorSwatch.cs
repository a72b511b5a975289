/// <summary>
/// Holds a named-color swatch: an optional pair of names, a variant number and an array of
/// SwatchItem entries, registered with the base as DataKind.NamedColor2 with a color space. The
/// shorter constructors fill in variant 0, null names and ColorSpaceKind2.Unknown, and all of them
/// lead into the five-argument one. That constructor checks that every item has as many components
/// as the first and records that count as the row length. Equality needs base data, row length,
/// both names, variant and each item in order to match, while the hash uses only the item count.
/// </summary>
internal sealed class ColorSwatch : DataBase, System.IEquatable<ColorSwatch> {
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly int rowLength;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly string primaryName;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly string secondaryName;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly int variant;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly SwatchItem[] items;
    public ColorSwatch(SwatchItem[] items) : this(0, (string)null, (string)null, items, ColorSpaceKind2.Unknown) {
    }
    public ColorSwatch(string primaryName, string secondaryName, SwatchItem[] items) : this(0, primaryName, secondaryName, items, ColorSpaceKind2.Unknown) {
    }
    public ColorSwatch(int variant, string primaryName, string secondaryName, SwatchItem[] items) : this(variant, primaryName, secondaryName, items, ColorSpaceKind2.Unknown) {
    }
    public ColorSwatch(SwatchItem[] items, ColorSpaceKind2 colorSpace) : this(0, (string)null, (string)null, items, colorSpace) {
    }
    public ColorSwatch(string primaryName, string secondaryName, SwatchItem[] items, ColorSpaceKind2 colorSpace) : this(0, primaryName, secondaryName, items, colorSpace) {
    }
    public ColorSwatch(int variant, string primaryName, string secondaryName, SwatchItem[] items, ColorSpaceKind2 colorSpace) : base(DataKind.NamedColor2, colorSpace) {
        {
            // A null array is rejected before its length is read; an empty array is accepted and
            // leaves the row length at 0.
            Guard.NotNull<SwatchItem[]>(items, StringTable.Get(-1060755137));
            int length = 0;
            if (items.Length != 0) {
                // An item whose GetComponents returns null counts as having zero components, so
                // null and empty component arrays are treated alike. Example: items with 3, 3 and
                // 4 components give a row length of 3, and the guard below rejects the swatch.
                length = items[0].GetComponents()?.Length ?? 0;
                Guard.IsFalse(System.Linq.Enumerable.Any<SwatchItem>((System.Collections.Generic.IEnumerable<SwatchItem>)items, new System.Func<SwatchItem, bool>((SwatchItem item) => {
                    return !((item.GetComponents()?.Length ?? 0) == length);
                } )), StringTable.Get(-1060755137), StringTable.Get(-1060755188));
            }
            this.variant = variant;
            rowLength = length;
        }
        this.primaryName = primaryName;
        this.secondaryName = secondaryName;
        // The array is stored as passed, so the swatch and the caller share it.
        this.items = items;
    }
    public int GetRowLength() {
        return rowLength;
    }
    public string GetPrimaryName() {
        return primaryName;
    }
    public string GetSecondaryName() {
        return secondaryName;
    }
    public int GetVariant() {
        return variant;
    }
    public SwatchItem[] GetItems() {
        return items;
    }
    public override bool Equals(DataBase other) {
        ColorSwatch swatch = (object)other as ColorSwatch;
        return swatch != null && Equals(swatch);
    }
    public bool Equals(ColorSwatch other) {
        if (other == null) {
            return false;
        }
        if ((object)this == (object)other) {
            return true;
        }
        // Names compare with string.Equals, so case matters and two null names are equal; items
        // compare element by element through SwatchItem's own equality.
        return base.Equals((DataBase)other) && GetRowLength() == other.GetRowLength() && string.Equals(GetPrimaryName(), other.GetPrimaryName()) && string.Equals(GetSecondaryName(), other.GetSecondaryName()) && GetVariant() == other.GetVariant() && System.MemoryExtensions.SequenceEqual<SwatchItem>(System.MemoryExtensions.AsSpan<SwatchItem>(GetItems()), (System.ReadOnlySpan<SwatchItem>)other.GetItems());
    }
    public override bool Equals(object obj) {
        ColorSwatch swatch = obj as ColorSwatch;
        return swatch != null && Equals(swatch);
    }
    public override int GetHashCode() {
        // Only the item count enters the hash, which still agrees with Equals because equal
        // swatches always have arrays of the same length.
        return System.HashCode.Combine<DataKind, int, string, string, int, int>(GetKind(), GetRowLength(), GetPrimaryName(), GetSecondaryName(), GetVariant(), GetItems().Length);
    }
}
