/*
 * Extension methods over an IGeometryProcessor that walk its floating-object segments only when
 * IsClosed() is true, and otherwise return a neutral result: the input bounds, true, or 0.
 * ApplyModifiers and TryApplyModifiers pass one rectangle through the segments in list order, so
 * each segment sees the bounds left by the one before it. ExecuteSorted gathers matching segments
 * from two processors, draws them in sorted order, then drops in-cell items from the first
 * processor's list. The three GetMax methods reduce the segments to a single largest value,
 * starting from 0.
 */
using System;
using System.Collections.Generic;

internal static class FxkExtensions
{
    /// <summary>
    /// Each AdjustForWrap call receives the rectangle returned by the previous segment, so segment
    /// order decides the result; with no segments the input bounds come back unchanged.
    /// </summary>
    internal static PreciseRect ApplyModifiers(
        this IGeometryProcessor processor,
        in PreciseRect bounds,
        double distance)
    {
        var result = bounds;
        if (processor.IsClosed())
        {
            foreach (var item in processor.GetSegments())
            {
                result = item.AdjustForWrap(in result, distance, processor);
            }
        }

        return result;
    }

    /// <summary>
    /// Returns false if any segment's TryWrapLeft fails. A failure with no new position ends the
    /// walk at once. A failure with a position records it and moves the left edge there, keeping
    /// top, width and height, so later segments test the shifted rectangle. Example: bounds at x 10
    /// with width 50, and a segment failing with position 80, give later segments x 80 and a final
    /// result of false with position 80.
    /// </summary>
    internal static bool TryApplyModifiers(
        this IGeometryProcessor processor,
        PreciseRect bounds,
        bool strict,
        out double? position,
        out bool wrapped,
        out PreciseRect wrappedBounds)
    {
        position = default;
        wrapped = default;
        wrappedBounds = default;

        var result = true;
        if (processor.IsClosed())
        {
            foreach (var item in processor.GetSegments())
            {
                // wrapped and wrappedBounds are overwritten by each call, so after the loop they
                // hold the last segment's answer.
                if (item.TryWrapLeft(in bounds, bounds.GetWidth(), processor, strict, out var newPosition, out wrapped, out wrappedBounds) == false)
                {
                    if (newPosition == null)
                    {
                        return false;
                    }

                    result = false;
                    position = newPosition;
                    bounds  = new(
                         newPosition.Value,
                         bounds.GetTop(),
                         bounds.GetWidth(),
                         bounds.GetHeight()
                     );
                }
            }
        }

        return result;
    }

    /// <summary>
    /// Stops at the first segment whose TryWrapRight fails and returns the outs exactly as that
    /// call wrote them; when every segment passes, whatever was written along the way is reset to
    /// defaults below.
    /// </summary>
    internal static bool TryValidateModifiers(
        this IGeometryProcessor processor,
        in PreciseRect bounds,
        bool strict,
        out double? position,
        out bool wrapped,
        out PreciseRect wrappedBounds)
    {
        if (processor.IsClosed())
        {
            foreach (var item in processor.GetSegments())
            {
                if (item.TryWrapRight(in bounds, bounds.GetWidth(), processor, strict, out position, out wrapped, out wrappedBounds) == false)
                {
                    return false;
                }
            }
        }

        position = default;
        wrapped = default;
        wrappedBounds = default;

        return true;
    }

    public static void ExecuteSorted(
        this IGeometryProcessor? processor,
        DrawingContext3? context,
        LayoutBudget budget,
        NameTable3? names,
        bool wrapped,
        Predicate<FloatingObject>? filter,
        IGeometryProcessor? other)
    {
        // Nothing is drawn unless at least one of the two processors is non-null and closed; past
        // this check, a non-null but open processor still contributes its segments.
        if (
            !(
                processor?.IsClosed() == true
                || other?.IsClosed() == true
            )
        )
        {
            return;
        }

        var  items = new List<FloatingObject>();
        foreach (var source in new IGeometryProcessor?[]
                 {
                     processor,
                     other
                 })
        {
            if (source != null)
            {
                foreach (var item in source.GetSegments())
                {
                    // Only items whose HasWrap matches the wrapped argument are kept, so one call
                    // draws either wrapped or unwrapped items.
                    if (!(wrapped == item.HasWrap()))
                    {
                        continue;
                    }

                    if (filter == null || filter(item))
                    {
                        items.Add(item);
                    }
                }
            }
        }

        items.Sort();
        foreach (var item in items)
        {
            item.Draw(context, budget, names);
            if (item.IsInCell())
            {
                // Removal targets the first processor's list only, even for items taken from
                // other, and runs while enumerating the separate items list, so the enumerated
                // list is never modified.
                processor?.GetSegments().Remove(item);
            }
        }
    }

    /// <summary>
    /// Largest outer-bounds width among segments whose jjd() is true; 0 when the processor is open
    /// or nothing qualifies, since max starts at 0.
    /// </summary>
    public static double GetMaxExtent(this IGeometryProcessor processor)
    {
        var max = 0d;
        if (processor.IsClosed())
        {
            foreach (var item in processor.GetSegments())
            {
                if (!item.jjd())
                {
                    continue;
                }

                var width = item.OuterBounds().GetWidth();
                if (width > max)
                {
                    max = width;
                }
            }
        }

        return max;
    }

    public static double GetMaxCoordinate(this IGeometryProcessor processor)
    {
        var max = 0d;
        if (processor.IsClosed())
        {
            foreach (var item in processor.GetSegments())
            {
                if (!item.jjd())
                {
                    continue;
                }

                double value;
                // Undefined or top alignment uses the bottom edge, any other alignment only the
                // height. Example: a box at top 20 with height 30 counts as 50 when top-aligned
                // and 30 otherwise.
                if (item.VerticalAlignment() is Alignment.Undefined or Alignment.Top)
                {
                    value = item.OuterBounds().GetBottom();
                }
                else
                {
                    value = item.OuterBounds().GetHeight();
                }

                if (value > max)
                {
                    max = value;
                }
            }
        }

        return max;
    }

    /// <summary>
    /// Unlike the other GetMax methods, every segment counts, with no jjd() filter. A segment is
    /// used only if its top, raised to at least 0, lies below limit, and its bottom is capped at
    /// limit. Example with limit 100: top -5 bottom 40 gives 40, top 90 bottom 130 gives 100, and
    /// top 100 is skipped.
    /// </summary>
    public static double GetMaxCoordinateClamped(
        this IGeometryProcessor processor,
        double limit)
    {
        var max = 0d;
        if (processor.IsClosed())
        {
            foreach (var item in processor.GetSegments())
            {
                var bounds = item.OuterBounds();
                var top = Math.Max(0, bounds.GetTop());
                var bottom = bounds.GetBottom();
                if (top < limit)
                {
                    if (bottom > limit)
                    {
                        bottom = limit;
                    }

                    if (bottom > max)
                    {
                        max = bottom;
                    }
                }
            }
        }

        return max;
    }
}
