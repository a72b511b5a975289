/// <summary>
/// Parses a versioned header of 16-bit offsets from a BigEndianReader and loads each sub-table
/// whose offset is nonzero, leaving absent ones null. The finished record exposes the sub-tables
/// through getters. The two TryGet methods look a glyph index up in the start or end map and cast
/// the result to GlyphClass. The setters are private, so the values are only assigned inside
/// ReadFrom.
/// </summary>
internal sealed class EffectRecord : IBinaryLoadable {
    private IndexMap startStyle;
    private FillRecord fillRecord;
    private DataTable2 lineRecord;
    private IndexMap endStyle;
    private ShortArrayRecord arrowRecord;

    public EffectRecord()
    {
    }

    public IndexMap GetStartStyle()
    {
        return startStyle;
    }

    private void SetStartStyle(IndexMap value)
    {
        startStyle = value;
    }

    public FillRecord GetFillRecord()
    {
        return fillRecord;
    }

    private void SetFillRecord(FillRecord value)
    {
        fillRecord = value;
    }

    public DataTable2 GetLineRecord()
    {
        return lineRecord;
    }

    private void SetLineRecord(DataTable2 value)
    {
        lineRecord = value;
    }

    public IndexMap GetEndStyle()
    {
        return endStyle;
    }

    private void SetEndStyle(IndexMap value)
    {
        endStyle = value;
    }

    public ShortArrayRecord GetArrowRecord()
    {
        return arrowRecord;
    }

    private void SetArrowRecord(ShortArrayRecord value)
    {
        arrowRecord = value;
    }

    public static EffectRecord ReadFrom(IFontSource source)
    {
        // Returns null when source.bxpi finds no reader for the entry named by the resource
        // string. Otherwise the reader is disposed after parsing, even when parsing throws.
        if (!source.bxpi(ResourceStrings.GetString(-1865259369), out BigEndianReader reader))
        {
            return null;
        }

        using (reader)
        {
            return ReadFrom(reader);
        }
    }

    public bool TryGetStartValue(ushort index, [System.Diagnostics.CodeAnalysis.NotNullWhen(true)] out System.Nullable<GlyphClass> value)
    {
        value = default(System.Nullable<GlyphClass>);
        // No start map was present because its offset was zero, so this reports false and leaves
        // value null.
        if (GetStartStyle() == null)
        {
            return false;
        }

        // The value is whatever the map's __n37a4435e381929301938835b gives for index, cast to
        // GlyphClass.
        value = (GlyphClass)GetStartStyle().__n37a4435e381929301938835b(index);
        return true;
    }

    public bool TryGetEndValue(ushort index, [System.Diagnostics.CodeAnalysis.NotNullWhen(true)] out System.Nullable<GlyphClass> value)
    {
        value = default(System.Nullable<GlyphClass>);
        if (GetEndStyle() == null)
        {
            return false;
        }

        value = (GlyphClass)GetEndStyle().__n37a4435e381929301938835b(index);
        return true;
    }

    public static EffectRecord ReadFrom(BigEndianReader reader)
    {
        // The first 16-bit field is read only to move past it; the layout depends solely on the
        // minor version.
        reader.ReadEnumUInt16();
        ushort minorVersion = reader.ReadEnumUInt16();
        ushort startOffset = reader.ReadEnumUInt16();
        ushort fillOffset = reader.ReadEnumUInt16();
        ushort lineOffset = reader.ReadEnumUInt16();
        ushort endOffset = reader.ReadEnumUInt16();
        // Version 0 has no arrow offset, so zero here means no arrow record is read.
        ushort arrowOffset = 0;
        if (minorVersion == 2)
        {
            arrowOffset = reader.ReadEnumUInt16();
        }
        else if (minorVersion == 3)
        {
            arrowOffset = reader.ReadEnumUInt16();
            // Version 3 places an extra 32-bit field after the arrow offset; it is read and
            // discarded.
            reader.ReadUInt32();
        }
        else if (minorVersion != 0)
        {
            // Any other minor version, such as 1 or 4, throws RecordFormatException naming the
            // version.
            throw new RecordFormatException(string.Concat(ResourceStrings.GetString(-1865259364), minorVersion.ToString(), ResourceStrings.GetString(-1865259293)));
        }

        // Each offset goes to its sub-reader as read from the header, and zero marks that table as
        // absent.
        IndexMap start = startOffset == 0 ? null : IndexMap.uba(reader, startOffset);
        FillRecord fill = fillOffset == 0 ? null : FillRecord.bgcm(reader, fillOffset);
        DataTable2 line = lineOffset == 0 ? null : DataTable2.Read(reader, lineOffset);
        IndexMap end = endOffset == 0 ? null : IndexMap.uba(reader, endOffset);
        ShortArrayRecord arrow = arrowOffset == 0 ? null : ShortArrayRecord.Read(reader, arrowOffset);
        EffectRecord record = new EffectRecord();
        record.SetStartStyle(start);
        record.SetFillRecord(fill);
        record.SetLineRecord(line);
        record.SetEndStyle(end);
        record.SetArrowRecord(arrow);
        return record;
    }
}
