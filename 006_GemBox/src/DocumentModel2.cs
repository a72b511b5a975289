/*
 * A top-level document node that keeps its own metadata dictionary, child elements and page size,
 * and saves itself by handing them to a DocumentModel4. A width or height of zero counts as unset.
 * The getters then fall back to the first child's size, or to the object from ObjectFactory.cthp()
 * when there are no children.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;

internal sealed partial class DocumentModel2 : FontCollection
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly DictionaryWrapper2 metadata;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly ElementCollection2 children;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal readonly DocumentModel4 Writer;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private double width;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private double height;

    internal DocumentModel2() : base(ObjectHeader.aqri, -1, new List<LocalizedNamedItem>())
    {
        metadata = new DictionaryWrapper2(new Dictionary<CultureKey, string>(), false);
        children = new ElementCollection2(this, new List<DocumentElement>());
    }

    public override bool IsTopLevel() => true;

    public override DictionaryWrapper2 GetMetadata() => metadata;

    public override ElementCollection2 GetChildren() => children;

    /// <summary>
    /// For example, with width 0 and a first child 300 wide, GetWidth returns 300.
    /// </summary>
    public override double GetWidth() => (width == 0) ? ResolveBase().GetWidth() : width;

    public override void SetWidth(double value)
    {
        apmf();
        // The value goes through SpacingBox.ClampComponent by reference before it is stored, so
        // what is kept may differ from what was passed.
        SpacingBox.ClampComponent(ref value, ResourceStrings.GetString(-1865142343));
        width = value;
    }

    public override double GetHeight() => (height == 0) ? ResolveBase().GetHeight() : height;

    public override void SetHeight(double value)
    {
        apmf();
        // Height uses TextRun3.azth instead of the width's helper, also by reference.
        TextRun3.azth(ref value, ResourceStrings.GetString(-1865272989));
        height = value;
    }

    internal FontCollection ResolveBase()
    {
        return (children.Count > 0) ? ObjectHandleExtensions.GetOrCreate(children[0]) : ObjectFactory.cthp();
    }

    internal void SaveTo(System.IO.Stream stream)
    {
        // The raw fields are passed rather than GetWidth/GetHeight, so an unset size reaches
        // DocumentModel4 as zero instead of the child's size.
        new DocumentModel4(width, height, metadata, apma(), children, null).__neb75a58162185d872105b06d(stream);
    }

    internal void SaveTo(string path)
    {
        new DocumentModel4(width, height, metadata, apma(), children, null).__neb75a58162185d872105b06d(path);
    }
}
