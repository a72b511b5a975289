/*
 * Lays out horizontal bars for a chart model. Each data point of each series entry gets a
 * rectangle whose X runs along a value axis and whose Y slot comes from the category axis
 * model.bvuf. OnTransformed splits the entries by Config.IsInverted() and hands each group, with
 * its own value axis, to RenderBars. RenderBars computes bar thickness and overlap once per group,
 * then walks every entry's layouts, clamps and orients two corners, maps them through the entry's
 * matrix and stores them as the point's Bounds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;

internal sealed class BarRenderer : PlotRendererBase
{
    internal BarRenderer(ChartContext2 context)
        : base(context)
    {
        // Empty
    }


    protected override void OnTransformed()
    {
        ChartModel2 model = (ChartModel2)cwae().agvv();
        RenderBars(model, model.bvug, ((IEnumerable<SolverContext>)model.bvuk).Where(entry => !entry.Config.IsInverted()).ToArray());
        // The inverted group is drawn against model.bvuh only when that axis exists and its
        // Definition.cehv() is true; a null bvuh skips the group.
        if (model.bvuh?.Definition.cehv() ?? false)
            RenderBars(model, model.bvuh, ((IEnumerable<SolverContext>)model.bvuk).Where(entry => entry.Config.IsInverted()).ToArray());
    }

    /// <summary>
    /// Returns at once for an empty group. The SeriesState of the first entry supplies GetMinimum
    /// and GetMaximum for the whole group.
    /// </summary>
    private static void RenderBars(ChartModel2 model, AxisContext valueAxis, SolverContext[] entries)
    {
        if (entries.Length == 0)
            return;

        // The category axis end value and major step fix the slot geometry, while the value axis
        // start and end bound every bar.
        float totalSize = (float) model.bvuf.GetEndValue();
        float start = (float) valueAxis.GetStartValue();
        float end = (float) valueAxis.GetEndValue();
        float availableHeight = (float) model.bvuf.GetMajorStep().__ne79eb74d6b68de42c9fb056a();
        SeriesState state = entries[0].Config;
        // Example: availableHeight 1, two entries, GetMinimum 1 and GetMaximum 0.5 give barHeight
        // 1 / (2 + 1 - 0.5) = 0.4, overlap 0.2 and offset (0.8 - 0.2) / 2 = 0.3. The innerOffset
        // is then -0.3 and -0.1, so the two bars together span position + 0.3 down to position -
        // 0.3, centred on position.
        float barHeight = (float) (availableHeight / (entries.Length + state.GetMinimum() - state.GetMaximum() * (entries.Length - 1)));
        // A single entry has no overlap, whatever GetMaximum returns.
        float overlap = (float) (entries.Length > 1 ? barHeight * state.GetMaximum() : 0d);
        float offset = (barHeight * entries.Length - overlap * (entries.Length - 1)) / 2f;
        int index = 0;
        // One buffer is reused for every point; ClipRegion receives the two Vector2 values, which
        // are structs and so are copied on the call.
        Vector2[] limitPoints = new Vector2[2];
        foreach (SolverContext entry in entries)
        {
            // Reset for each entry, so every entry starts at the same top slot, half a major step
            // below the category axis end.
            float position = totalSize - availableHeight / 2f;
            float innerOffset = barHeight * index - overlap * index - offset;
            foreach (ColumnLayout layout in entry.aood)
            {
                DataPoint3 point = (DataPoint3) layout;
                if (!point.IsUnset())
                {
                    AxisContext categoryAxis = model.bvuf;
                    float barStart = start;
                    // Only non-inverted entries honour the category axis crossing; inverted ones
                    // keep the value axis start.
                    if (!entry.Config.IsInverted())
                    {
                        AxisContext primaryAxis = model.bvug;
                        // The crossing value ceib() is clamped into the primary axis range. For
                        // example, 120 on an axis of 0..100 becomes 100, which then selects the
                        // axis end as the bar start.
                        float crossing = (float) Math.Max(primaryAxis.GetStartValue(), Math.Min(categoryAxis.Definition.ceib(), primaryAxis.GetEndValue()));
                        bool isSpecific = crossing > primaryAxis.GetStartValue() && categoryAxis.Definition.cehz() == AxisBoundKind.Specific;
                        bool isMaximum = crossing >= primaryAxis.GetEndValue() || categoryAxis.Definition.cehz() == AxisBoundKind.Maximum;
                        barStart = isSpecific ? crossing : isMaximum ? (float) primaryAxis.GetEndValue() : start;
                    }

                    float barEnd = (float) Math.Max(Math.Min(point.GetWidth(), (double) end), (double) start);
                    // When the value axis spans zero, bars grow from zero: with start -10 and end
                    // 50, barStart moves from -10 to 0.
                    if (barStart < 0 && end >= 0)
                        barStart = 0;

                    // A negative value below the base is swapped so that corner 0 keeps the
                    // smaller X; for example, width -5 with barStart 0 gives X from -5 to 0.
                    if (barEnd < 0 && barEnd < barStart)
                    {
                        float temp = barStart;
                        barStart = barEnd;
                        barEnd = temp;
                    }

                    limitPoints[0].X = barStart;
                    limitPoints[0].Y = position - innerOffset;
                    limitPoints[1].X = barEnd;
                    limitPoints[1].Y = position - innerOffset - barHeight;
                    // Reversed axes mirror the corners: Y around totalSize and X against end.
                    if (model.bvuf.Definition.ceid())
                    {
                        limitPoints[0].Y = totalSize - limitPoints[0].Y;
                        limitPoints[1].Y = totalSize - limitPoints[1].Y;
                    }

                    if (valueAxis.Definition.ceid())
                    {
                        limitPoints[0].X = end - limitPoints[0].X;
                        limitPoints[1].X = end - limitPoints[1].X;
                    }

                    Matrix3x2 mat = model.bvui.anzz(entry);
                    MatrixOps.vgu(in mat, limitPoints);
                    point.Bounds = new ClipRegion(limitPoints[0], limitPoints[1]);
                }

                // Decremented for unset points too, so each layout keeps its own category slot one
                // unit below the previous one.
                position--;
            }

            index++;
        }
    }

    /// <summary>
    /// True when c lies in the closed range from a to b; with a above b it is false for every c.
    /// </summary>
    protected override bool IsWithinBounds(double a, double b, double c)
    {
        return c <= b && c >= a;
    }
}
