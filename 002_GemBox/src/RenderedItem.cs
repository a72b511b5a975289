/// <summary>
/// Base for laid-out items whose style and content are computed by the derived type on each access,
/// and whose metrics start as a new LayoutSource. Static helpers measure arrays of items from those
/// metrics: the last item's extent, the span from the first item to a chosen last item, and the
/// last item's far edge. Each helper returns 0 for a null or empty array or when the metrics it
/// needs are missing.
/// </summary>
internal abstract class RenderedItem
{
    LayoutSource metrics;

    protected abstract ContentNode2 ComputeStyle();
    protected abstract ColorProfileBase ComputeContent();

    protected RenderedItem() => SetMetrics(new LayoutSource());

    public LayoutSource Metrics() => metrics;

    void SetMetrics(LayoutSource metrics) => this.metrics = metrics;

    public ContentNode2 Style() => ComputeStyle();

    public ColorProfileBase Content() => ComputeContent();

    public static double GetLastItemExtent(RenderedItem[] items)
    {
        if (items is null || items.Length == 0)
            return 0;

        // The null-conditional chain also gives 0 when the last item, its metrics or qjm() is
        // null.
        return items[items.Length - 1]
            ?.Metrics()
            ?.qjm()
            ?.__nc4b9d14dbab6598351e501c1() ?? 0;
    }

    public static double GetExtentSpan(RenderedItem[] items, bool skipTrailingItems)
    {
        if (items is null || items.Length == 0)
            return 0;

        var firstItem = GetItem(items, false);
        if (firstItem is null)
            return 0;

        var lastItem = items[items.Length - 1];
        // Walks back from the end past ItemWrapper items whose ajws().ajju() is 0, or is 1 with a
        // null ajjx().bdvr. If every item qualifies, lastItem ends as items[0].
        if (skipTrailingItems)
            for (var i = items.Length - 1; i >= 0; i--)
            {
                lastItem = items[i];
                var wrapper = (object)lastItem as ItemWrapper;
                if (wrapper is null
                    || wrapper.ajws().ajju() > 1
                    || (wrapper.ajws().ajju() == 1 && wrapper.ajws().ajjx().bdvr != null))
                    break;
            }

        var firstMetrics = firstItem.Metrics();
        var lastMetrics = lastItem.Metrics();
        if (firstMetrics.qjm() is null || lastMetrics.qjm() is null)
            return 0;

        // The span runs from the first item's start, less qjc and qjg, to the last item's start
        // plus __nfbd340a5b52a96b852d09a12, qje and qji.
        var start = firstMetrics.qjm().__n0e34baca6f5bb7676b357ab8() - firstMetrics.qjc() - firstMetrics.qjg();
        return lastMetrics.qjm().__n0e34baca6f5bb7676b357ab8() + lastMetrics.qjm().__nfbd340a5b52a96b852d09a12() + (lastMetrics.qje() + lastMetrics.qji()) - start;
    }

    public static double GetLastItemOuterSize(RenderedItem[] items)
    {
        if (items is null || items.Length == 0)
            return 0;

        var lastItem = GetItem(items, true);
        if (lastItem is null)
            return 0;

        var metrics = lastItem.Metrics();
        if (metrics.qjm() is null)
            return 0;

        return metrics.qjm().__n0e34baca6f5bb7676b357ab8() + metrics.qjm().__nfbd340a5b52a96b852d09a12() + (metrics.qje() + metrics.qji());
    }

    static RenderedItem GetItem(RenderedItem[] items, bool last)
    {
        if (items is not null && items.Length != 0)
            return items[last ? items.Length - 1 : 0];
        return null;
    }
}
