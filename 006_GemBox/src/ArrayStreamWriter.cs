/// <summary>
/// Writes an array of items to a stream by handing the body to an item writer. The context and
/// stream come from the base class, and WriteBody positions the stream before delegating.
/// </summary>
internal sealed class ArrayStreamWriter : StreamWriterBase {
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly dje_zTPCBQK2CADQZ63WSYASQXVZ5CNV3X75KYE2A3EA5G7S2BSRT2MPMF_ejd itemWriter;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly System.Array items;

    public ArrayStreamWriter(dje_zTPCBQK2CADQZ63WSYASQXVZ5CNV3X75KYE2A3EA5G7S2BSRT2MPMF_ejd itemWriter, System.Array items, WriteContext context, System.IO.Stream stream) : base(context, stream) {
        this.itemWriter = itemWriter;
        this.items = items;
    }

    internal override uint WriteBody(OffsetWriter2 writer, out uint? length) {
        // The stream is moved to a position taken from the context before every body write. The
        // item writer's uint result and reported length are passed back unchanged.
        xyg.Position = (long)xyf.ahkc;
        return itemWriter.__nb26ac5cf850e6fb17310c639(items, xyg, writer, out length);
    }
}
