/*
 * Holds per-document interning dictionaries for six value types and a queue of recently used cache
 * items. TrackRecent keeps the queue bounded by handing the oldest item to ColorFactory.brgr.
 * TrimCaches and ClearCaches empty any dictionary that has reached a limit.
 */
using System.Collections.Generic;

internal sealed class ObjectCache
{
    private CacheItem lastItem;

    private readonly PdfDocument2 document;

    private readonly Queue<CacheItem> recentItems = new Queue<CacheItem>(5000);

    private readonly Dictionary<ContentId, ContentId> contentIds = new Dictionary<ContentId, ContentId>(4861);

    private readonly Dictionary<FillStyle2, FillStyle2> fillStyles = new Dictionary<FillStyle2, FillStyle2>(4861);

    private readonly Dictionary<FontKey, FontKey> fontKeys = new Dictionary<FontKey, FontKey>(4861);

    private readonly Dictionary<EvaluationContext, EvaluationContext> evaluationContexts = new Dictionary<EvaluationContext, EvaluationContext>(4861);

    private readonly Dictionary<GraphicsState, GraphicsState> graphicsStates = new Dictionary<GraphicsState, GraphicsState>(4861);

    private readonly Dictionary<BrushKey, BrushKey> brushKeys = new Dictionary<BrushKey, BrushKey>(4861);

    internal ObjectCache(PdfDocument2 owner)
    {
        document = owner;
    }

    public void TrackRecent(CacheItem item)
    {
        // An item identical to the previous call's is skipped, so back-to-back uses add one entry;
        // the same item used again later is queued again.
        if ((object) item != (object) lastItem)
        {
            recentItems.Enqueue(lastItem = item);
            // With 4999 queued, the next new item makes 5000 and the oldest leaves at once, so at
            // most 4999 remain after each call.
            if (recentItems.Count >= 5000)
            {
                ColorFactory.brgr(recentItems.Dequeue());
            }
        }
    }

    internal void ClearCaches()
    {
        TrimCaches(62851);
    }

    internal void TrimCaches(int limit)
    {
        ClearIfFull(contentIds, limit);
        ClearIfFull(fillStyles, limit);
        ClearIfFull(fontKeys, limit);
        ClearIfFull(evaluationContexts, limit);
        ClearIfFull(graphicsStates, limit);
        ClearIfFull(brushKeys, limit);
    }

    private static T Intern<T>(T item, IDictionary<T, T> cache) where T : CachedHashEquatable<T>
    {
        // An item whose hash is already cached is returned as it is, with no lookup. Otherwise the
        // first equal instance stored wins, and the new item is kept only when none exists.
        if (item.IsHashCached())
        {
            return item;
        }
        if (!cache.TryGetValue(item, out T existing))
        {
            item.ComputeHash();
            cache.Add(item, existing = item);
        }
        return existing;
    }

    private static void ClearIfFull<T>(IDictionary<T, T> cache, int limit)
    {
        if (cache.Count >= limit)
        {
            // Empties the whole dictionary rather than trimming it down.
            cache.Clear();
        }
    }
}
