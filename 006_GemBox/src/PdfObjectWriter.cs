/// <summary>
/// Writes content operands into a MemoryStream and, when disposed, copies that stream into the
/// target DecodeContext2. Flate compression is added when the data exceeds the settings' buffer
/// size and the target has no filters yet. Numbers, names and arrays are written, other operand
/// kinds are skipped, and token and stream-object writes throw NotSupportedException. The
/// needsSeparator flag inserts a space between items, but only when the settings enable it.
/// </summary>
internal sealed class PdfObjectWriter : ObjectWriterBase {
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly ScanSettings settings;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private bool needsSeparator;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private DecodeContext2 target;
    public PdfObjectWriter(DecodeContext2 target, System.IO.MemoryStream stream, ScanSettings settings) : base(new StreamWrapper(stream, false), settings) {
        this.target = target;
        this.settings = settings;
    }
    public void WriteItem(ContentItem item) {
        WriteOperand(item.Operand);
    }
    private void WriteOperand(Operand operand) {
        // The separator check runs before every operand, including kinds that are then skipped.
        WriteSeparator();
        switch (operand.Kind()) {
            default:
                return;
            case PdfObjectType.Number:
                WriteNumber((NumericObject)operand);
                // No separator is written before the operand that follows a number, while a name
                // always asks for one.
                needsSeparator = false;
                return;
            case PdfObjectType.Name:
                WriteName((Utf8Sequence)operand);
                needsSeparator = true;
                return;
            case PdfObjectType.Array:
                WriteArray((PdfArray)operand);
                return;
        }
    }
    private void WriteSeparator() {
        if (settings.GetEnabled() && needsSeparator) {
            WriteSpace();
        }
    }
    private void WriteName(Utf8Sequence name) {
        // Writes the name marker, then the raw bytes from the segment's start index up to but not
        // including its end.
        WriteNameMarker();
        ByteSlice segment = name.GetSegment();
        for (int i = segment.start; i < segment.end; i++) {
            WriteByte(segment.data[i]);
        }
    }
    private void WriteArray(PdfArray array) {
        BeginContainer(array);
        // The opening byte is followed by setting the flag to true, so when spacing is enabled the
        // first element is preceded by a space.
        WriteByte(123);
        needsSeparator = true;
        for (int i = 0; i < array.Count; i++) {
            WriteOperand(array[i]);
        }
        // Forcing the flag to true means a space comes before the closing byte, even when the last
        // element was a number.
        needsSeparator = true;
        WriteSeparator();
        WriteByte(125);
    }
    protected override void Dispose3(bool disposing) {
        // The data is copied to the target only on the first disposal, and the base class disposal
        // always runs after it.
        if (!IsDisposed()) {
            WriteCompressedStream(GetStream(), target, settings.GetBufferSize());
            GetStream().Dispose();
        }
        base.Dispose3(disposing);
    }
    protected override void WriteToken(ContentToken token) {
        throw new System.NotSupportedException();
    }
    protected override void WriteStreamObject(DecodeContext2 stream) {
        throw new System.NotSupportedException();
    }
    protected override void BeginContainer(ContainerObject container) {
    }
    internal static void WriteCompressedStream(System.IO.Stream source, DecodeContext2 target, int threshold) {
        // For example, 5000 bytes with a threshold of 4096 and no filters adds FlateDecode. A
        // target that already has filters keeps them, and nothing is added.
        if (source.Length > threshold && target.GetFilters().Count == 0) {
            target.GetFilters().Add(FilterName.FlateDecode);
        }
        // Rewinds the source, because writing leaves its position at the end.
        source.Position = 0L;
        using (System.IO.Stream output = target.OpenStream(FileAccessMode.Write, DataKind.Decoded, StreamOptions.Default)) {
            source.CopyTo(output);
        }
        // Clears the decoded length once the copy is complete.
        target.SetDecodedLength(null);
    }
}
