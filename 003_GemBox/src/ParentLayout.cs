/*
 * Measures and draws the text label of a chart title or an axis. LayoutElements lays out the label
 * text within the space the host offers. When that space is empty it falls back to the plot area
 * minus fixed margins, or to unbounded space. It then stores the padded size and the rotated
 * bounding size on the label record. Render reads that stored layout and those sizes, so
 * LayoutElements must run first.
 */
using System;
using System.Linq;
using System.Numerics;

internal sealed class ParentLayout : TextLayoutBase {
    /// <summary>
    /// Used only when the host element is not a chart, to find the chart whose plot area supplies
    /// fallback bounds.
    /// </summary>
    private ChartContext2 fallbackContext;
    internal ParentLayout(ChartContext2 context, ChartContext2 fallbackContext = null, ClipRegion? bounds = null)
        : base(CreateContext(context, bounds)) {
        this.fallbackContext = fallbackContext;
    }
    /// <summary>
    /// True only when the host element is an axis whose definition is the very object the chart
    /// returns as its primary definition; a chart host gives false.
    /// </summary>
    private bool IsPrimaryAxis() {
        return ResolveHost().GetElement() is AxisContext axis && ReferenceEquals(axis.Definition, axis.Definition.GetChart().GetPrimaryDefinition());
    }
    /// <summary>
    /// Without bounds the given context is reused as is; otherwise a new context with the same
    /// renderer, options and element is clipped to those bounds.
    /// </summary>
    private static ChartContext2 CreateContext(ChartContext2 context, ClipRegion? bounds) {
        if (!bounds.HasValue) {
            return context;
        }
        ChartContext2 result = new ChartContext2(context.GetRenderer(), bounds.Value, context.GetOptions());
        result.SetElement(context.GetElement());
        return result;
    }
    internal override void LayoutElements() {
        // The host element must be a chart or an AxisContext, or GetLabelRecord throws; a null or
        // empty label skips layout and leaves earlier sizes on the record.
        SessionRecord label = GetLabelRecord(ResolveHost().GetElement());
        if (string.IsNullOrEmpty(label.Label)) {
            return;
        }
        ImageSize available = ResolveHost().GetBounds().GetSize();
        if (available.IsEmpty()) {
            ChartModel2 chart = ResolveHost().GetElement() as ChartModel2 ?? fallbackContext?.GetElement() as ChartModel2;
            if (chart != null) {
                // The values are discarded; only the getters are needed, and they run before
                // GetPlotContext is called, so keep this order.
                _ = chart.ChartArea;
                _ = chart.PlotArea;
                ClipRegion plotBounds = chart.GetPlotContext().GetBounds();
                if (!plotBounds.IsEmpty()) {
                    // These are twice the text offsets Render uses (3.5433 and 1.8425), i.e.
                    // padding on both sides of the text.
                    double horizontalMargin = 7.0866;
                    double verticalMargin = 3.685;
                    if (!IsPrimaryAxis()) {
                        horizontalMargin += 4.748262385321101;
                        verticalMargin += 29.814999999999998;
                    }
                    // Example: plot area 400 by 300 on a primary axis, title top 10 and outer
                    // height 20, gives 392.9134 by 300 - 3.685 - 10 - 20 = 266.315.
                    available = new ImageSize(plotBounds.GetWidth() - horizontalMargin, plotBounds.GetHeight() - verticalMargin - chart.TitleLabel.GetTop() - chart.TitleLabel.GetOuterHeight());
                }
            }
            if (available.IsEmpty()) {
                // If no positive size was found, the text is laid out with no size limit.
                available = new ImageSize(double.MaxValue, double.MaxValue);
            }
        }
        // Rotates the corners of the available rectangle by -Weight about the origin and keeps
        // their axis-aligned extent, so a quarter turn swaps width and height.
        if (label.Weight != 0.0 && !available.IsEmpty()) {
            Vector2[] corners = new Vector2[] { new ClipRegion(available)
                .GetTopLeft(), (new ClipRegion(available)).GetTopRight(), (new ClipRegion(available)).GetBottomRight(), (new ClipRegion(available)).GetBottomLeft() };
            Matrix3x2 rotation = PointFactory.CreateRotation(-label.Weight, 0.0, 0.0);
            MatrixOps.TransformPoints(in rotation, corners);
            available.SetWidth(Math.Abs(corners.Max(p => p.X) - corners.Min(p => p.X)));
            available.SetHeight(Math.Abs(corners.Max(p => p.Y) - corners.Min(p => p.Y)));
        }
        // Applies the label's font and fill to the format the layout routine passes in.
        Action<CellFormat> applyStyle = format => {
            format.ApplyFont(label.Handler);
            format.ApplyFill(label.Source);
        };
        ImageSize textSize;
        // Stacked owners go through LayoutCharacters, all others through LayoutText; either way
        // textSize receives the measured size.
        if (label.Owner.IsStacked()) {
            label.SetTextLayout(LayoutCharacters(label.Label, available, applyStyle, out textSize));
        }
        else {
            label.SetTextLayout(LayoutText(label.Label, available, applyStyle, out textSize));
        }
        // Adds the same two-sided padding as the margins above.
        textSize.SetWidth(textSize.GetWidth() + 7.0866);
        textSize.SetHeight(textSize.GetHeight() + 3.685);
        ImageSize outerSize = textSize;
        // The outer size is the bounding box of the padded text after rotation; with Weight 0 it
        // equals the padded size.
        if (label.Weight != 0.0) {
            Vector2[] corners = new Vector2[] { new ClipRegion(textSize)
                .GetTopLeft(), (new ClipRegion(textSize)).GetTopRight(), (new ClipRegion(textSize)).GetBottomRight(), (new ClipRegion(textSize)).GetBottomLeft() };
            Matrix3x2 rotation = Matrix3x2.Identity;
            MatrixOps.Rotate(ref rotation, -label.Weight);
            MatrixOps.TransformPoints(in rotation, corners);
            outerSize.SetWidth(Math.Abs(corners.Max(p => p.X) - corners.Min(p => p.X)));
            outerSize.SetHeight(Math.Abs(corners.Max(p => p.Y) - corners.Min(p => p.Y)));
        }
        // Width and height keep the unrotated padded size; the outer values hold the rotated
        // extent.
        label.SetHeight(textSize.GetHeight());
        label.SetWidth(textSize.GetWidth());
        label.SetOuterHeight(outerSize.GetHeight());
        label.SetOuterWidth(outerSize.GetWidth());
    }
    private static SessionRecord GetLabelRecord(ChartElement element) {
        if (element is ChartModel2 chart) {
            return chart.TitleLabel;
        }
        // Any element that is not a chart is cast to AxisContext, so another type throws
        // InvalidCastException.
        return ((AxisContext)element).LabelInfo;
    }
    internal override void Render(DrawingContext2 context) {
        SessionRecord label = GetLabelRecord(ResolveHost().GetElement());
        if (string.IsNullOrEmpty(label.Label)) {
            return;
        }
        // Without owner rotation the stored layout is drawn at the label's position plus the
        // half-padding offsets; a missing layout draws nothing.
        if (label.Owner.GetRotation() == 0.0) {
            if (label.GetTextLayout() != null) {
                DrawTextLayout(context, label.GetTextLayout(), label.GetLeft() + 3.5433, label.GetTop() + 1.8425);
            }
            return;
        }
        double angle = -label.Weight;
        // Rotates about the centre of the label's unrotated box.
        Matrix3x2 transform = PointFactory.CreateRotation(angle, label.GetLeft() + (label.GetWidth() / 2.0), label.GetTop() + (label.GetHeight() / 2.0));
        Vector2[] corners = new[] { new ClipRegion(label.GetLeft(), label.GetTop(), label.GetWidth(), label.GetHeight())
            .GetTopLeft(),
        (new ClipRegion(label.GetLeft(), label.GetTop(), label.GetWidth(), label.GetHeight())).GetTopRight(),
        (new ClipRegion(label.GetLeft(), label.GetTop(), label.GetWidth(), label.GetHeight())).GetBottomRight(),
        (new ClipRegion(label.GetLeft(), label.GetTop(), label.GetWidth(), label.GetHeight())).GetBottomLeft() };
        MatrixOps.TransformPoints(in transform, corners);
        float minX = corners.Min(p => p.X), minY = corners.Min(p => p.Y);
        // Shifts the rotated box so its smallest x and y land on the label's left and top, keeping
        // the rotated text inside the label's area.
        Matrix3x2 translation = PointFactory.CreateTranslation(label.GetLeft() - minX, label.GetTop() - minY);
        MatrixOps.Multiply(ref transform, in translation);
        // Push and Pop limit the transform to this one draw call.
        context.Push();
        context.PrependTransform(transform);
        DrawTextLayout(context, label.GetTextLayout(), label.GetLeft() + 3.5433, label.GetTop() + 1.8425);
        context.Pop();
    }
}
