/*
 * Palette record body made of a version, an entry count and an optional array of HeaderRecord
 * entries. It supports reading, writing, size calculation and a text description.
 */
#nullable enable

#region Using Directives

using System.IO;
using System.Text;

#endregion

[Layout(SizeIsVariable = true)]
internal sealed class WmfCreatePaletteRecord : StructureBase
{
    private short version;
    /// <summary>
    /// Read keeps this equal to the array length, but Write emits the array length instead. After
    /// SetEntries this count may be stale, and only Describe shows it.
    /// </summary>
    private short entryCount;
    private HeaderRecord[]? entries;

    public WmfCreatePaletteRecord(WmfRecordType recordType)
    {
        // Only META_CREATEPALETTE presets the version to 0x300; other types leave it 0.
        if (recordType == WmfRecordType.META_CREATEPALETTE)
        {
            SetVersion(0x300);
        }
    }
    
    /// <remarks>
    /// 
    /// This field MUST be set to 0x0300, which represents the WMF version number.
    /// 
    /// </remarks>
    public short GetVersion() 
    { 
        return version;
    }

    public void SetVersion(short value)
    {
        version = value;
    }

    public short GetEntryCount() 
    { 
        return entryCount;
    }

    public void SetEntryCount(short value)
    {
        entryCount = value;
    }

    public HeaderRecord[]? GetEntries()
    {
        return entries;
    }

    public void SetEntries(HeaderRecord[]? value)
    {
        entries = value;
    }
    
    /// <summary>
    /// Four header bytes plus 4 per entry: 3 entries give 16, and no array gives 4.
    /// </summary>
    public uint ComputeSize()
    {
        //  'Version' 2 + 'EntryCount' 2
        if (GetEntries() == null)
        {
            return 2 + 2;
        }

        return 4 + (uint)(GetEntries()!.Length * 4);
    }

    public override int GetSerializedBytesCount()
    {
        return (int)ComputeSize();
    }

    public override void Read(BinaryReader reader)
    {
        SetVersion(reader.ReadInt16());
        SetEntryCount(reader.ReadInt16());
			
        // A count of 0 gives an empty array; a negative count from the stream throws
        // OverflowException.
        SetEntries(new HeaderRecord[GetEntryCount()]);

        for (int i = 0; i < GetEntryCount(); i++)
        {
            GetEntries()![i] = new HeaderRecord();
            GetEntries()![i].Read(reader);
        }
    }

    public override void Write(BinaryWriter writer)
    {
        writer.Write(GetVersion());

        // A missing array is written as count 0, which matches the 4 bytes ComputeSize reports.
        if (GetEntries() == null)
        {
            writer.Write((short)0);
        }
        else
        {
            writer.Write((short)GetEntries()!.Length);

            foreach (HeaderRecord pe in GetEntries()!)
            {
                pe.Write(writer);
            }
        }
    }

    public override void Describe(StringBuilder sb)
    {
        base.Describe(sb);

        sb.AppendLine(ResourceStrings.ResolveString(1898319446) + GetVersion().ToString());
        sb.AppendLine(ResourceStrings.ResolveString(1898319429) + GetEntryCount().ToString());

        if (GetEntries() != null)
        {
            foreach (HeaderRecord p in GetEntries()!)
            {
                p.Describe(sb);
            }
        }
    }
}
