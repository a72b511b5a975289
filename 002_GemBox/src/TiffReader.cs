/*
 * Reads TIFF directories from a byte array. It checks the byte order and the 42 marker, reads the
 * first directory, then reads an optional second directory and keeps two of its tag values.
 * Pending sections are read and the sections are finalized last.
 */
#nullable enable

#region Using Directives

using System;
using System.Collections.Generic;
using System.IO;

#endregion

internal sealed class TiffReader : BinaryStreamReaderBase
{
    public TiffReader(byte[] data) : this(data, null)
    {}

    public TiffReader(byte[] data, MemoryPoolBase? pool)
        : base(new MemoryStream(data ?? throw new ArgumentNullException(ResourceStrings.ResolveString(1898411684))), pool)
    {}

    public List<Cloneable> ReadDirectories()
    {
        List<Cloneable> sections = new List<Cloneable>();

        // 0x4949 selects little-endian; any other value sets big-endian before the marker is read.
        SetBigEndian(ReadUInt16() != 0x4949);

        // A wrong marker returns the empty list instead of throwing.
        if (ReadUInt16() != 42)
        {
            return sections;
        }

        uint firstOffset = ReadUInt32();
        ReadSection(sections, firstOffset);

        // TIFF stores the next directory's offset right after a directory's entries.
        uint nextOffset = ReadUInt32();
        ReadExtensionSection(nextOffset);

        ReadPendingSections(sections);
        FinalizeSections(sections);

        return sections;
    }

    private void ReadExtensionSection(uint offset)
    {
        if (offset == 0u)
        {
            return;
        }

        List<Cloneable> entries = new List<Cloneable>();
        ReadSection(entries, offset);

        foreach (BaseValue entry in entries)
        {
            if (entry == EnumType.SecondaryTag())
            {
                SetSecondaryValue(((UInt32Value)entry).GetValue());
            }
            else if (entry == EnumType.PrimaryTag())
            {
                SetPrimaryValue(((UInt32Value)entry).GetValue());
            }
        }
    }
}
