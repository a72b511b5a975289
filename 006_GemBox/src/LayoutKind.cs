/*
 * Shared singleton strategy that computes a line's total height and ascent from a spacing rule and
 * font metrics. ComputeExtent first enforces the minimum height and the minimum ascent, then
 * applies exact, multiple, at-least or snapped spacing. Any extra height from the rule is added to
 * the ascent, in full or in half.
 */
using System;

internal sealed class LayoutKind : DocumentSource2
{
    private LayoutKind() : base(true, false)
    {
    }

    public static readonly DocumentSource2 Instance = new LayoutKind();

    public override int TryGetIndex(FontNameSource source, out int index)
    {
        return source.TryGetIndex(out index);
    }

    public override Extent ComputeExtent(in SizeRule rule, in LineMetrics metrics)
    {
        // An exact value skips the metrics entirely and puts the ascent at 80% of it. For example,
        // 20 gives Extent(20, 16).
        if (rule.hasExactValue)
            return new Extent(rule.amount, 0.8 * rule.amount);

        double ascent = metrics.Ascent;
        double height = ascent + metrics.Descent;

        // The height floor is applied before the ascent floor. Raising the ascent afterwards can
        // push the height above MinHeight again.
        if (height < metrics.MinHeight)
        {
            height = metrics.MinHeight;
            ascent = height - metrics.Descent;
        }

        if (ascent < metrics.MinAscent)
        {
            ascent = metrics.MinAscent;
            height = ascent + metrics.Descent;
        }

        if (rule.isZero)
            return new Extent(height, ascent);

        // The multiple adds amount × LineHeight to the height. A negative amount also lowers the
        // ascent, by amount × (LineHeight − Descent).
        if (rule.isMultiple)
            return new Extent(height + rule.amount * metrics.LineHeight,
                rule.amount > 0d ? ascent : ascent + rule.amount * (metrics.LineHeight - metrics.Descent));

        if (rule.isAtLeast)
        {
            double extra = rule.amount - height;
            // !(extra > 0) also catches NaN, so a NaN result keeps the unchanged height and
            // ascent.
            if (!(extra > 0d))
                return new Extent(height, ascent);

            return new Extent(rule.amount, ascent + extra);
        }

        if (rule.isSnapped)
        {
            double original = height;

            // When snap is below the height, the height is rounded up to a multiple of step. For
            // example, height 13 with step 6 gives 18, an extra of 5, and the ascent grows by 2.5.
            if (rule.snap < height)
                height = Math.Ceiling(height / rule.step) * rule.step;
            else
                height = rule.amount;

            double extra = height - original;
            if (!(extra > 0d))
                return new Extent(height, ascent);

            return new Extent(height, ascent + extra / 2d);
        }

        return new Extent(height, ascent);
    }

    public override LineMetrics Apply(in LineMetrics metrics)
    {
        LineMetrics result = metrics;
        result.Normalize();
        return result;
    }
}
