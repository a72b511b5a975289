/*
 * Gathers the nested items of an inclusive range of markers into one series per marker, drops
 * markers that yield no items, and passes the rest to BuildSpans. Both methods are lazy iterators,
 * so nothing runs until the caller enumerates, and each band and span gets its bmgb(cuhc()) call
 * before use.
 */
using System.Collections.Generic;

internal static partial class FieldIterators
{
    public static IEnumerable<ItemSpan> FlattenChildRange(List<LineMarker> markers, int first, int last)
    {
        var series = new List<ConfidenceBandSeries>();
        for (int index = first; index <= last; index++)
        {
            var band = new ConfidenceBandSeries();
            foreach (var point in markers[index].crsb())
            {
                foreach (var item in point.crsb())
                    band.crsb().Add(item);
            }

            if (band.crsb().Count > 0)
                series.Add(band);
        }

        foreach (var span in RefreshAndYield(series))
            yield return span;
    }

    public static IEnumerable<ItemSpan> RefreshAndYield(List<ConfidenceBandSeries> series)
    {
        series.ForEach(band => band.bmgb(band.cuhc()));

        // With no non-empty bands, BuildSpans is never called and the sequence is empty.
        if (series.Count <= 0)
            yield break;

        foreach (var span in BuildSpans(series))
        {
            span.bmgb(span.cuhc());
            yield return span;
        }
    }
}
