/*
 * Identifies a font by an id combined onto a fixed package base URI and serves its bytes in two
 * forms. GetSourceItem lazily creates a SourceItem that streams the wrapped FontBase, parses its
 * metadata and fills four typeface slots. GetEncodedItem lazily creates an EncodedItem that
 * re-encodes that parsed metadata with its Format, options and Mappings, and streams the result in
 * place of the source when it is non-empty. Equality between entries compares only the id. Raw
 * byte arrays are wrapped in an in-memory source under a counter-based generated name.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;

internal sealed class FontCacheEntry : Uri, IEquatable<FontCacheEntry>
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)] private readonly string identifier;

    /// <summary>
    /// Set to true when an EncodedItem is built for this entry; SetCacheEnabled can also change it
    /// directly.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)] private bool cacheEnabled;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)] private readonly FontBase source;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)] private SourceItem? sourceItem;

    /// <summary>
    /// Created on the first GetEncodedItem call and dropped by ResetEncodedItem, so the next call
    /// builds a fresh item that encodes again with whatever settings it is then given.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)] private EncodedItem? encodedItem;

    internal FontCacheEntry(string id, FontBase topContent)
          : base(UriHelper.CombineUriString(BaseUri, id, null))
    {
        this.identifier = id;
        this.source = topContent;
    }

    /// <summary>
    /// The generated name becomes the id, so each byte array gets its own id and two such entries
    /// do not compare equal.
    /// </summary>
    internal FontCacheEntry(byte[] bytes)
         : this(InMemorySource.CreateUniqueName(false), new InMemorySource(bytes))
    {
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly Uri BaseUri = UriHelper.CreatePackageUri(StringResources.GetString(1104249979));

    internal string GetLocalPath()
    {
        return this.identifier;
    }

    internal bool IsCacheEnabled()
    {
        return this.cacheEnabled;
    }

    internal void SetCacheEnabled(bool value)
    {
        this.cacheEnabled = value;
    }

    internal SourceItem GetSourceItem()
    {
        return this.sourceItem ??= new SourceItem(this);
    }

    internal EncodedItem GetEncodedItem()
    {
        return this.encodedItem ??= new EncodedItem(this);
    }

    internal void ResetEncodedItem()
    {
        this.encodedItem = null;
    }

    public override int GetHashCode()
    {
        return base.GetHashCode();
    }

    public override bool Equals(object o)
    {
        // Objects that are not FontCacheEntry fall back to Uri equality; two entries compare by id
        // alone.
        if (o is not FontCacheEntry item)
            return base.Equals(o);

        return this.GetLocalPath() == item.GetLocalPath();
    }

    public bool Equals(FontCacheEntry? o)
    {
        return this.GetLocalPath() == o?.GetLocalPath();
    }

    /// <summary>
    /// Streams the owner's source and keeps its parsed metadata and typeface slots; EncodedItem
    /// overrides the stream, copy and loading steps.
    /// </summary>
    [DefaultMember("Item")]
    internal class SourceItem : FontBase
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private LazyValue<FontFile2> metadata;

        /// <summary>
        /// Four slots from CreateTypefaces, indexed by a FontPanose value cast to int; GetSubItem
        /// can fill empty slots later.
        /// </summary>
        private CachedTypeface?[]? typefaces;

        private readonly FontCacheEntry owner;

        internal SourceItem(FontCacheEntry owner)
        {
            this.owner = owner;
        }

        internal FontCacheEntry GetOwner()
        {
            return this.owner;
        }

        internal sealed override Uri GetUri()
        {
            return this.GetOwner();
        }

        internal sealed override string GetExtension()
        {
            return Path.GetExtension(this.GetOwner().GetLocalPath());
        }

        internal sealed override DateTime GetLastWriteTime()
        {
            return this.GetOwner().source.GetLastWriteTime();
        }

        internal FontFile2 GetMetadata()
        {
            // Loads through the overridable LoadMetadata only while metadata has no value, then
            // converts the stored value back to FontFile2.
            if (!this.metadata.HasValue())
                this.metadata = (LazyValue<FontFile2>)this.LoadMetadata();

            return (FontFile2)this.metadata;
        }

        private CachedTypeface?[] GetTypefaces()
        {
            return this.typefaces ??= CreateTypefaces(this);
        }

        internal CachedTypeface? GetSubItem(FontPanose panose)
        {
            // panose must convert to 0 through 3, because the slot array holds four entries.
            var index = (int)panose;
            var result = this.GetTypefaces()[index];

            // An empty slot is filled only when metadata loaded and its check method returns true.
            // The new CachedTypeface is built with -1 and stored, so later calls for the same
            // panose reuse it; otherwise null is returned.
            if (result == null)
            {
                var file = this.GetMetadata();

                if (file != null && file.__n3016804cdec5f1ab13e2b764())
                    this.typefaces![index] = result = new CachedTypeface(new TypefaceKey(this.GetUri(), panose), -1, (FontFaceBase)(object)file);
            }

            return result;
        }

        internal override Stream OpenStream()
        {
            return this.GetOwner().source.OpenStream();
        }

        internal virtual void CopyContentTo(Stream target)
        {
            // The source stream is disposed after copying; the target is left open.
            using (var streamAccess = this.OpenStream())
                streamAccess.CopyTo(target);
        }

        private protected virtual FontFile2? LoadMetadata()
        {
            try
            {
                return HandlerRegistry.Resolve(this);
            }
            catch (Exception ex)
            {
                if (ExceptionExtensions.IsFatal(ex))
                    throw;

                return null;
            }
        }

        private static CachedTypeface?[] CreateTypefaces(FontBase content)
        {
            var groups = new CandidateGroupSet(new UriItemCollection[] { new UriItemCollection(content.GetUri(), new FontBase[] { content }) });

            var typefaces = new CachedTypeface?[4];

            if (groups.Count > 0)
            {
                var enumerator = groups.mas();

                try
                {
                    // Only the first face is taken.
                    if (enumerator.MoveNext())
                    {
                        var face = enumerator.Current;

                        if (!face.UsesDefaultKey())
                        {
                            // Each typeface in the fallback chain lands in the slot given by its
                            // key's hxs value, and a later typeface with the same slot replaces an
                            // earlier one. A face that uses the default key leaves all four slots
                            // empty.
                            foreach (var typeface in face.GetFallbackChain())
                            {
                                var index = (int)typeface.GetKey().hxs();
                                typefaces[index] = typeface;
                            }
                        }
                    }
                }
                finally
                {
                    // The enumerator is disposed even when reading a face throws.
                    enumerator.Dispose();
                }
            }

            return typefaces;
        }
    }

    private sealed class InMemorySource : FontBase
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static int counter;

        private readonly byte[] data;

        internal InMemorySource(byte[] bytes)
        {
            this.data = bytes;
        }

        internal static string CreateUniqueName(bool isFolder)
        {
            // The suffix depends on isFolder; FontCacheEntry passes false.
            return StringResources.GetString(1104249934) + Interlocked.Increment(ref counter).ToString() + (isFolder ? StringResources.GetString(1104342381) : StringResources.GetString(1104342392));
        }

        /// <summary>
        /// A SourceItem over this source answers URI and extension from its owner, but
        /// GetLastWriteTime forwards here and throws NotSupportedException.
        /// </summary>
        internal override Uri GetUri()
        {
            throw new NotSupportedException();
        }

        internal override string GetExtension()
        {
            throw new NotSupportedException();
        }

        internal override DateTime GetLastWriteTime()
        {
            throw new NotSupportedException();
        }

        internal override Stream OpenStream()
        {
            // Read-only stream over the held array; each call returns a new stream starting at
            // position zero.
            return new MemoryStream(this.data, false);
        }
    }

    /// <summary>
    /// Format, options and Mappings must be set before the first OpenStream, CopyContentTo or
    /// LoadMetadata call, because the encoded bytes are produced once and later changes are not
    /// applied.
    /// </summary>
    internal sealed class EncodedItem : SourceItem
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private byte[]? encoded;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private IFontInfo? format;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private FontTableKind options;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private IEnumerable<KeyValuePair<int, int>>? mappings;

        internal EncodedItem(FontCacheEntry source)
            : base(source)
        {
            source.SetCacheEnabled(true);
        }

        internal IFontInfo? Format
        {
            get { return this.format; }
            set { this.format = value; }
        }

        internal FontTableKind GetOptions()
        {
            return this.options;
        }

        internal void SetOptions(FontTableKind value)
        {
            this.options = value;
        }

        internal IEnumerable<KeyValuePair<int, int>>? Mappings
        {
            get { return this.mappings; }
            set { this.mappings = value; }
        }

        /// <summary>
        /// Encodes from the owner's SourceItem metadata, not this item's own, and caches the
        /// result, including an empty array.
        /// </summary>
        private byte[] GetEncodedBytes()
        {
            if (this.encoded == null)
                this.encoded = Encode(this.GetOwner().GetSourceItem().GetMetadata(), this.format, this.options, this.mappings);

            return this.encoded;
        }

        internal override Stream OpenStream()
        {
            var bytes = this.GetEncodedBytes();

            // An empty encoding, as when metadata is null or of another type, falls back to the
            // unencoded source stream.
            if (bytes.Length != 0)
                return new MemoryStream(bytes, false);

            return base.OpenStream();
        }

        internal override void CopyContentTo(Stream target)
        {
            var bytes = this.GetEncodedBytes();

            if (bytes.Length != 0)
            {
                StreamExtensions2.WriteBytes(target, bytes);
                return;
            }

            base.CopyContentTo(target);
        }

        private static byte[] Encode(FontFile2 file, IFontInfo? format, FontTableKind kind, IEnumerable<KeyValuePair<int, int>>? mappings)
        {
            // A table collection is encoded whole and an entry collection by its first entry only;
            // any other value, null included, yields an empty array.
            if ((object)file is TableCollection tables)
                return tables.amrb(format, kind, mappings);

            if ((object)file is EntryCollection entries)
                return entries[0].amrb(format, kind, mappings);

            return Array.Empty<byte>();
        }

        private protected override FontFile2? LoadMetadata()
        {
            // Filling the encoded cache before base loading means HandlerRegistry.Resolve receives
            // an item whose stream already serves the encoded bytes, whenever encoding produced
            // any.
            if (this.encoded == null)
                this.encoded = Encode(this.GetOwner().GetSourceItem().GetMetadata(), this.format, this.options, this.mappings);

            return base.LoadMetadata();
        }
    }
}
