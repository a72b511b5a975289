/*
 * Writes a glyf table by passing the source font stream and an offsets array to glyfTable.Write.
 * The array is typed only as System.Array, so its element type is set by whoever builds this
 * object.
 */
using System;
using GemBox.Drawing.Text.Fonts.TrueTypeOpen.IO;

namespace GemBox.Drawing.Text.Fonts.TrueTypeOpen.Tables;

internal sealed class glyfWriteOnlyTable : WriteOnlyTable
{
    private readonly glyfTable glyf;
    private readonly Array offsets;

    public glyfWriteOnlyTable(
        glyfTable glyf,
        Array offsets,
        TableRecord tableRecord,
        System.IO.Stream fontStream) : base(tableRecord, fontStream)
    {
        this.glyf = glyf;
        this.offsets = offsets;
    }

    internal override uint Write(TrueTypeOpenWriter writer, out uint? checkSum)
    {
        // The stream is moved to this table's recorded offset before the call, so the write starts
        // at this table's data and not where earlier reads stopped.
        this.fontStream.Position = this.tableRecord.offset;
        return this.glyf.Write(this.offsets, this.fontStream, writer, out checkSum);
    }
}
