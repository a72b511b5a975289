/// <summary>
/// Builds layout content: CreateRoot returns a Content whose mode depends on moh().vwl(), and
/// Populate gives a new Container the same mode choice plus a source-derived extent before passing
/// it to mok.
/// </summary>
internal sealed class LayoutBuilder : BuilderBase<Layout, Container, Context>
{
    public LayoutBuilder()
    {
    }
    [System.Runtime.CompilerServices.SpecialName]
    public override Content CreateRoot()
    {
        var result = new Content();
        result.yde(moh().vwl() ? Mode.Primary : Mode.Secondary);
        return result;
    }
    public override void Populate(Source source, Context context)
    {
        var container = new Container(moh());
        container.voc().yde(moh().vwl() ? Mode.Primary : Mode.Secondary);
        // Each of the first two Extent arguments comes from its own call on source and the last
        // two are zero, so a call returning 5 each time yields (5, 5, 0, 0).
        container.voc().yde(new Extent(source.__ne1d7396e67fb08bc1a1736cd(), source.__ne1d7396e67fb08bc1a1736cd(), 0d, 0d));
        mok(container);
    }
    public override void Initialize()
    {
    }
}
