/// <summary>
/// Holds three small types. The first disposes its held resource, if it is not null, by casting it
/// to IDisposable. The second is a named node that visitors dispatch to, with zero weight and
/// constant availability. The third fills its span by reading from the source as a Stream.
/// </summary>
internal abstract class ResourceBase<T> : ResourceOwnerBase<T> where T : unmanaged, IBlittableValue<T> {
    protected ResourceBase(PixelBuffer<T> v1, BufferAllocator v2, PaintContext v3, ResourceFlags v4) : base(v1, v2, v3, v4) { }
    protected override void Dispose2(bool v1) {
        ((System.IDisposable)Resource)?.Dispose();
    }
}

internal sealed class NamedNode : NamedNodeBase {
    public NamedNode(string v1, TokenSpan v2 = null) {
        Name = v1;
        SetSpan(v2);
    }
    public string GetName() {
        return Name;
    }
    public override NodeVisitor.Result Accept(NodeVisitor v1) {
        return v1.VisitNamedNode(this);
    }
    public override void Accept(NodeVisitor v1, NodeContext v2) {
        v1.AppendNamedNode(v2, this);
    }
    public override double Weight(NodeVisitor v1) {
        return 0d;
    }
    public override bool IsAvailable(EvaluationContext v1) {
        return true;
    }
}

internal sealed class StreamBuffer : StreamBufferBase {
    public StreamBuffer(BufferAllocator a, int b, int c) : base(a, b, c, BufferOptions.None) { }
    protected override void FillBuffer(StreamSource v1, int v2, int v3, System.Span<byte> v4) {
        // Reads at most v2 bytes, capped at the span length: a 4096-byte span with v2 = 100 reads
        // 100 bytes.
        StreamHelper.ReadBlock((System.IO.Stream)v1, v4, 0, System.Math.Min(v4.Length, v2));
    }
    protected override void Dispose(bool v1) { }
}
