/// <summary>
/// Presents a PdfArray as a sequence of PostScriptNode items, wrapping each PdfValue on read and
/// mapping a node back to its Value for the array. The static constructor registers a factory that
/// wraps arrays, and each wrapper sets itself as its array's Wrapper, linking the two.
/// </summary>
internal sealed class ShapeWrapper : EnumerableView<PostScriptNode>
{
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly PdfArray source;

    static ShapeWrapper()
    {
        ObjectSource.Register(PdfObjectFactory.ForArray((PdfArray array) => new ShapeWrapper(array)));
    }

    private ShapeWrapper(PdfArray presentation) : base(null)
    {
        source = presentation;
        source.Wrapper = this;
    }

    internal override ObjectSource Source
    {
        get { return source; }
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override PdfArray GetSourceCore()
    {
        return source;
    }

    private protected override PostScriptNode CreateWrapper(PdfValue value)
    {
        return new PostScriptNode(value);
    }

    private protected override PdfValue GetNativeElement(PostScriptNode value)
    {
        return value.Value;
    }
}
