using System;

/// <summary>
/// DrawingSource that also has an hc series layout built around itself and optional FrameSettings,
/// which stay null until set. It builds a dsf instead of an fdy and also passes the PaintState, the
/// series layout and the settings.
/// </summary>
internal sealed class PlotSeriesView : DrawingSource, cbr
{
    private hc seriesLayout;
    private FrameSettings settings;

    public PlotSeriesView(bool a, pu b, pu c, double d, double e,
        aye f, Func<ebd> g, fko h, gow i) :
        base(a, b, c, d, e, f, g, h, i)
    {
        seriesLayout = new hc(this);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public hc GetSeriesLayout() { return seriesLayout; }

    public FrameSettings GetSettings() { return settings; }
    public void SetSettings(FrameSettings a) { settings = a; }

    public override vr __ndafdbe789797ff868abe6ffd(
        RenderContext a, PaintState b, Size c)
    {
        return new dsf(GetBuilder(), GetMapper(), GetPalette(),
            ascp(), a, b, c, GetSeriesLayout(), GetSettings());
    }
}
