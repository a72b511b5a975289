sealed partial class EmbeddedUri : System.Uri, System.IEquatable<EmbeddedUri>
{
    [global::System.Reflection.DefaultMember("Item")]
    internal partial class ResourceAccessor : StreamSource
    {
        /// <summary>
        /// The accessor takes every URI, name, timestamp and stream it reports from this owner, so
        /// it can only read what the owner's source and source path provide.
        /// </summary>
        internal ResourceAccessor(EmbeddedUri owner)
        {
            this.owner = owner;
        }
    
        internal EmbeddedUri GetOwner()
        {
            return this.owner;
        }
    
        [global::System.Runtime.CompilerServices.SpecialName]
        internal sealed override System.Uri GetUri()
        {
            return this.GetOwner();
        }
    
        [global::System.Runtime.CompilerServices.SpecialName]
        internal sealed override string GetName()
        {
            // Only the extension of the source path is returned, not a file name: a source path of
            // "fonts/a.ttf" yields ".ttf".
            return System.IO.Path.GetExtension(this.GetOwner().GetSourcePath());
        }
    
        [global::System.Runtime.CompilerServices.SpecialName]
        internal sealed override System.DateTime GetLastModified()
        {
            return this.GetOwner().source.GetLastModified();
        }
    
        internal FontResource GetContent()
        {
            // LoadContent runs only while cachedContent.ixw() is false; otherwise the stored value
            // is returned, so an override of LoadContent decides what ends up cached here.
            if (!this.cachedContent.ixw())
            {
                this.cachedContent = (CachedValue<FontResource>)this.LoadContent();
            }
            return (FontResource)this.cachedContent;
        }
    
        private CacheEntry?[] GetEntries()
        {
            // The four-slot array is built by LoadEntries on first use and reused afterwards;
            // GetEntry writes into the same array.
            if (this.ssb == null)
            {
                this.ssb = LoadEntries(this);
            }
            return this.ssb;
        }
    
        internal CacheEntry? GetEntry(FontSimulation simulation)
        {
            // The simulation value indexes a four-element array, so it must be 0 to 3 or the
            // lookup throws IndexOutOfRangeException.
            var index = (int)simulation;
            CacheEntry? entry = this.GetEntries()[index];
            if (entry == null)
            {
                var content = this.GetContent();
                // An empty slot is filled only for symbolic content. For example, simulation 2
                // with ssb[2] null builds an entry keyed by this URI and simulation 2, stores it
                // in ssb[2], and later calls return it directly. The cast through object throws
                // InvalidCastException if the content is not a FontFaceBase.
                if (content != null && content.IsSymbolic())
                {
                    // Writing to ssb directly is fine here because GetEntries above has already
                    // created the array.
                    this.ssb[index] = entry = new CacheEntry(new EntryKey(this.GetUri(), simulation), -1, (FontFaceBase)(object)content);
                }
            }
            return entry;
        }
    
        internal override System.IO.Stream OpenStream()
        {
            return this.GetOwner().source.OpenStream();
        }
    
        internal virtual void CopyContentTo(System.IO.Stream target)
        {
            // Each call opens a new stream from the owner's source and disposes it after the copy;
            // TransformedAccessor overrides this to write its own bytes instead.
            using var stream = this.OpenStream();
            stream.CopyTo(target);
        }
    
        private protected virtual FontResource? LoadContent()
        {
            try
            {
                return CodecRegistry.Resolve(this);
            }
            catch (System.Exception ex)
            {
                // Fatal exceptions are rethrown with their original stack. Any other failure while
                // resolving the content gives null, so GetContent and GetEntry see no content
                // instead of an exception.
                if (ExceptionExtensions.IsFatal(ex))
                {
                    throw;
                }
                return null;
            }
        }
    
        [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        private CachedValue<FontResource> cachedContent;
    
        private readonly EmbeddedUri owner;
    
        private static CacheEntry?[] LoadEntries(StreamSource source)
        {
            // The source is wrapped as a one-element sequence under its own URI, so the collection
            // sees this resource alone.
            var faces = new FontFaceCollection(new ResourceSequence[] { new ResourceSequence(source.GetUri(), new StreamSource[] { source }) });
            var entries = new CacheEntry?[4];
            if (faces.Count <= 0)
            {
                // With no faces, all four slots stay null and GetEntry can only fill them for
                // symbolic content.
                return entries;
            }
            var enumerator = faces.GetFaceEnumerator();
            try
            {
                while (true)
                {
                    if (!enumerator.MoveNext())
                    {
                        break;
                    }
                    var face = enumerator.Current;
                    // Fallback faces contribute no entries.
                    if (face.IsFallback())
                    {
                        continue;
                    }
                    foreach (CacheEntry entry in face.GetFaces())
                    {
                        // Each entry is placed by the slot its une().tum() value gives; a later
                        // entry with the same value overwrites an earlier one.
                        var index = (int)entry.une().tum();
                        entries[index] = entry;
                    }
                }
            }
            finally
            {
                // The enumerator is disposed in finally, so it is released even if reading a face
                // throws.
                enumerator.Dispose();
            }
            return entries;
        }
    }

    /// <summary>
    /// Stream source over a byte array: OpenStream is the only supported member, and the URI, name
    /// and timestamp getters throw NotSupportedException.
    /// </summary>
    sealed private class InMemoryAccessor : StreamSource
    {
        internal static string CreateUniqueUri(bool alternate)
        {
            // The path is a resolved prefix, a counter value and one of two resolved suffixes
            // chosen by alternate. Interlocked.Increment gives each call a distinct value even
            // across threads, and the first call uses 1.
            return ResourceStrings.ResolveString(1898197775) + System.Threading.Interlocked.Increment(ref counter).ToString() + (alternate ? ResourceStrings.ResolveString(1898421201) : ResourceStrings.ResolveString(1898421214));
        }
    
        internal InMemoryAccessor(byte[] data)
        {
            this.data = data;
        }
    
        [global::System.Runtime.CompilerServices.SpecialName]
        internal sealed override System.Uri GetUri()
        {
            throw new System.NotSupportedException();
        }
    
        [global::System.Runtime.CompilerServices.SpecialName]
        internal sealed override string GetName()
        {
            throw new System.NotSupportedException();
        }
    
        [global::System.Runtime.CompilerServices.SpecialName]
        internal sealed override System.DateTime GetLastModified()
        {
            throw new System.NotSupportedException();
        }
    
        internal sealed override System.IO.Stream OpenStream()
        {
            // The MemoryStream wraps the array without copying, and writable false keeps readers
            // from changing it; each call returns an independent stream over the same bytes.
            return new System.IO.MemoryStream(this.data, false);
        }
    
        [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        private static int counter;
    
        private readonly byte[] data;
    }

    /// <summary>
    /// Accessor whose stream is the owner's content rewritten by Transform using Format, the
    /// options and Pairs; when Transform yields no bytes it serves the owner's original stream.
    /// </summary>
    internal sealed class TransformedAccessor : EmbeddedUri.ResourceAccessor
    {
        [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        private byte[]? data;
    
        [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        private IDocumentProperties? format;
    
        [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        private FontTableKind options;
    
        [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        private System.Collections.Generic.IEnumerable<System.Collections.Generic.KeyValuePair<int, int>>? pairs;
    
        internal TransformedAccessor(EmbeddedUri owner)
        : base(owner)
        {
            // Creating this accessor sets the owner's isCached flag to true, and the flag stays
            // true unless SetIsCached is called again.
            owner.SetIsCached(true);
        }
    
        internal IDocumentProperties? Format
        {
            get
            {
                return format;
            }
            set
            {
                this.format = value;
            }
        }
    
        internal FontTableKind GetOptions()
        {
            return this.options;
        }
    
        internal void SetOptions(FontTableKind options)
        {
            this.options = options;
        }
    
        internal System.Collections.Generic.IEnumerable<System.Collections.Generic.KeyValuePair<int, int>>? Pairs
        {
            get
            {
                return pairs;
            }
            set
            {
                this.pairs = value;
            }
        }
    
        private byte[] GetData()
        {
            // The transformed bytes are computed once and kept, so Format, the options and Pairs
            // must be set before the first OpenStream, CopyContentTo or LoadContent call. Later
            // changes have no effect until the owner's ResetTransformedAccessor drops this
            // accessor. The input is the plain accessor's content, not this accessor's.
            if (this.data == null)
            {
                this.data = Transform(this.GetOwner().GetAccessor().GetContent(), this.format, this.options, this.pairs);
            }
            return this.data;
        }
    
        internal sealed override System.IO.Stream OpenStream()
        {
            var bytes = this.GetData();
            // An empty result means Transform recognized neither resource kind, so the
            // untransformed source stream is used.
            if (bytes.Length != 0)
            {
                return new System.IO.MemoryStream(bytes, false);
            }
            return base.OpenStream();
        }
    
        internal sealed override void CopyContentTo(System.IO.Stream target)
        {
            var bytes = this.GetData();
            if (bytes.Length != 0)
            {
                StreamExtensions2.WriteBlock(target, bytes);
                return;
            }
            base.CopyContentTo(target);
        }
    
        private static byte[] Transform(FontResource? resource, IDocumentProperties? format, FontTableKind options, System.Collections.Generic.IEnumerable<System.Collections.Generic.KeyValuePair<int, int>>? pairs)
        {
            // A table collection is transformed as a whole, but a font collection uses only its
            // first font. Any other content, including null, gives an empty array.
            if ((object?)resource is FontTableCollection tables)
            {
                return tables.rhl(format, options, pairs);
            }
            if ((object?)resource is FontCollection fonts)
            {
                return fonts[0].rhl(format, options, pairs);
            }
            return System.Array.Empty<byte>();
        }
    
        private protected sealed override FontResource? LoadContent()
        {
            // Makes sure data is computed before base.LoadContent hands this accessor to
            // CodecRegistry.Resolve.
            if (this.data == null)
            {
                this.data = Transform(this.GetOwner().GetAccessor().GetContent(), this.format, this.options, this.pairs);
            }
            return base.LoadContent();
        }
    }

    internal string GetSourcePath()
    {
        return this.sourcePath;
    }

    internal bool GetIsCached()
    {
        return this.isCached;
    }

    internal void SetIsCached(bool value)
    {
        this.isCached = value;
    }

    internal EmbeddedUri.ResourceAccessor GetAccessor()
    {
        // A single plain accessor is created on first use and reused for the life of this URI.
        return this.accessor ?? (this.accessor = new ResourceAccessor(this));
    }

    internal EmbeddedUri.TransformedAccessor GetTransformedAccessor()
    {
        // A new transformed accessor starts with no Format, default options and no Pairs; callers
        // set these before reading from it.
        return this.transformedAccessor ?? (this.transformedAccessor = new TransformedAccessor(this));
    }

    internal void ResetTransformedAccessor()
    {
        // After this call, the next GetTransformedAccessor builds a fresh accessor, which
        // recomputes its bytes and sets isCached to true again.
        this.transformedAccessor = null;
    }

    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    private static readonly System.Uri baseUri = PackUriHelpers.CreatePackUriFromPath(ResourceStrings.ResolveString(1898197818));

    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly string sourcePath;

    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly StreamSource source;

    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    private bool isCached;

    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    private EmbeddedUri.ResourceAccessor? accessor;

    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    private EmbeddedUri.TransformedAccessor? transformedAccessor;

    internal EmbeddedUri(string sourcePath, StreamSource? source)
    : base(PackUriHelpers.ResolveUriString(baseUri, sourcePath, null))
    {
        this.sourcePath = sourcePath;
        this.source = source;
    }

    internal EmbeddedUri(byte[] data)
    : this(EmbeddedUri.InMemoryAccessor.CreateUniqueUri(false), new EmbeddedUri.InMemoryAccessor(data))
    {
    }

    public sealed override int GetHashCode()
    {
        // The hash comes from the resolved System.Uri, while Equals with another EmbeddedUri
        // compares only sourcePath.
        return base.GetHashCode();
    }

    public sealed override bool Equals(object? other)
    {
        var uri = other as EmbeddedUri;
        // Null, a plain Uri and any other object fall back to Uri.Equals.
        if (uri is null)
        {
            return base.Equals(other);
        }
        return this.GetSourcePath() == uri.GetSourcePath();
    }

    public bool Equals(EmbeddedUri? other)
    {
        // A null other is equal only if this sourcePath is null as well; paths are compared with
        // ordinal string equality.
        return this.GetSourcePath() == other?.GetSourcePath();
    }
}
