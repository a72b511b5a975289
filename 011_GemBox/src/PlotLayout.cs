/*
 * Value type bundling the inputs of one plot layout: start and end nodes, minimum and maximum, a
 * range count, a slot, position ranges, overlaps and two flags, all set by the constructor.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

internal struct PlotLayout
{
    internal NavigableNode startPosition;
    internal NavigableNode endPosition;
    internal Double minimum;
    internal Double maximum;
    internal Int32 rangeCount;
    internal FixedListSlot sampleColor;
    internal ReadOnlyCollection<PositionRange> resultsCount;
    internal Boolean isOnePixel;
    internal Boolean isRevert;
    internal PositionCollection overlapsRange;

    public PlotLayout(NavigableNode start, NavigableNode end, Double min, Double max, Int32 count, FixedListSlot slot, IList<PositionRange> ranges, Boolean onePixel, PositionCollection overlaps, Boolean revert)
    {
        startPosition = start;
        endPosition = end;
        minimum = min;
        maximum = max;
        rangeCount = count;
        sampleColor = slot;
        // Copies ranges into a new array, so later changes to the caller's list do not show here;
        // a null list throws.
        resultsCount = new ReadOnlyCollection<PositionRange>(ranges.ToArray());
        isOnePixel = onePixel;
        overlapsRange = overlaps;
        isRevert = revert;
    }
}
