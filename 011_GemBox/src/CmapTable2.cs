/// <summary>
/// Holds a block header read once at creation and an initially empty dictionary of ulong keys to
/// BinaryRecord values. The constructor is private, so Create is the only way to build one; it
/// reads the header through BlockHeader.Read from the given offset, platform and encoding IDs,
/// length and accessor.
/// </summary>
internal sealed class CmapTable2 : BufferedSourceBase {
    internal readonly BlockHeader header;
    internal readonly System.Collections.Generic.IDictionary<ulong, BinaryRecord> mappings;
    private CmapTable2(FontSource source, BlockHeader header, System.Collections.Generic.IDictionary<ulong, BinaryRecord> mappings) : base(source) {
        this.header = header;
        this.mappings = mappings;
    }
    internal static CmapTable2 Create(FontSource source, uint offset, ushort platformId, ushort encodingId, uint length, StreamValueAccessor accessor) {
        return new CmapTable2(source, BlockHeader.Read(offset, platformId, encodingId, length, accessor), new System.Collections.Generic.Dictionary<ulong, BinaryRecord>());
    }
}
