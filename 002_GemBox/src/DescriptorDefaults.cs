/*
 * Singleton BoxLayout. ComputeRange turns an Occurrence rule and the maxima gathered in a
 * BoundsTracker into a DoubleRange of an extent and a baseline. TryGetIndex defers to the font
 * face, and ApplyTransform returns a reset copy of the tracker.
 */
using System;

internal sealed class DescriptorDefaults : BoxLayout
{
    private DescriptorDefaults() : base(true, false)
    {
    }

    public static readonly BoxLayout Instance = new DescriptorDefaults();

    public override int TryGetIndex(FontFaceBase textElement, out int glyphIndex)
    {
        return textElement.GetMetricsWithAscent(out glyphIndex);
    }

    public override DoubleRange ComputeRange(in Occurrence widthMetrics, in BoundsTracker textSettings)
    {
        if (widthMetrics.IsFixed)
        {
            // A fixed rule ignores the tracker. A minimum of 20 gives extent 20 and baseline 16,
            // which is 0.8 of it.
            return new DoubleRange(widthMetrics.Minimum, 0.8 * widthMetrics.Minimum);
        }

        // The natural extent is leading plus trailing. It is raised to MaxBase if smaller, with
        // the baseline moved so the trailing part is kept; then the baseline is raised to
        // MaxFixedWidth if smaller. For example, leading 10, trailing 3 and base 15 give extent 15
        // and baseline 12.
        double baseline = textSettings.MaxLeading;
        double extent = baseline + textSettings.MaxTrailing;
        if (extent < textSettings.MaxBase)
        {
            extent = textSettings.MaxBase;
            baseline = extent - textSettings.MaxTrailing;
        }

        if (baseline < textSettings.MaxFixedWidth)
        {
            baseline = textSettings.MaxFixedWidth;
            extent = baseline + textSettings.MaxTrailing;
        }

        if (widthMetrics.IsAbsent)
        {
            return new DoubleRange(extent, baseline);
        }

        if (widthMetrics.IsMultiple)
        {
            // This rule adds Minimum times MaxAdvance to the extent. The baseline moves only when
            // Minimum is zero or negative.
            return new DoubleRange(extent + widthMetrics.Minimum * textSettings.MaxAdvance, widthMetrics.Minimum > 0d ? baseline : baseline + widthMetrics.Minimum * (textSettings.MaxAdvance - textSettings.MaxTrailing));
        }

        if (widthMetrics.IsAtLeast)
        {
            // A minimum of 20 over a natural extent of 15 gives extent 20 and moves the baseline
            // down by the extra 5. Otherwise the natural values stand.
            double extra = widthMetrics.Minimum - extent;
            return extra > 0d ? new DoubleRange(widthMetrics.Minimum, baseline + extra) : new DoubleRange(extent, baseline);
        }

        if (widthMetrics.HasStep)
        {
            // An extent above Maximum is rounded up to a multiple of Step; otherwise Minimum is
            // used. The baseline moves by half the growth: extent 13 with step 5 and maximum 10
            // becomes 15, and the baseline gains 1.
            double growth = extent;
            if (widthMetrics.Maximum < extent)
            {
                extent = Math.Ceiling(extent / widthMetrics.Step) * widthMetrics.Step;
            }
            else
            {
                extent = widthMetrics.Minimum;
            }

            growth = extent - growth;
            return growth > 0d ? new DoubleRange(extent, baseline + growth / 2d) : new DoubleRange(extent, baseline);
        }

        return new DoubleRange(extent, baseline);
    }

    public override BoundsTracker ApplyTransform(in BoundsTracker textSettings)
    {
        BoundsTracker result = textSettings;
        result.Reset();
        return result;
    }
}
