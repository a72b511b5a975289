/// <summary>
/// Storage entry marked STGTY_ROOT that owns a ChunkConsumer. Its override passes that consumer's
/// chunks to a StreamChunkWriter, runs it, and records the writer's handle and length through avpu
/// and avpw.
/// </summary>
internal sealed class RootStorage : inf
{
    private ChunkConsumer chunkConsumer = new ChunkConsumer();
    internal RootStorage(RenderContext context) : base("AA_opentype_cff", context)
    {
        avpg(ColorModel2.STGTY_ROOT);
        avpa(0);
    }
    internal ChunkConsumer GetDirectory() => chunkConsumer;
    internal override void __na4c74ce4b56d4b642d9e29ee()
    {
        var writer = new StreamChunkWriter(chunkConsumer.bkth(), bfln().kvo(), bfln().kvn().bvsk(), bfln().kvq());
        writer.Process();
        avpu(writer.GetHandle());
        avpw(writer.GetLength());
    }
}
