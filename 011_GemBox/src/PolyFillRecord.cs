/*
 * Record holding a style handle, a declared entry count and a list of points. Read parses them in
 * that order from a stream and rejects counts larger than the record size before allocating.
 * ToString, equality, hashing and Clone all build on the base record's versions plus these three
 * fields.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

internal sealed class PolyFillRecord : ElementBase
{
    private readonly ShapeStyle paletteRef;
    private readonly UInt32 entryCount;
    private readonly IReadOnlyList<PointValue> entries;

    private PolyFillRecord(ElementContext context, UInt32 size, ShapeStyle paletteRef, UInt32 entryCount, IReadOnlyList<PointValue> entries) : base(context, size)
    {
        this.paletteRef = paletteRef;
        this.entryCount = entryCount;
        this.entries = entries;
    }

    protected PolyFillRecord(PolyFillRecord source) : base(source)
    {
        paletteRef = source.paletteRef;
        entryCount = source.entryCount;
        entries = source.entries;
    }

    protected override Type RecordType() => typeof(PolyFillRecord);

    public ShapeStyle GetPaletteRef() => paletteRef;

    public UInt32 GetEntryCount() => entryCount;

    public IReadOnlyList<PointValue> GetEntries() => entries;

    public static PolyFillRecord Read(Stream stream, ElementContext context, UInt32 size)
    {
        ShapeStyle paletteRef = ShapeStyle.Read(stream);
        UInt32 count = BinaryIO.ReadUInt32(stream);
        // Bounds the allocation by the record size: a size of 40 with a count of 100 throws
        // InvalidDataException instead of allocating 100 entries.
        if (count > size) {
            throw new InvalidDataException();
        }

        PointValue[] entries = new PointValue[count];
        for (Int32 i = 0; i < count; i++) {
            entries[i] = PointValue.Read(stream);
        }

        return new PolyFillRecord(context, size, paletteRef, count, entries);
    }

    public override String ToString()
    {
        StringBuilder stringBuilder = new StringBuilder(StringLookup.Get(-1325991853));
        stringBuilder.Append(StringLookup.Get(-1325992996));
        if(AppendFields(stringBuilder)) {
            stringBuilder.Append(' ');
        }

        stringBuilder.Append('}');
        return stringBuilder.ToString();
    }

    protected override Boolean AppendFields(StringBuilder stringBuilder)
    {
        if(base.AppendFields(stringBuilder)) {
            stringBuilder.Append(StringLookup.Get(-1325994642));
        }

        stringBuilder.Append(StringLookup.Get(-1325993234));
        stringBuilder.Append(GetPaletteRef().ToString());
        stringBuilder.Append(StringLookup.Get(-1325991881));
        stringBuilder.Append(GetEntryCount().ToString());
        stringBuilder.Append(StringLookup.Get(-1325991900));
        // Appended as an object, so the text is the list's own ToString, which for an array is its
        // type name rather than its points.
        stringBuilder.Append((Object)GetEntries());
        return true;
    }

    public static bool operator !=(PolyFillRecord left, PolyFillRecord right) => !(left == right);

    public static bool operator ==(PolyFillRecord left, PolyFillRecord right) => (Object)left == (Object)right || (Object)left != null && left.Equals(right);

    /// <summary>
    /// Uses the same multiply-and-add combination as the equality fields; the entries term hashes
    /// the list reference, not its points.
    /// </summary>
    public override Int32 GetHashCode() => ((base.GetHashCode() * -1521134295 + EqualityComparer<ShapeStyle>.Default.GetHashCode(paletteRef)) * -1521134295 + EqualityComparer<UInt32>.Default.GetHashCode(entryCount)) * -1521134295 + EqualityComparer<IReadOnlyList<PointValue>>.Default.GetHashCode(entries);

    public override Boolean Equals(Object other) => Equals(other as PolyFillRecord);

    public sealed override Boolean Equals(ElementBase other) => Equals((Object)other);

    /// <summary>
    /// Entries compare with the list's default equality, which for the arrays that Read creates is
    /// reference equality. Two records read separately with identical points therefore differ,
    /// while a Clone shares its source's list and compares equal.
    /// </summary>
    public Boolean Equals(PolyFillRecord other) => (Object)this == (Object)other || base.Equals(other) && EqualityComparer<ShapeStyle>.Default.Equals(paletteRef, other.paletteRef) && EqualityComparer<UInt32>.Default.Equals(entryCount, other.entryCount) && EqualityComparer<IReadOnlyList<PointValue>>.Default.Equals(entries, other.entries);

    /// <summary>
    /// The copy shares the entries list rather than duplicating it.
    /// </summary>
    public override PolyFillRecord Clone() => new PolyFillRecord(this);
}
