/*
 * Loads a font table holding up to five optional sub-records, each located by an offset in the
 * table header. Load opens the table using a tag from a resource string and returns null when the
 * font lacks it; Read parses the header and reads each sub-record whose offset is non-zero.
 * TryGetPrimary and TryGetSecondary classify a glyph through the first or second ImageSegment and
 * report false when that record is absent.
 */
using System.Diagnostics.CodeAnalysis;

internal sealed class RecordSet : ReservedBase
{
    ImageSegment primaryRecord;
    btm metricRecord;
    GlyphTable2 layoutRecord;
    ImageSegment secondaryRecord;
    OffsetTable2 extraRecord;

    public RecordSet()
    {
    }
    
    public ImageSegment GetPrimaryRecord() => primaryRecord;

    /// <summary>
    /// The setters are private, so only Read fills a RecordSet; an instance made by the public
    /// constructor keeps every record null.
    /// </summary>
    void SetPrimaryRecord(ImageSegment value)
    {
        this.primaryRecord = value;
    }

    public btm GetMetricRecord() => metricRecord;

    void SetMetricRecord(btm value)
    {
        this.metricRecord = value;
    }

    public GlyphTable2 GetLayoutRecord() => layoutRecord;

    void SetLayoutRecord(GlyphTable2 value)
    {
        this.layoutRecord = value;
    }

    public ImageSegment GetSecondaryRecord() => secondaryRecord;

    void SetSecondaryRecord(ImageSegment value)
    {
        this.secondaryRecord = value;
    }

    public OffsetTable2 GetExtraRecord() => extraRecord;

    void SetExtraRecord(OffsetTable2 value)
    {
        this.extraRecord = value;
    }

    public static RecordSet Load(FontFile2 font)
    {
        // A missing table gives null rather than an empty RecordSet.
        if (!font.TryOpenTable(ResourceStrings.ResolveString(1898421917), out ByteReader tableReader))
            return default;

        // The using block disposes the table reader once Read returns, and also when it throws.
        using (tableReader)
        {
            return Read(tableReader);
        }
    }

    public bool TryGetPrimary(ushort glyph, [NotNullWhen(true)] out GlyphClass? glyphClass)
    {
        glyphClass = default;

        if (GetPrimaryRecord() == default)
            return false;

        // Once the record exists, every glyph gets a class: the value from GetKind is cast
        // directly to GlyphClass.
        glyphClass = (GlyphClass)GetPrimaryRecord().GetKind(glyph);
        return true;
    }

    public bool TryGetSecondary(ushort glyph, [NotNullWhen(true)] out GlyphClass? glyphClass)
    {
        glyphClass = default;

        if (GetSecondaryRecord() == default)
            return false;

        glyphClass = (GlyphClass)GetSecondaryRecord().GetKind(glyph);
        return true;
    }

    public static RecordSet Read(ByteReader reader)
    {
        // This first value is read only to move past it.
        reader.lar();
        var minorVersion = reader.lar();
        var primaryOffset = reader.lar();
        var metricOffset = reader.lar();
        var layoutOffset = reader.lar();
        var secondaryOffset = reader.lar();
        ushort extraOffset = 0;

        // Minor version 0 has no extra offset, 2 adds one, and 3 adds one plus a further value
        // that is skipped; version 1 and every other value throw.
        switch (minorVersion)
        {
            case 0:
                break;
            case 2:
                extraOffset = reader.lar();
                break;
            case 3:
                extraOffset = reader.lar();
                reader.laz();
                break;
            default:
                throw new RemoteSigningException(ResourceStrings.ResolveString(1898421904) + minorVersion + ResourceStrings.ResolveString(1898421929));
        }

        var recordSet = new RecordSet();
        // An offset of 0 marks an absent record and leaves it null; any other offset is passed
        // unchanged to the record reader.
        recordSet.SetPrimaryRecord(primaryOffset == 0 ? null : ImageSegment.Read(reader, primaryOffset));
        recordSet.SetMetricRecord(metricOffset == 0 ? null : btm.aapr(reader, metricOffset));
        recordSet.SetLayoutRecord(layoutOffset == 0 ? null : GlyphTable2.Read(reader, layoutOffset));
        recordSet.SetSecondaryRecord(secondaryOffset == 0 ? null : ImageSegment.Read(reader, secondaryOffset));
        recordSet.SetExtraRecord(extraOffset == 0 ? null : OffsetTable2.Read(reader, extraOffset));
        return recordSet;
    }
}
