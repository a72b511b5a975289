/// <summary>
/// Keeps one segment, chosen when WriteData runs. Versions above GetSupportedVersion, which is 9452
/// unless overridden, get an ObjectStreamSegment built from the extension and tag; other versions
/// get a TableBlob read from the reader, with a flag set for two specific tag values. BuildTable
/// writes that segment, so WriteData must run first. CreateSubset returns CloneWithoutExtensions,
/// and SubsetGlyphs does nothing.
/// </summary>
internal abstract class VersionedSegment : FontTable
{
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    private dwi segment;
    protected VersionedSegment() {
    }

    protected virtual uint GetSupportedVersion() {
        return 9452U;
    }

    internal sealed override uint __nbad95373048590a0ee6b6143() {
        return GetSupportedVersion();
    }

    internal sealed override void WriteData(FieldReader reader, uint version) {
        VersionedSegment target = this;
        dwi created;
        if (version > GetSupportedVersion()) {
            ObjectStreamSegment streamSegment = ObjectStreamSegment.Create(GetExtension().rgr(), GetTag());
            created = streamSegment;
        } else {
            created = TableBlob.Create(reader, version, GetTag() == 1751474532U || GetTag() == 1651008868U);
        }

        target.segment = created;
    }

    internal sealed override uint BuildTable(PackedWriter writer, out uint? checksum) {
        return segment.WriteTo(writer, out checksum);
    }

    internal sealed override FontTable CreateSubset(System.Collections.Generic.ICollection<ushort> glyphs) {
        return CloneWithoutExtensions();
    }

    internal sealed override void SubsetGlyphs(FontTable table, System.Collections.Generic.ICollection<ushort> glyphs) {
    }
}
