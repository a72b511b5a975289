/*
 * A view that requires a data source, passes the remaining layout arguments to its base view and
 * builds renderers from that source.
 */
using System;

internal sealed partial class SourceView : ViewBase
{
    public SourceView(DataSource dataSource, bool flag, Dimension first, Dimension second, double x, double y, Layout layout) : base(flag, first, second, x, y, layout)
    {
        // A null source fails at construction with ArgumentNullException, so Source() never
        // returns null.
        this.source = dataSource ?? throw new ArgumentNullException(Resources.GetString(36604477));
    }

    public DataSource Source()
    {
        return this.source;
    }

    public override IRenderer CreateRenderer(RenderArgs args, RenderOptions options, RenderMode mode)
    {
        return new Renderer(this.Source(), args, mode);
    }
}
