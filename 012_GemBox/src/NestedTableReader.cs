/*
 * Parses a two-level offset table into blocks of keyed ushort arrays plus one trailing Record.
 * Every offset is measured from a known base position, not from the reader's current position.
 * ReadTables reads the top-level offset list, seeks to each block, reads that block's entry
 * offsets relative to the block start, and then seeks to each entry in turn. Pooled offset buffers
 * are released in finally blocks, even when a read throws.
 */
using System.Diagnostics;
using System.IO;

internal sealed class NestedTableReader : Asset
{
    private readonly TableBlock[] _enties;
    private readonly Record _formatExif;

    private NestedTableReader(TableBlock[] enties, Record formatExif, ColorMapperOptions bufferManager) : base(bufferManager)
    {
        _enties = enties;
        _formatExif = formatExif;
    }

    public static NestedTableReader ReadTables(BigEndianReader reader, long position, ColorMapperOptions bufferManager)
    {
        // The first field is the distance from position to the trailing Record, read before the
        // block count and offset list that follow it.
        var layerIdCount = reader.ReadOffset16();
        var layerIdOffsetCount = reader.ReadUInt16();
        var layerIdOffsets = new PooledBuffer4<ushort>(layerIdOffsetCount);

        try
        {
            var layerIdOffsetsSpan = layerIdOffsets.GetSpan();
            reader.ReadUInt16Array(layerIdOffsetsSpan);

            var enties = new TableBlock[layerIdOffsetCount];

            for (var i = 0; i < enties.Length; i++)
            {
                // Block offsets are relative to the table start passed in as position, not to
                // where the reader currently is.
                var layerIdPosition = position + layerIdOffsetsSpan[i];
                reader.Seek(layerIdPosition, SeekOrigin.Begin);

                var actionIdCount = reader.ReadUInt16();
                var actionIdOffsets = new PooledBuffer4<ushort>(actionIdCount);

                try
                {
                    var actionIdOffsetsSpan = actionIdOffsets.GetSpan();
                    reader.ReadUInt16Array(actionIdOffsetsSpan);

                    var svgIds = new TableEntry[actionIdCount];

                    for (var j = 0; j < svgIds.Length; j++)
                    {
                        // Entry offsets are relative to their own block's start, so the block
                        // position is added back.
                        reader.Seek(layerIdPosition + actionIdOffsetsSpan[j], SeekOrigin.Begin);

                        var svgId = reader.ReadUInt16();

                        var next = reader.ReadUInt16();
                        // Reads one fewer value than the stored number: a stored 3 yields 2 path
                        // values.
                        var path = reader.ReadUInt16Array(next - 1);

                        svgIds[j] = new TableEntry(svgId, path);
                    }

                    enties[i] = new TableBlock(svgIds);
                }

                finally
                {
                    actionIdOffsets.Dispose();
                }
            }

            // The Record is read last, after all the seeks, so the reader ends wherever the Record
            // leaves it.
            var formatExif = Record.ReadRecord(reader, position + layerIdCount);

            return new NestedTableReader(enties, formatExif, bufferManager);
        }

        finally
        {
            layerIdOffsets.Dispose();
        }
    }

    /// <summary>
    /// One parsed entry: the key read first and the ushort values that follow it.
    /// </summary>
    internal readonly struct TableEntry
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly ushort _svgId;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly ushort[] _path;

        public TableEntry(ushort svgId, ushort[] path)
        {
            this._svgId = svgId;
            this._path = path;
        }

        public ushort GetKey() => _svgId;

        public ushort[] GetValues() => _path;
    }

    /// <summary>
    /// All entries of one block, in the order of that block's offset list.
    /// </summary>
    internal readonly struct TableBlock
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly TableEntry[] _svgIds;

        public TableBlock(TableEntry[] svgIds)
        {
            this._svgIds = svgIds;
        }

        public TableEntry[] GetEntries() => _svgIds;
    }
}
