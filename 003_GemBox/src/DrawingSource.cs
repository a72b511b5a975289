using System;

/// <summary>
/// Extends gcp with an ebd builder, an fko mapper and a gow palette, and passes those three,
/// ascp(), the render context and the size to a new fdy.
/// </summary>
internal class DrawingSource : gcp
{
    private Func<ebd> builder;
    private fko mapper;
    private gow palette;

    public DrawingSource(bool a, pu b, pu c, double d, double e,
        aye f, Func<ebd> g, fko h, gow i) :
        base(a, b, c, d, e, f)
    {
        builder = g;
        mapper = h;
        palette = i;
    }

    public Func<ebd> GetBuilder() { return builder; }
    public fko GetMapper() { return mapper; }
    public gow GetPalette() { return palette; }

    public override vr __ndafdbe789797ff868abe6ffd(
        RenderContext a, PaintState b, Size c)
    {
        return new fdy(GetBuilder(), GetMapper(), GetPalette(),
            ascp(), a, c);
    }
}
