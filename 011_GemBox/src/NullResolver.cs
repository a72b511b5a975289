/// <summary>
/// Implements ValueWriterBase as a resolver that never finds anything: every TryGetIndex override
/// reports index -1 and false, both image lookups report null and false, and WrapSink hands the
/// sink back unchanged. Callers that branch on these boolean results therefore always take their
/// not-found path.
/// </summary>
internal sealed class NullResolver : ValueWriterBase {
    public NullResolver() {
    }
    public override bool TryGetIndex(FontDescriptor value, out int index) {
        index = -1;
        return false;
    }
    public override bool TryGetIndex(IOutputTarget.Entry value, out int index) {
        index = -1;
        return false;
    }
    public override bool TryGetIndex(ColorStop[] value, out int index) {
        index = -1;
        return false;
    }
    public override bool TryGetIndex(DrawableSource value, out int index) {
        index = -1;
        return false;
    }
    public override bool TryGetIndex(BackgroundType value, out int index) {
        index = -1;
        return false;
    }
    public override bool TryGetIndex(Bounds value, out int index) {
        index = -1;
        return false;
    }
    public override bool TryGetIndex(CharBuffer<byte> value, out int index) {
        index = -1;
        return false;
    }
    public override bool TryResolveObject(object value, out EmbeddedImage2 image) {
        image = null;
        return false;
    }
    /// <summary>
    /// The NotNullWhen(true) contract holds trivially because this method never returns true.
    /// </summary>
    public override bool TryResolve(object value, PageSize size, ReportState state, [System.Diagnostics.CodeAnalysis.NotNullWhen(true)] out EmbeddedImage2 image) {
        image = null;
        return false;
    }
    /// <summary>
    /// No wrapper is added, so writes go straight to the given sink.
    /// </summary>
    public override IOutputSink WrapSink(IOutputSink sink) {
        return sink;
    }
}
