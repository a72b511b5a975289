/*
 * Reads and writes a variable-size block: three 16-bit fields (entry count, flags, format), a
 * payload of four bytes per entry, and a closing 16-bit copy of the entry count. Read rejects a
 * block whose closing count differs from the leading one.
 */
using System;
using System.IO;
using System.Text;

[Layout(SizeIsVariable = true)]
sealed class EntryBlock : StructureBase
{
    UInt16 entryCount;
    UInt16 flags;
    UInt16 format;

    byte[] payload;

    public EntryBlock()
    {
    }

    public UInt16 GetEntryCount()
    {
        return (entryCount);
    }

    public void SetEntryCount(UInt16 value)
    {
        entryCount = value;
    }

    public UInt16 GetFlags()
    {
        return (flags);
    }

    public void SetFlags(UInt16 value)
    {
        flags = value;
    }

    public UInt16 GetFormat()
    {
        return (format);
    }

    public void SetFormat(UInt16 value)
    {
        format = value;
    }

    public byte[] GetPayload()
    {
        return (payload);
    }

    public void SetPayload(byte[] value)
    {
        payload = value;
    }

    public override int __n88a7188abeaf9d236c756bd1()
    {
        // The size is the four 16-bit values (8 bytes) plus the payload. Three entries with a
        // 12-byte payload give 20, and a null payload counts as 0.
        return (8 + (GetPayload() != null ? GetPayload().Length : 0));
    }

    public override void Read(BinaryReader reader)
    {
        SetEntryCount(reader.ReadUInt16());
        SetFlags(reader.ReadUInt16());
        SetFormat(reader.ReadUInt16());
        // The payload length comes from the count just read: a count of 3 reads 12 bytes.
        SetPayload(reader.ReadBytes(4 * GetEntryCount()));

        UInt16 trailer = reader.ReadUInt16();
        // A trailer that differs from the leading count throws InvalidFormatException.
        if (GetEntryCount() != trailer) throw new InvalidFormatException(ResourceStrings.ResolveString(1898319833));
    }

    public override void Write(BinaryWriter writer)
    {
        writer.Write(GetEntryCount());
        writer.Write(GetFlags());
        writer.Write(GetFormat());
        // The payload must be non-null here. It should stay at four bytes per entry, or Read will
        // not parse the written block back.
        writer.Write(GetPayload());
        // The trailer is written from the current entry count, so it always matches the leading
        // count.
        writer.Write(GetEntryCount());
    }

    public override void Describe(StringBuilder buffer)
    {
        base.Describe(buffer);
        buffer.AppendLine(ResourceStrings.ResolveString(1898318871) + GetEntryCount());
        buffer.AppendLine(ResourceStrings.ResolveString(1898319524) + GetFlags());
        buffer.AppendLine(ResourceStrings.ResolveString(1898319560) + GetFormat());
        buffer.AppendLine(ResourceStrings.ResolveString(1898318854) + TextEncodings.afem(GetPayload()));
        buffer.AppendLine(ResourceStrings.ResolveString(1898318897) + GetEntryCount());
    }
}
