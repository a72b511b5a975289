/// <summary>
/// VersionedChunk tagged 'cvt ' that always requests padding; Create returns a new instance typed
/// as BinaryRecord3.
/// </summary>
internal sealed class FontTableFactory : VersionedChunk {
    public FontTableFactory() { }

    internal static BinaryRecord3 Create() {
        return new FontTableFactory();
    }

    public override uint TagValue() {
        return 0x63767420u; // 'cvt '
    }

    protected override bool RequiresPadding() {
        return true;
    }
}
