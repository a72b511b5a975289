/*
 * Keeps rendered glyph entries in a least-recently-used cache that is bounded by both entry count
 * and estimated byte size. Each entry is keyed by transform matrix, flag, size, paint, path state
 * and rectangle. A dictionary holds the entries, while a linked list and a node lookup dictionary
 * track recency, and all three change together. TryGet moves a hit to the front and pins its
 * buffers, so each successful lookup needs a matching Unpin per non-null buffer before the entry
 * can be evicted again. Put inserts at the front and evicts from the back, skipping pinned entries
 * and the one just added. Each member that touches the collections or the byte total takes
 * _lockItem.
 */
using System;
using System.Collections.Generic;
using System.Numerics;

/// <summary>
/// A least-recently-used cache for rendered glyph entries, limited by entry count and total buffer size.
/// </summary>
/// <remarks>
/// Entries whose buffers are pinned are not evicted.
/// </remarks>
internal sealed partial class GlyphCache : IDisposable
{
    /// <summary>
    /// Holds the cached entries; its keys always match the keys of _itemRecenciesDict, since
    /// insert, evict and Dispose update both.
    /// </summary>
    private readonly Dictionary<GlyphCacheKey, Surface.GlyphEntry> _itemDict;

    /// <summary>
    /// Linked list indexed by item recency (most recent at the start).
    /// </summary>
    private readonly LinkedList<GlyphCacheKey> _itemRecencies;

    /// <summary>
    /// Dictionary for checking if an item is already in the recency list.
    /// </summary>
    private readonly Dictionary<GlyphCacheKey, LinkedListNode<GlyphCacheKey>> _itemRecenciesDict;

    /// <summary>
    /// Pin counts of buffers that are in use and must not be evicted.
    /// </summary>
    private readonly Dictionary<ImageBuffer<float>, int> _itemEvictionsDict;

    /// <summary>
    /// Both limits are checked only after a new key is inserted; a buffer counts as width × height
    /// × 4 bytes.
    /// </summary>
    private readonly int _embeddedItemLimit;
    private readonly long _embeddedTotalSizeLimit;
    /// <summary>
    /// Running estimate of the bytes held by all entries, adjusted on insert, replace and evict.
    /// </summary>
    private long _embeddedTotalSize;

    /// <summary>
    /// Defaults are 64 × 1024 = 65,536 entries and 128 × 1024 × 1024 = 134,217,728 bytes.
    /// </summary>
    public GlyphCache() : this(64 * 1024, 128 * 1024 * 1024)
    {
    }

    private readonly object _lockItem = new object();

    public GlyphCache(int embeddedItemLimit, long embeddedTotalSizeLimit = 128 * 1024 * 1024)
    {
        _embeddedItemLimit = embeddedItemLimit;
        _embeddedTotalSizeLimit = embeddedTotalSizeLimit;
        _itemDict = new Dictionary<GlyphCacheKey, Surface.GlyphEntry>();
        _itemRecencies = new LinkedList<GlyphCacheKey>();
        _itemRecenciesDict = new Dictionary<GlyphCacheKey, LinkedListNode<GlyphCacheKey>>();
        _itemEvictionsDict = new Dictionary<ImageBuffer<float>, int>();
    }

    /// <summary>
    /// Created on the first GetInstance call; Lazy&lt;T&gt; initializes it thread-safely by
    /// default.
    /// </summary>
    private static readonly Lazy<GlyphCache> _staticItemLazy = new Lazy<GlyphCache>(() => new GlyphCache(64 * 1024, 128 * 1024 * 1024));

    /// <summary>
    /// Returns the singleton glyph cache.
    /// </summary>
    internal static GlyphCache GetInstance()
    {
        return _staticItemLazy.Value;
    }

    internal int GetMaxEntries()
    {
        return _embeddedItemLimit;
    }

    internal long GetMaxBytes()
    {
        return _embeddedTotalSizeLimit;
    }

    internal long GetCurrentBytes()
    {
        lock (_lockItem)
        {
            return _embeddedTotalSize;
        }
    }

    internal int GetEntryCount()
    {
        lock (_lockItem)
        {
            return _itemDict.Count;
        }
    }

    public bool TryGet(Matrix3x2 matrix, bool option, int size,
        TransformedShape paint, PathState font, FloatRect glyphOptions, out Surface.GlyphEntry item)
    {
        lock (_lockItem)
        {
            // A fresh key is built for each call; GlyphCacheKey's Equals and GetHashCode make it
            // match a stored key whose components are equal.
            var hash = new GlyphCacheKey(matrix, option, size,
                paint, font, glyphOptions);

            if (_itemDict.TryGetValue(hash, out item))
            {
                MoveToMostRecent(hash);
                // Pinning on every hit keeps Put from evicting or disposing the returned entry
                // while the caller uses it. The caller must Unpin each non-null buffer, or the
                // entry stays ineligible for eviction.
                PinItem(item);

                return true;
            }

            item = default;
            return false;
        }
    }

    public void Put(Matrix3x2 matrix, bool option, int size,
        TransformedShape paint, PathState font, FloatRect glyphOptions, Surface.GlyphEntry item)
    {
        lock (_lockItem)
        {
            var hash = new GlyphCacheKey(matrix, option, size,
                paint, font, glyphOptions);

            Surface.GlyphEntry oldItem;
            if (_itemDict.TryGetValue(hash, out oldItem))
            {
                // Replacing an entry adjusts the total by the size difference. For example, an old
                // 16 × 16 buffer (1,024 bytes) replaced by a 32 × 32 one (4,096 bytes) adds 3,072.
                _embeddedTotalSize += GetItemSize(item) - GetItemSize(oldItem);

                // A pinned old entry is left undisposed because a caller may still hold it.
                if (!IsItemUsed(oldItem))
                {
                    oldItem.Dispose();
                }

                _itemDict[hash] = item;
                MoveToMostRecent(hash);

                // Replacement returns without checking the limits, so a larger replacement can
                // leave the total over the byte limit until the next new insertion.
                return;
            }

            _itemDict[hash] = item;
            _embeddedTotalSize += GetItemSize(item);

            // New keys go to the front of the recency list, and the node is stored so
            // MoveToMostRecent can relink it without searching.
            _itemRecenciesDict[hash] = _itemRecencies.AddFirst(hash);

            if (_itemDict.Count > _embeddedItemLimit
                || _embeddedTotalSize > _embeddedTotalSizeLimit)
            {
                // Passes the new key so eviction cannot drop the entry just added.
                EvictItems(hash);
            }
        }
    }

    /// <summary>
    /// Pins the <see cref="ImageBuffer{T}"/> so that entries using it are not evicted.
    /// </summary>
    /// <param name="buffer">The buffer to pin.</param>
    public void Pin(ImageBuffer<float> buffer)
    {
        // A null buffer is ignored, as in Unpin.
        if (buffer == null)
            return;

        lock (_lockItem)
        {
            PinBuffer(buffer);
        }
    }

    /// <summary>
    /// Pins each non-null buffer of the entry separately, matching the per-buffer checks in
    /// IsItemUsed.
    /// </summary>
    private void PinItem(Surface.GlyphEntry item)
    {
        if (item.Path != null)
        {
            PinBuffer(item.Path);
        }

        if (item.ImageCache != null)
        {
            PinBuffer(item.ImageCache);
        }

        if (item.MaskCache != null)
        {
            PinBuffer(item.MaskCache);
        }
    }

    /// <summary>
    /// Releases one pin of the <see cref="ImageBuffer{T}"/>.
    /// </summary>
    /// <param name="buffer">The buffer to unpin.</param>
    public void Unpin(ImageBuffer<float> buffer)
    {
        if (buffer == null)
            return;

        lock (_lockItem)
        {
            // Unpinning a buffer that has no count does nothing. When the count reaches zero the
            // buffer is removed, so IsItemUsed no longer sees it.
            if (_itemEvictionsDict.TryGetValue(buffer, out var count))
            {
                count--;
                if (count <= 0)
                {
                    _itemEvictionsDict.Remove(buffer);
                }
                else
                {
                    _itemEvictionsDict[buffer] = count;
                }
            }
        }
    }

    private void MoveToMostRecent(GlyphCacheKey key)
    {
        // A key that is not in the recency list is left alone.
        if (_itemRecenciesDict.TryGetValue(key, out var node))
        {
            _itemRecencies.Remove(node);
            _itemRecencies.AddFirst(node);
        }
    }

    /// <summary>
    /// Evict items while limit is exceeded.
    /// </summary>
    /// <param name="key">The key of the item that must not be evicted.</param>
    private void EvictItems(GlyphCacheKey key)
    {
        while (_itemDict.Count > _embeddedItemLimit
            || _embeddedTotalSize > _embeddedTotalSizeLimit)
        {
            LinkedListNode<GlyphCacheKey> toValuedNode = null;
            GlyphCacheKey toValuedKey;
            Surface.GlyphEntry toValuedItem;

            // Walks from the least recent end toward the front and takes the first entry that is
            // neither the protected key nor pinned.
            for (var node = _itemRecencies.Last; node != null; node = node.Previous)
            {
                var k = node.Value;
                if (k.Equals(key))
                    continue;

                var v = _itemDict[k];
                if (!IsItemUsed(v))
                {
                    toValuedNode = node;
                    break;
                }
            }

            // If every remaining entry is pinned or protected, eviction stops and the cache may
            // stay above its limits.
            if (toValuedNode == null)
            {
                break;
            }

            toValuedKey = toValuedNode.Value;
            toValuedItem = _itemDict[toValuedKey];

            _itemRecencies.Remove(toValuedNode);
            _itemRecenciesDict.Remove(toValuedKey);
            _itemDict.Remove(toValuedKey);
            _embeddedTotalSize -= GetItemSize(toValuedItem);

            // The entry is disposed only after it has been removed from all three collections and
            // from the size total.
            toValuedItem.Dispose();
        }
    }

    private static long GetItemSize(Surface.GlyphEntry item)
    {
        return GetItemSize(item.Path) + GetItemSize(item.ImageCache) + GetItemSize(item.MaskCache);
    }

    private static long GetItemSize(ImageBuffer<float> buffer)
    {
        // The cast to long comes before the multiplication, so large buffers do not overflow int;
        // 4 is the byte size of a float.
        if (buffer != null)
            return (long)buffer.GetWidth() * buffer.GetHeight() * 4;

        return 0;
    }

    /// <summary>
    /// An entry counts as used if any one of its buffers has a pin count.
    /// </summary>
    private bool IsItemUsed(Surface.GlyphEntry item)
    {
        if (item.Path != null && _itemEvictionsDict.ContainsKey(item.Path))
        {
            return true;
        }

        if (item.ImageCache != null && _itemEvictionsDict.ContainsKey(item.ImageCache))
        {
            return true;
        }

        if (item.MaskCache != null && _itemEvictionsDict.ContainsKey(item.MaskCache))
        {
            return true;
        }

        return false;
    }

    public void Dispose()
    {
        lock (_lockItem)
        {
            // Disposes every entry, pinned or not, and clears the pin counts, which leaves the
            // cache empty but still usable.
            foreach (var entry in _itemDict)
            {
                entry.Value.Dispose();
            }

            _itemDict.Clear();
            _itemRecencies.Clear();
            _itemRecenciesDict.Clear();
            _itemEvictionsDict.Clear();
            _embeddedTotalSize = 0;
        }
    }

    private readonly struct GlyphCacheKey : IEquatable<GlyphCacheKey>
    {
        private readonly Matrix3x2 _matrix;
        private readonly bool _option;
        private readonly int _size;
        private readonly TransformedShape _paint;
        private readonly PathState _font;
        private readonly FloatRect _glyphOptions;

        public GlyphCacheKey(Matrix3x2 matrix, bool option, int size, TransformedShape paint, PathState font, FloatRect glyphOptions)
        {
            _matrix = matrix;
            _option = option;
            _size = size;
            _paint = paint;
            _font = font;
            _glyphOptions = glyphOptions;
        }

        public Matrix3x2 GetMatrix()
        {
            return _matrix;
        }

        public bool GetOption()
        {
            return _option;
        }

        public int GetSize()
        {
            return _size;
        }

        public TransformedShape GetPaint()
        {
            return _paint;
        }

        public PathState GetFont()
        {
            return _font;
        }

        public FloatRect GetGlyphOptions()
        {
            return _glyphOptions;
        }

        public bool Equals(GlyphCacheKey other)
        {
            if (GetMatrix().Equals(other.GetMatrix()) && GetOption() == other.GetOption() && GetSize() == other.GetSize())
            {
                // Paint may be null: two null paints match, and a null paint never matches a
                // non-null one.
                if (GetPaint() == null ? other.GetPaint() == null : other.GetPaint() != null && GetPaint().Equals(other.GetPaint()))
                {
                    if (GetFont().Equals(other.GetFont()))
                    {
                        return GetGlyphOptions().Equals(other.GetGlyphOptions());
                    }
                }
            }

            return false;
        }

        public override bool Equals(object obj)
        {
            if (obj is GlyphCacheKey key)
            {
                return Equals(key);
            }

            return false;
        }

        public override int GetHashCode()
        {
            // Combines the component hashes from a seed of 527 with a multiplier of 31. Every
            // component compared in Equals feeds the hash, so equal keys hash alike.
            return (((((527 + GetMatrix().GetHashCode()) * 31 + GetOption().GetHashCode()) * 31 + GetSize()) * 31
                + (GetPaint() == null ? 0 : GetPaint().GetHashCode())) * 31 + GetFont().GetHashCode()) * 31 + GetGlyphOptions().GetHashCode();
        }
    }
}
