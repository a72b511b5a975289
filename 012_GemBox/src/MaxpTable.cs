/*
 * Reads and writes a font table made of a 32-bit version, a 16-bit glyph count and, only when the
 * version is 65536, thirteen more 16-bit limits. ReadData fills the fields from a BinaryCursor,
 * and WriteData emits them in the same fixed order, so the two stay symmetric. numGlyphs is the
 * only field visible outside the class. Subsetting is allowed, and CreateSubset hands its work to
 * qzq.
 */
using System.Collections.Generic;
using System.Diagnostics;

internal sealed class MaxpTable : FontTable {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private int version;
    /// <summary>
    /// Glyph count, read and written for every version, unlike the limits below.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal ushort numGlyphs;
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

    public MaxpTable() {
    }

    /// <summary>
    /// Returns an empty table whose fields all stay zero until ReadData fills them.
    /// </summary>
    internal static FontTable Create() => new MaxpTable();

    /// <summary>
    /// The table tag is given as a single packed unsigned integer.
    /// </summary>
    public override uint GetTag() => 1835104368;

    protected override bool CanSubset() => true;

    /// <summary>
    /// Consumes 6 bytes, or 32 when the version is 65536; for any other version the limit fields
    /// keep their previous values.
    /// </summary>
    internal override void ReadData(BinaryCursor reader, uint length) {
        version = reader.ReadInt32Raw();
        numGlyphs = reader.ReadUInt16();
        // The thirteen limits follow in this exact order, and WriteData repeats that order, so
        // reordering one side corrupts round trips.
        if (version == 65536) {
            maxPoints = reader.ReadUInt16();
            maxContours = reader.ReadUInt16();
            maxCompositePoints = reader.ReadUInt16();
            maxCompositeContours = reader.ReadUInt16();
            maxZones = reader.ReadUInt16();
            maxTwilightPoints = reader.ReadUInt16();
            maxStorage = reader.ReadUInt16();
            maxFunctionDefs = reader.ReadUInt16();
            maxInstructionDefs = reader.ReadUInt16();
            maxStackElements = reader.ReadUInt16();
            maxSizeOfInstructions = reader.ReadUInt16();
            maxComponentElements = reader.ReadUInt16();
            maxComponentDepth = reader.ReadUInt16();
        }
    }

    internal override uint WriteData(ValueAccessor writer, out uint? checksum) {
        // 4 bytes for the version plus 2 for numGlyphs.
        writer.SetSize(6u);
        writer.Write3(version);
        writer.Write(numGlyphs);
        if (version == 65536) {
            // Grows by 26 bytes, two for each of the thirteen limits, giving 32 in total.
            writer.SetSize(writer.GetSize() + 26u);
            writer.Write(maxPoints);
            writer.Write(maxContours);
            writer.Write(maxCompositePoints);
            writer.Write(maxCompositeContours);
            writer.Write(maxZones);
            writer.Write(maxTwilightPoints);
            writer.Write(maxStorage);
            writer.Write(maxFunctionDefs);
            writer.Write(maxInstructionDefs);
            writer.Write(maxStackElements);
            writer.Write(maxSizeOfInstructions);
            writer.Write(maxComponentElements);
            writer.Write(maxComponentDepth);
        }
        // No checksum is computed here, so null is reported, and the return value is the final
        // table size in bytes.
        checksum = default(uint?);
        return writer.GetSize();
    }

    internal override FontTable CreateSubset(ICollection<ushort> glyphs) => qzq();

    internal override void MergeSubset(FontTable source, ICollection<ushort> glyphs) {
    }
}
