/*
 * Parses and re-serializes a fixed binary record made of a 32-bit version, a 16-bit count and,
 * only when the version equals 0x00010000, thirteen more 16-bit values. WriteContents fills the
 * fields from a RecordReader, and ReadContents writes them to an OffsetWriter2 in the same order
 * and reports the byte length. Both methods must keep the same field order for a round trip to
 * reproduce the input. Subset returns a shallow clone without looking at the glyph set, and
 * CollectGlyphs adds nothing.
 */
using System.Collections.Generic;
using System.Diagnostics;

internal sealed class ExtendedPropertiesRecord : BinaryRecord3
{
    /// <summary>
    /// Decides the layout: only 0x00010000 carries the thirteen extra values; any other version
    /// carries just version and leadCount.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private int version;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal ushort leadCount;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private ushort maxPoints;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private ushort maxContours;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private ushort maxCompositePoints;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private ushort maxCompositeContours;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private ushort maxZones;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private ushort maxTwilightPoints;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private ushort maxStorage;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private ushort maxFunctionDefs;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private ushort maxInstructionDefs;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private ushort maxStackElements;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private ushort maxSizeOfInstructions;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private ushort maxComponentElements;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private ushort maxComponentDepth;

    public ExtendedPropertiesRecord()
    {
    }

    /// <summary>
    /// Returns a record whose fields stay zero until WriteContents fills them.
    /// </summary>
    internal static BinaryRecord3 Create()
    {
        return new ExtendedPropertiesRecord();
    }

    [global::System.Runtime.CompilerServices.SpecialName]
    public override uint TagValue() => 0x6D617870;

    [global::System.Runtime.CompilerServices.SpecialName]
    protected override bool RequiresPadding() => true;

    /// <summary>
    /// Reads in declaration order; for any version other than 0x00010000, the thirteen values are
    /// not read and keep whatever they held, zero on a fresh record.
    /// </summary>
    internal override void WriteContents(RecordReader stream, uint length)
    {
        version = stream.ReadInt32();
        leadCount = stream.ReadUInt16();

        if (version == 0x00010000)
        {
            maxPoints = stream.ReadUInt16();
            maxContours = stream.ReadUInt16();
            maxCompositePoints = stream.ReadUInt16();

            maxCompositeContours = stream.ReadUInt16();
            maxZones = stream.ReadUInt16();
            maxTwilightPoints = stream.ReadUInt16();

            maxStorage = stream.ReadUInt16();
            maxFunctionDefs = stream.ReadUInt16();
            maxInstructionDefs = stream.ReadUInt16();

            maxStackElements = stream.ReadUInt16();
            maxSizeOfInstructions = stream.ReadUInt16();
            maxComponentElements = stream.ReadUInt16();

            maxComponentDepth = stream.ReadUInt16();
        }
    }

    /// <summary>
    /// Sizes the output before writing: 6 bytes for the 4-byte version plus the 2-byte count, then
    /// 26 more (13 values × 2 bytes) for version 0x00010000, so the returned length is 6 or 32.
    /// </summary>
    internal override uint ReadContents(OffsetWriter2 stream, out uint? dataAttributes)
    {
        stream.SetLength(6);

        stream.WriteSignedCount(version);
        stream.WriteUInt16(leadCount);

        // Must test the same version constant as WriteContents, or the written length would not
        // match the bytes that were read.
        if (version == 0x00010000)
        {
            stream.SetLength(stream.GetLength() + 26);
            stream.WriteUInt16(maxPoints);
            stream.WriteUInt16(maxContours);
            stream.WriteUInt16(maxCompositePoints);

            stream.WriteUInt16(maxCompositeContours);
            stream.WriteUInt16(maxZones);
            stream.WriteUInt16(maxTwilightPoints);

            stream.WriteUInt16(maxStorage);
            stream.WriteUInt16(maxFunctionDefs);
            stream.WriteUInt16(maxInstructionDefs);

            stream.WriteUInt16(maxStackElements);
            stream.WriteUInt16(maxSizeOfInstructions);
            stream.WriteUInt16(maxComponentElements);

            stream.WriteUInt16(maxComponentDepth);
        }

        // No attribute value is produced for this record.
        dataAttributes = null;

        return stream.GetLength();
    }

    /// <summary>
    /// The set is ignored; the CloneShallow result is returned unchanged.
    /// </summary>
    internal override BinaryRecord3 Subset(ICollection<ushort> set)
    {
        var clone = CloneShallow();
        return clone;
    }

    internal override void CollectGlyphs(BinaryRecord3 iccData, ICollection<ushort> set)
    {
    }
}
