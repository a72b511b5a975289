/*
 * Lays out and draws the data points of every series in the shared ChartModel2 as angular slices.
 * LayoutElements gives each point a square Bounds plus a start angle and a sweep in degrees.
 * Render reads those values back, so layout must run first. The sweep is 360 times the point's
 * absolute width divided by the series total. Each series is drawn in its own band, and the bands
 * step evenly from the model's start value up to 1.
 */
using System;
using System.Linq;
using System.Numerics;

internal sealed class PieSliceLayer : StrokeBuilderBase {

    public PieSliceLayer(ChartContext2 context)
        : base(context) {
    }

    internal override void LayoutElements() {
        ChartModel2 model = (ChartModel2)base.ResolveHost().agvv();
        // A model with no series is left as it is. This check also guards the Last() call below,
        // which would throw on an empty sequence.
        if (model.bvuk.Length == 0) {
            return;
        }
        ClipRegion area = base.ResolveHost().agvt();
        // These two limits are derived from the host area and are used only to clamp slice
        // positions below.
        double maxX = area.zor() + area.zon() * 2.0;
        double maxY = area.zot() + area.zop() * 2.0;
        ClipRegion plotArea = model.bvui.bbae();
        // The ambn value of the last series alone sets the hole offset for every series.
        int? holeSize = (from dpt in model.bvuk
                         select dpt.Config.ambn()).Last();
        double radius = (double)plotArea.zor() / 2.0;
        // For example, radius 100 and a hole of 50 give 100 × (1 − 100/150) ≈ 33.3, a slice radius
        // of about 66.7 and a diameter of about 133.3. Without a hole value the offset is 0.
        double holeOffset = (!holeSize.HasValue) ? 0.0 : (radius * (1.0 - (double)(100.0 / (100 + holeSize.Value))));
        double sliceRadius = radius - holeOffset;
        double sliceDiameter = sliceRadius * 2.0;
        SolverContext[] seriesList = model.bvuk;
        foreach (SolverContext series in seriesList) {
            double total = (double)series.SumAbsoluteResiduals();
            // A series whose total is 0 gets no layout at all, which also avoids dividing by zero
            // in the sweep formula.
            if (total != 0.0) {
                series.aoog = new ImageSize(sliceRadius / 2.0 - 2.0, sliceRadius);
                Vector2 center = PointFactory.bpiv(plotArea.zon() + plotArea.zor() / 2.0, plotArea.zop() + plotArea.zot() / 2.0);
                double angle = 270.0 + model.bvue.pui();
                // A point without its own adis value is offset by this default, which is 0 when
                // the series has no ambn value.
                double defaultDistance = (double)((!series.Config.ambn().HasValue) ? 0.0 : holeOffset);
                ColumnLayout[] points = series.aood;
                foreach (ColumnLayout point in points) {
                    DataPointValue dataPoint = (DataPointValue)point;
                    if (!dataPoint.IsUnset() && dataPoint.GetWidth() != 0.0) {
                        // For example, a total of 200 and a width of −50 give 360 / (200 / 50) =
                        // 90 degrees, since the absolute width is used.
                        double sweep = 360.0 / (total / (double)Math.Abs(dataPoint.GetWidth()));
                        double midAngle = angle + sweep / 2.0;
                        // adis is a percentage of the full radius, so adis 10 with radius 100
                        // shifts the slice by 10 along its mid angle.
                        double distance = ((!dataPoint.adis.HasValue) ? defaultDistance : ((double)(radius * dataPoint.adis.Value) / 100.0));
                        double dx = distance * Math.Cos(midAngle * (Math.PI / 180.0));
                        double dy = distance * Math.Sin(midAngle * (Math.PI / 180.0));
                        // ratio and its inverse let clamping slide a point along the dx:dy
                        // direction. Each is 0 when its divisor would be zero.
                        double ratio = ((dy != 0.0) ? (dx / dy) : 0.0);
                        double inverseRatio = ((ratio != 0.0) ? (1.0 / ratio) : 0.0);
                        double x = (double)center.X + dx + sliceRadius;
                        double y = (double)center.Y + dy + sliceRadius;
                        // The upper limits are applied before the diameter is subtracted and the
                        // zero limits after it, and each clamp moves the other coordinate to keep
                        // the direction.
                        if (x > maxX) {
                            y -= (x - maxX) * inverseRatio;
                            x = maxX;
                        }
                        if (y > maxY) {
                            x -= (y - maxY) * ratio;
                            y = maxY;
                        }
                        x -= sliceDiameter;
                        y -= sliceDiameter;
                        if (x < 0.0) {
                            y -= x * inverseRatio;
                            x = 0.0;
                        }
                        if (y < 0.0) {
                            x -= y * ratio;
                            y = 0.0;
                        }
                        ClipRegion bounds = default(ClipRegion);
                        bounds.zoo(x);
                        bounds.zoq(y);
                        bounds.zos(sliceDiameter);
                        bounds.zou(sliceDiameter);
                        dataPoint.Bounds = bounds;
                        dataPoint.adiq = angle;
                        dataPoint.adir = sweep;
                        // The next slice starts where this one ends, after the angle passes
                        // through PointFactory.bpje.
                        angle += sweep;
                        angle = PointFactory.bpje(angle);
                    } else {
                        // Unset or zero-width points get NaN here, and Render then skips them.
                        dataPoint.adiq = double.NaN;
                        dataPoint.adir = double.NaN;
                    }
                }
            }
        }
    }

    internal override void Render(DrawingContext2 context) {
        DataPointValue dataPoint;
        ChartModel2 model = (ChartModel2)base.ResolveHost().agvv();
        // Nothing is drawn when zov() on the plot area returns true.
        if (((ClipRegion)model.bvui.bbae()).zov()) {
            return;
        }
        if (model.bvuk.Length == 0) {
            return;
        }
        context.Push();
        // For example, a start of 0.5 with two series gives a step of 0.25, so the first series is
        // drawn in 0.5 to 0.75 and the second in 0.75 to 1.0.
        double start = model.bvur().agvu().pug();
        double step = (1.0 - start) / (double)model.bvuk.Length;
        SolverContext[] seriesList = model.bvuk;
        foreach (SolverContext series in seriesList) {
            ColumnLayout[] points = series.aood;
            foreach (ColumnLayout point in points) {
                dataPoint = (DataPointValue)point;
                if (!double.IsNaN(dataPoint.adiq) && !double.IsNaN(dataPoint.adir)) {
                    // The angles are stored in degrees and converted to radians here.
                    context.__na105afae30c3caebf301e119(dataPoint.alka, dataPoint.BorderPen, (ClipRegion)dataPoint.Bounds, dataPoint.adiq * (Math.PI / 180.0), dataPoint.adir * (Math.PI / 180.0), start, start + step);
                }
            }
            start += step;
        }
        context.Pop();
    }

}
