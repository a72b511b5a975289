/// <summary>
/// Drives the writing of one content part held by a ContentWriter. The content is read from the
/// source, either as a stream or as a byte array, and handed to the subclass's abstract stream
/// overload. The subclass's GetValue result is then passed back to the source through aioi. When
/// IsEncrypted returns true, the source bytes are first fed through the entry that CreateEncryptor
/// returns for the source, and its avvq output is used instead.
/// </summary>
internal abstract class ContentWriter4 {
    private readonly ContentWriter source;

    private readonly ContentWriter fallback;

    public ContentWriter GetSource() {
        return source;
    }

    protected abstract PackageLoaderBase CreateEncryptor();

    protected virtual bool IsEncrypted() {
        return false;
    }

    public virtual ContentWriter GetFallback() {
        return fallback;
    }

    protected abstract void WriteContent(System.IO.Stream stream);

    public void WriteContent() {
        using (System.IO.Stream a = OpenContentStream()) {
            WriteContent(a);
        }
        object obj = GetValue();
        GetSource().aioi(obj);
    }

    public void WriteAll() {
        WriteContent(ReadContentBytes());
        object obj = GetValue();
        GetSource().aioi(obj);
    }

    protected virtual void WriteContent(byte[] data) {
        // Wraps the bytes without copying them; the stream is read-only, but its buffer is
        // publicly visible.
        WriteContent(new System.IO.MemoryStream(data, 0, data.Length, false, true));
    }

    private System.IO.Stream OpenContentStream() {
        if (IsEncrypted()) {
            PartContent obj = CreateEncryptor().GetEntry(GetSource());
            obj.avvt(GetSource().__na5523173bba73dabab7a7893());
            byte[] data = obj.avvq();
            return new System.IO.MemoryStream(data, 0, data.Length, false, true);
        }
        return GetSource().aioj();
    }

    private byte[] ReadContentBytes() {
        if (IsEncrypted()) {
            PartContent obj = CreateEncryptor().GetEntry(GetSource());
            obj.avvt(GetSource().__na5523173bba73dabab7a7893());
            return obj.avvq();
        }
        return GetSource().__na5523173bba73dabab7a7893();
    }

    public abstract object GetValue();

    internal ContentWriter4(ContentWriter component) {
        source = component;
    }
}
