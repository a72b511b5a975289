/*
 * Lays out label points: AddEntry wraps a layout step in a placed box on a new shape group, and
 * ArrangeLabels measures and positions that group's points. The measured array is stored on the
 * series, so measuring runs only once. The defaults set two flags to false and two measures to
 * zero.
 */
using System;

internal sealed class LabelLayoutEngine : LayoutEngineBase<LayoutHost, ShapeGroup, LayoutOptions>
{
    public LabelLayoutEngine()
        : base()
    {
    }
    public override Headers CreateDefaults()
    {
        var headers = new Headers();
        headers.hds(false);
        headers.hdr(false);
        headers.hdw((Measure)0);
        headers.hdv((Measure)0);
        return headers;
    }
    public override void AddEntry(ILayoutBox step, LayoutOptions value)
    {
        var series = new ShapeGroup(this.gbe());
        var cachedStep = series.lde();
        // The fourth value starts at zero; ArrangeLabels writes the tallest point's scaled height
        // into the group's box.
        cachedStep.hdr((ILayoutBox)new PlacedBox(step.__n80b4af08eff51c1860c2391d(), step.__nd8f3af10e59ec93d149a4d61(), step.__n757503bc0df5b95648e333b0(), (Measure)0));
        this.gbh(series);
    }
    public override void ArrangeLabels()
    {
        double scale;
        double availableWidth;
        double maxHeight;
        ILayoutBox cachedStep;
        Shape[] points;
        var layoutManager = new LabelPlacer(this.eco(), this.ecn(), this.ecl());
        var series = this.gbg();
        cachedStep = series.lde().hdz();
        bool useMetric = this.gbe().qlj();
        points = series.pic();
        // A null array means nothing has been measured yet; once the array is stored with pic,
        // later calls go straight to placement.
        if (points == null)
        {
            scale = (useMetric) ? this.gbe().ikd().dos().flw() : 1;
            // With metric units the width is divided by the host's scale, e.g. 200 at scale 2
            // gives 100; otherwise the scale is 1.
            availableWidth = (double)cachedStep.__n757503bc0df5b95648e333b0() / scale;
            series.pic(points = layoutManager.nds(this.gbe().__n43402c3f590dbd9ec1a9109d(), availableWidth));
            maxHeight = 0;
            foreach (var point in points)
            {
                var pointStep = point.lde().hdz();
                pointStep.__nd8f3af10e59ec93d149a4d61((Measure)0);
                maxHeight = Math.Max(maxHeight, (double)pointStep.__n45662b8cbcac16a42a41775b());
            }
            // The tallest height is multiplied back by the same scale, e.g. 15 at scale 2 gives
            // 30.
            cachedStep.__n45662b8cbcac16a42a41775b((Measure)(maxHeight * scale));
            if (this.gbe().qli())
            {
                // When qli is true, the second coordinate is reduced by the new height.
                cachedStep.__nd8f3af10e59ec93d149a4d61((Measure)((double)cachedStep.__nd8f3af10e59ec93d149a4d61() - (double)cachedStep.__n45662b8cbcac16a42a41775b()));
            }
        }
        {
            var bounds = new Bounds((double)cachedStep.__n80b4af08eff51c1860c2391d(), (double)cachedStep.__nd8f3af10e59ec93d149a4d61(), (double)cachedStep.__n757503bc0df5b95648e333b0(), (double)cachedStep.__n45662b8cbcac16a42a41775b());
            foreach (var point in points)
            {
                var layoutStep = point.lde().hdz();
                var layoutSize = new Size((double)layoutStep.__n757503bc0df5b95648e333b0(), (double)layoutStep.__n45662b8cbcac16a42a41775b());
                // Each point is placed alone at its measured size within the shared bounds, using
                // Far when qli is true and Near otherwise.
                layoutManager.nds(new[] { point }, layoutSize, bounds, null, (this.gbe().qli()) ? PlacementMode.Far : PlacementMode.Near, OverlapMode.None, useMetric, false);
            }
        }
    }
}
