/// <summary>
/// Wraps a stream and parses it into an OpenTypeFont only when first asked, then caches the result
/// for later calls.
/// </summary>
internal sealed class LazyDocumentReader : StreamWrapper3 {
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    private OpenTypeFont document;
    internal LazyDocumentReader(System.IO.Stream stream) : base(stream) {
    }
    public OpenTypeFont GetDocument() {
        if (document == null) {
            // Rewinds before copying so the whole stream is parsed even if it was read earlier,
            // which requires a seekable stream. Later calls return the cached document without
            // touching the stream again.
            GetStream().Position = 0;
            // The loader gets an in-memory copy of the bytes, so it never shares a position with
            // the wrapped stream. The cast throws if the loader returns another type.
            document = (OpenTypeFont) MetadataLoader.Load(new LazyDocumentReader.InMemoryStreamSource(StreamExtensions5.ToByteArray(GetStream())));
        }
        return document;
    }
    sealed class InMemoryStreamSource : StreamSource2 {
        readonly byte[] data;
        public InMemoryStreamSource(byte[] data) {
            this.data = data;
        }
        internal override string GetName() {
            return StringTable.GetLabel(-535605377);
        }
        internal override System.IO.Stream OpenStream() {
            // Each call opens a fresh MemoryStream over the same bytes, starting at position zero.
            return new System.IO.MemoryStream(data);
        }
        internal override System.Uri GetUri() {
            throw new System.NotSupportedException();
        }
        internal override System.DateTime GetLastModified() {
            throw new System.NotSupportedException();
        }
    }
}
