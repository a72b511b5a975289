/*
 * Thread-safe least-recently-used cache of rendered text-decoration groups, keyed by transform,
 * flag, level, effect, paint and bounds, with one shared lazy instance and a limit on both entry
 * count and estimated bytes. Operations that touch the collections take syncRoot, and entries,
 * accessOrder and nodes change together: each cached key has one list node, and the list front is
 * the most recently used. Bitmaps handed out are counted in refCounts through TryGet, Retain and
 * Release; a group with any counted bitmap is pinned, which keeps it from eviction and from
 * disposal when its key is overwritten.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Numerics;

/// <summary>
/// Pdf render cache
/// </summary>
internal sealed class ResultCache2 : IDisposable
{
    private readonly Dictionary<CacheKey, TextDecorationRenderer.CachedDecoration> entries;
    private readonly LinkedList<CacheKey> accessOrder;                    //Keeping track of access order
    private readonly Dictionary<CacheKey, LinkedListNode<CacheKey>> nodes; //For O(1) removal
    private readonly Dictionary<ImageBuffer<float>, int> refCounts;     //Reference counting for bitmaps
    private readonly object syncRoot = new object();
    /// <summary>
    /// Lazy&lt;T&gt; defaults to a thread-safe mode, so concurrent first calls to GetInstance still
    /// build one shared cache.
    /// </summary>
    private static readonly Lazy<ResultCache2> instance = new Lazy<ResultCache2>(() => new ResultCache2());
    private readonly int maxCount;
    private readonly long maxBytes;
    /// <summary>
    /// Running sum of EstimateBytes over every stored group, updated on each insert, replace and
    /// eviction.
    /// </summary>
    private long currentBytes;

    //Default: conservative limits
    public ResultCache2() : this(maxCount: 65536, maxBytes: 128L * 1024 * 1024)
    {
    }

    /// <summary>
    /// The limits are not validated and act as soft caps: the entry just stored and every pinned
    /// entry are skipped by eviction, so count and bytes can stay above them.
    /// </summary>
    public ResultCache2(int maxCount, long maxBytes = 128L * 1024 * 1024)
    {
        this.maxCount      = maxCount;
        this.maxBytes = maxBytes;
        entries     = new Dictionary<CacheKey, TextDecorationRenderer.CachedDecoration>();
        accessOrder   = new LinkedList<CacheKey>();
        nodes = new Dictionary<CacheKey, LinkedListNode<CacheKey>>();
        refCounts = new Dictionary<ImageBuffer<float>, int>();
    }

    internal static ResultCache2 GetInstance()                      => instance.Value;
    internal      int   GetMaxCount()                  => maxCount;
    internal      long  GetMaxBytes()               => maxBytes;
    internal long GetCurrentBytes()
    {
        lock (syncRoot)
        {
            return currentBytes;
        }
    }

    internal int GetCount()
    {
        lock (syncRoot)
        {
            return entries.Count;
        }
    }

    /// <summary>
    /// A hit moves the key to the front and adds one reference to each of the group's non-null
    /// bitmaps, so each hit needs a matching Release per bitmap or the entry stays pinned; a miss
    /// changes nothing.
    /// </summary>
    public bool TryGet(Matrix3x2 transform, bool isEnabled, int level, DecorationEffect colorSpace, Paint format, BoundsF options, out TextDecorationRenderer.CachedDecoration result)
    {
        lock (syncRoot)
        {
            var key = new CacheKey(transform, isEnabled, level, colorSpace, format, options);

            if (entries.TryGetValue(key, out result))
            {
                // Move to front (LRU update)
                MoveToFront(key);

                // Increase reference counts for bitmaps in this group
                RetainBitmaps(result);

                return true;
            }

            result = default;

            return false;
        }
    }

    /// <summary>
    /// Replacing an existing key shifts currentBytes by the size difference and disposes the old
    /// group only when unpinned; replacement never calls Evict, even when the new group is larger.
    /// Example: a 4,000-byte group replaced by an 8,000-byte one raises currentBytes by 4,000.
    /// </summary>
    public void Store(Matrix3x2 transform, bool isEnabled, int level, DecorationEffect colorSpace, Paint format, BoundsF options, TextDecorationRenderer.CachedDecoration group)
    {
        lock (syncRoot)
        {
            var key = new CacheKey(transform, isEnabled, level, colorSpace, format, options);

            // Store group in cache
            if (entries.TryGetValue(key, out var existing))
            {
                // Update existing entry — adjust total memory accordingly.
                currentBytes += EstimateBytes(group) - EstimateBytes(existing);

                // Release old rendered content if unreferenced by other entries.
                if (!IsPinned(existing))
                {
                    existing.Dispose();
                }

                entries[key] = group;
                MoveToFront(key);
            }
            else
            {
                // Store new group in cache.
                entries[key] = group;
                currentBytes   += EstimateBytes(group);

                // The new key goes to the front as most recent, and its node is kept so
                // MoveToFront and Evict can unlink it without searching the list.
                var node = accessOrder.AddFirst(key);

                nodes[key] = node;

                // Evict if over limit - pass the new entry to protect it
                if (entries.Count > maxCount || currentBytes > maxBytes)
                {
                    Evict(key);
                }
            }
        }
    }

    /// <summary>
    /// Adds one reference whether or not the bitmap belongs to a cached group; while counted, it
    /// pins every group that holds it.
    /// </summary>
    public void Retain(ImageBuffer<float> bitmap)
    {
        if (bitmap == null)
        {
            return;
        }

        lock (syncRoot)
        {
            IncrementRefCount(bitmap);
        }
    }

    private void IncrementRefCount(ImageBuffer<float> bitmap)
    {
        // GetValueOrDefault yields 0 for an untracked bitmap, so the first Retain stores 1.
        refCounts[bitmap] = refCounts.GetValueOrDefault(bitmap) + 1;
    }

    /// <summary>
    /// Increases reference count for all bitmaps in a rendered group.
    /// </summary>
    private void RetainBitmaps(TextDecorationRenderer.CachedDecoration group)
    {
        if (group.underlineHandle != null)
        {
            IncrementRefCount(group.underlineHandle);
        }

        if (group.strikeoutHandle != null)
        {
            IncrementRefCount(group.strikeoutHandle);
        }

        if (group.overlineHandle != null)
        {
            IncrementRefCount(group.overlineHandle);
        }
    }

    /// <summary>
    /// Removing the entry at zero unpins the groups that hold the bitmap, but nothing is evicted
    /// until the next Store of a new key. Releasing an untracked bitmap does nothing, so extra
    /// releases never leave a count below 1.
    /// </summary>
    public void Release(ImageBuffer<float> bitmap)
    {
        if (bitmap == null)
        {
            return;
        }

        lock (syncRoot)
        {
            if (refCounts.TryGetValue(bitmap, out var count))
            {
                count--;

                if (count <= 0)
                {
                    refCounts.Remove(bitmap);
                    return;
                }

                refCounts[bitmap] = count;
            }
        }
    }

    /// <summary>
    /// Reuses the same node object, so the node stored in nodes stays valid; a key with no node is
    /// left alone.
    /// </summary>
    private void MoveToFront(CacheKey key)
    {
        if (nodes.TryGetValue(key, out var node))
        {
            accessOrder.Remove(node);
            accessOrder.AddFirst(node);
        }
    }

    /// <summary>
    /// Example: with maxCount 2, stored A then B, storing C makes the count 3; the scan from the
    /// tail picks A and stops at count 2, or picks B if A is pinned, and C is never chosen.
    /// </summary>
    private void Evict(CacheKey protectedKey)
    {
        // Evict until both the entry-count and memory limits are satisfied.
        // Each outer iteration scans from the LRU tail to find an evictable entry.
        // Scanning repeats until we find one or exhaust the list (entire cache pinned).
        while (entries.Count > maxCount || currentBytes > maxBytes)
        {
            var node    = (LinkedListNode<CacheKey>?)null;
            var key = default(CacheKey);

            for (var id = accessOrder.Last; id != null; id = id.Previous)
            {
                var candidate    = id.Value;
                if (candidate.Equals(protectedKey))
                {
                    continue;
                }

                // Relies on every list node having a matching dictionary entry.
                var group = entries[candidate];
                if (IsPinned(group))
                {
                    continue;
                }

                node   = id;
                break;
            }

            // All entries (excluding the newly-inserted one) are referenced; stop evicting.
            if (node == null)
            {
                break;
            }

            key = node.Value;

            var evicted = entries[key];

            accessOrder.Remove(node);
            nodes.Remove(key);
            entries.Remove(key);

            // Subtract estimated memory before disposing
            currentBytes -= EstimateBytes(evicted);

            // Only unpinned groups get here, so no counted bitmap of this group is disposed.
            evicted.Dispose();
        }
    }

    /// <summary>
    /// Estimates memory usage of a rendered group in bytes.
    /// </summary>
    private static long EstimateBytes(TextDecorationRenderer.CachedDecoration group)
    {
        // A group whose three handles are all null costs 0 bytes. Example: lnc() 200 and lne() 20
        // give 16,000 bytes for one bitmap; the long casts stop large sizes from overflowing int.
        return EstimateBytes(group.underlineHandle) + EstimateBytes(group.strikeoutHandle) + EstimateBytes(group.overlineHandle);
    }

    private static long EstimateBytes(ImageBuffer<float>? bitmap)
    {
        // BGRA = 4 bytes per pixel
        if (bitmap != null)
        {
            return (long)bitmap.lnc() * (long)bitmap.lne() * 4L;
        }

        return 0;
    }

    /// <summary>
    /// Presence in refCounts means a count of at least 1, because Release removes entries that
    /// reach zero.
    /// </summary>
    private bool IsPinned(TextDecorationRenderer.CachedDecoration group)
    {
        // An entry is pinned if any of its bitmaps still has a positive ref count.
        if (group.underlineHandle != null && refCounts.ContainsKey(group.underlineHandle))
        {
            return true;
        }

        if (group.strikeoutHandle != null && refCounts.ContainsKey(group.strikeoutHandle))
        {
            return true;
        }

        if (group.overlineHandle != null && refCounts.ContainsKey(group.overlineHandle))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Releases all cached groups and clears the cache.
    /// </summary>
    public void Dispose()
    {
        // Disposes every cached group, pinned ones included, and clears the counts, but the cache
        // remains usable for later calls.
        lock (syncRoot)
        {
            foreach (var id in entries)
            {
                id.Value.Dispose();
            }

            entries.Clear();
            accessOrder.Clear();
            nodes.Clear();
            refCounts.Clear();
            currentBytes = 0;
        }
    }

    /// <summary>
    /// Key for render cache entry.
    /// </summary>
    private readonly struct CacheKey : IEquatable<CacheKey>
    {
        private readonly Matrix3x2 transform;
        private readonly bool isEnabled;
        private readonly int level;
        private readonly DecorationEffect colorSpace;
        private readonly Paint format;
        private readonly BoundsF options;

        public CacheKey(Matrix3x2 transform, bool isEnabled, int level, DecorationEffect colorSpace, Paint format, BoundsF options)
        {
            this.transform = transform;
            this.isEnabled = isEnabled;
            this.level = level;
            this.colorSpace = colorSpace;
            this.format = format;
            this.options = options;
        }

        // Group state - only include fields that affect rendered group output
        public Matrix3x2 GetTransform()
        {
            return transform;
        }

        public bool GetIsEnabled()
        {
            return isEnabled;
        }

        public int GetLevel()
        {
            return level;
        }
        public DecorationEffect   GetColorSpace()
        {
            return colorSpace;
        }

        public Paint GetFormat()
        {
            return format;
        }
        public BoundsF GetOptions()
        {
            return options;
        }

        /// <summary>
        /// colorSpace is compared null-safely: two nulls match, and null against non-null does not;
        /// format and options use their own Equals.
        /// </summary>
        public bool Equals(CacheKey other)
        {
            return GetTransform().Equals(other.GetTransform()) && GetIsEnabled() == other.GetIsEnabled() && GetLevel() == other.GetLevel()
                                               &&
                                               (GetColorSpace() == null
                                                   ? other.GetColorSpace() == null
                                                   : other.GetColorSpace() != null && GetColorSpace().Equals(other.GetColorSpace()))
                                               &&
                                               GetFormat().Equals(other.GetFormat())
                                               &&
                                               GetOptions().Equals(other.GetOptions());
        }

        public override bool Equals(object? obj)
        {
            return obj is CacheKey other && Equals(other);
        }

        /// <summary>
        /// A null colorSpace adds 0, and unchecked lets the 527 and 31 combination wrap on
        /// overflow.
        /// </summary>
        public override int GetHashCode()
        {
            unchecked
            {
                var hash = 527                                                                   + GetTransform().GetHashCode();
                hash =  (hash * 31) + GetIsEnabled().GetHashCode();
                hash =  (hash * 31) + GetLevel();
                hash = (hash * 31) + (GetColorSpace() == null ? 0 : GetColorSpace()!.GetHashCode());
                hash = (hash * 31) + GetFormat().GetHashCode();
                hash = (hash * 31) + GetOptions().GetHashCode();
                return hash;
            }
        }
    }
}
