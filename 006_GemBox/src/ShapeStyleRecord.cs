/*
 * A fixed-layout binary record. WriteContents fills its fields by reading them from a RecordReader
 * in one set order, and ReadContents writes them back in that same order to an OffsetWriter2 and
 * returns the resulting length. Four values in the middle are skipped on input and written as
 * zeros, so a round trip does not keep them. Subset and CollectGlyphs do not depend on their
 * filter.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;

internal sealed class ShapeStyleRecord : BinaryRecord3
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private UInt16 majorVersion;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private UInt16 minorVersion;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal Int16 boundsLeft;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal Int16 boundsTop;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal Int16 boundsRight;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal UInt16 boundsBottom;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private Int16 minLeftSideBearing;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private Int16 minRightSideBearing;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private Int16 xMaxExtent;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private Int16 caretSlopeRise;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private Int16 caretSlopeRun;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private Int16 caretOffset;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private Int16 metricDataFormat;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal UInt16 trailingFlags;

    public ShapeStyleRecord()
    {
    }

    /// <summary>
    /// Returns a new record with every field zero; values arrive only through WriteContents.
    /// </summary>
    internal static BinaryRecord3 Create()
    {
        return new ShapeStyleRecord();
    }

    [SpecialName]
    public override UInt32 TagValue()
    {
        return 1751672161u;
    }

    [SpecialName]
    protected override Boolean RequiresPadding()
    {
        return true;
    }

    /// <summary>
    /// Fields must be read in exactly this order because ReadContents writes them back in the same
    /// order; fbt is not used. Bounds, bearings and extent go through the Alt readers, while the
    /// rest use the plain ones, and each writer call below mirrors its matching reader.
    /// </summary>
    internal override void WriteContents(RecordReader reader, UInt32 fbt)
    {
        this.majorVersion = reader.ReadUInt16();
        this.minorVersion = reader.ReadUInt16();
        this.boundsLeft = reader.ReadInt16Alt();
        this.boundsTop = reader.ReadInt16Alt();
        this.boundsRight = reader.ReadInt16Alt();
        this.boundsBottom = reader.ReadUInt16Alt();
        this.minLeftSideBearing = reader.ReadInt16Alt();
        this.minRightSideBearing = reader.ReadInt16Alt();
        this.xMaxExtent = reader.ReadInt16Alt();
        this.caretSlopeRise = reader.ReadInt16();
        this.caretSlopeRun = reader.ReadInt16();
        this.caretOffset = reader.ReadInt16();
        // These four values are read only to move the reader forward. They are not stored, so
        // ReadContents writes zeros in their place.
        reader.ReadInt16();
        reader.ReadInt16();
        reader.ReadInt16();
        reader.ReadInt16();
        this.metricDataFormat = reader.ReadInt16();
        this.trailingFlags = reader.ReadUInt16();
    }

    internal override UInt32 ReadContents(OffsetWriter2 writer, out UInt32? outVersion)
    {
        // 36 equals eighteen two-byte values, the number written below. outVersion is always null,
        // and the return value is the writer's length after writing.
        writer.SetLength(36u);
        writer.WriteUInt16(this.majorVersion);
        writer.WriteUInt16(this.minorVersion);
        writer.WriteInt16Alt(this.boundsLeft);
        writer.WriteInt16Alt(this.boundsTop);
        writer.WriteInt16Alt(this.boundsRight);
        writer.WriteUInt16Alt(this.boundsBottom);
        writer.WriteInt16Alt(this.minLeftSideBearing);
        writer.WriteInt16Alt(this.minRightSideBearing);
        writer.WriteInt16Alt(this.xMaxExtent);
        writer.WriteInt16(this.caretSlopeRise);
        writer.WriteInt16(this.caretSlopeRun);
        writer.WriteInt16(this.caretOffset);
        writer.WriteInt16(0);
        writer.WriteInt16(0);
        writer.WriteInt16(0);
        writer.WriteInt16(0);
        writer.WriteInt16(this.metricDataFormat);
        writer.WriteUInt16(this.trailingFlags);
        outVersion = null;
        return writer.GetLength();
    }

    /// <summary>
    /// Ignores the filter and returns CloneShallow, so the result carries the same field values.
    /// </summary>
    internal override BinaryRecord3 Subset(ICollection<UInt16> propertiesFilter)
    {
        return this.CloneShallow();
    }

    /// <summary>
    /// Adds nothing for this record; both arguments are ignored.
    /// </summary>
    internal override void CollectGlyphs(BinaryRecord3 record, ICollection<UInt16> propertiesFilter)
    {
    }
}
