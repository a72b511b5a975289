/*
 * Writes a cmap table by passing the source font stream to cmapTable.Write together with a filter
 * over the subtable keys. The filter is an Action on a List, so it works by changing that list in
 * place.
 */
using System;
using System.Collections.Generic;
using GemBox.Drawing.Text.Fonts.TrueTypeOpen.IO;

namespace GemBox.Drawing.Text.Fonts.TrueTypeOpen.Tables;

internal sealed class cmapWriteOnlyTable : WriteOnlyTable
{
    private readonly cmapTable cmap;
    private readonly Action<List<cmapTable.SubtableKey>> subtableFilter;

    public cmapWriteOnlyTable(
        cmapTable cmap,
        Action<List<cmapTable.SubtableKey>> subtableFilter,
        TableRecord tableRecord,
        System.IO.Stream fontStream) : base(tableRecord, fontStream)
    {
        this.cmap = cmap;
        this.subtableFilter = subtableFilter;
    }

    internal override uint Write(TrueTypeOpenWriter writer, out uint? checkSum)
    {
        // The stream is moved to this table's offset before the call, so the write does not depend
        // on where earlier reads left the stream.
        this.fontStream.Position = this.tableRecord.offset;
        return this.cmap.Write(this.subtableFilter, this.fontStream, writer, out checkSum);
    }
}
