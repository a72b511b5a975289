/// <summary>
/// Chains stream sources so that one source can be opened many times through a single cached stream
/// and then released. A StreamWrapper forwards identity and opening to its inner source.
/// OwnedWrapper, the wrapper that Wrap returns, caches the first stream it opens inside a
/// NonDisposingStream, so Dispose calls from callers leave that stream open. SetCompressed(false)
/// on an OwnedWrapper closes the stream and removes the wrapper from its parent's chain.
/// SetCompressed(true) on an outer wrapper inserts a new OwnedWrapper around a plain inner source.
/// </summary>
internal abstract class StreamWrapper : StreamSource
{
    private sealed class OwnedWrapper : StreamWrapper
    {
        /// <summary>
        /// The outer wrapper whose inner field points at this one. It is set when that wrapper is
        /// built over this one or inserts it, and cleared on release.
        /// </summary>
        private StreamWrapper parent;

        private NonDisposingStream stream;

        /// <summary>
        /// True once released. IsCompressed reports the opposite, so a new OwnedWrapper starts out
        /// as compressed.
        /// </summary>
        private bool released;

        internal void SetParent(StreamWrapper owner)
        {
            parent = owner;
        }

        internal override bool IsCompressed()
        {
            return !released;
        }

        internal override void SetCompressed(bool compressed)
        {
            // Releasing disposes the real stream held in the cache and gives this wrapper's own
            // inner source to the parent. Example: A = Wrap(file) and B is built over A;
            // A.SetCompressed(false) closes A's stream and leaves B.inner pointing at file.
            // Setting true again only resets the flag and does not reattach the wrapper.
            released = !compressed;
            if (!compressed)
            {
                stream?.innerStream.Dispose();
                stream = null;
                if (parent != null)
                {
                    parent.inner = inner;
                    parent = null;
                }
            }
        }

        /// <summary>
        /// After release, every call opens a new stream from the inner source. Before release, one
        /// stream is cached and rewound to 0, so all callers share one instance and one position.
        /// Rewinding a stream that cannot seek throws NotSupportedException.
        /// </summary>
        internal override System.IO.Stream OpenStream()
        {
            if (released)
            {
                return base.OpenStream();
            }
            if (stream == null)
            {
                stream = new NonDisposingStream(base.OpenStream());
            }
            else
            {
                stream.Position = 0L;
            }
            return stream;
        }

        internal OwnedWrapper(StreamSource source, StreamWrapper owner = null)
            : base(source)
        {
            parent = owner;
        }
    }

    /// <summary>
    /// Pass-through stream whose Dispose and Close do nothing, so the owner must close the real
    /// stream through innerStream.
    /// </summary>
    internal sealed class NonDisposingStream : System.IO.Stream
    {
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        internal readonly System.IO.Stream innerStream;

        protected override void Dispose(bool disposing)
        {
        }

        public override void Close()
        {
        }

        public override bool CanRead => innerStream.CanRead;

        public override bool CanWrite => innerStream.CanWrite;

        public override bool CanSeek => innerStream.CanSeek;

        public override long Position
        {
            get
            {
                return innerStream.Position;
            }
            set
            {
                innerStream.Position = value;
            }
        }

        public override long Length => innerStream.Length;

        public override int Read(byte[] buffer, int offset, int count)
        {
            return innerStream.Read(buffer, offset, count);
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            innerStream.Write(buffer, offset, count);
        }

        public override long Seek(long offset, System.IO.SeekOrigin origin)
        {
            return innerStream.Seek(offset, origin);
        }

        public override void SetLength(long value)
        {
            innerStream.SetLength(value);
        }

        public override void Flush()
        {
            innerStream.Flush();
        }

        public override int ReadTimeout
        {
            get
            {
                return innerStream.ReadTimeout;
            }
            set
            {
                innerStream.ReadTimeout = value;
            }
        }

        public override int ReadByte()
        {
            return innerStream.ReadByte();
        }

        public override System.IAsyncResult BeginRead(byte[] buffer, int offset, int count, System.AsyncCallback callback, object state)
        {
            return innerStream.BeginRead(buffer, offset, count, callback, state);
        }

        public override int EndRead(System.IAsyncResult asyncResult)
        {
            return innerStream.EndRead(asyncResult);
        }

        public override int WriteTimeout
        {
            get
            {
                return innerStream.WriteTimeout;
            }
            set
            {
                innerStream.WriteTimeout = value;
            }
        }

        public override void WriteByte(byte value)
        {
            innerStream.WriteByte(value);
        }

        public override System.IAsyncResult BeginWrite(byte[] buffer, int offset, int count, System.AsyncCallback callback, object state)
        {
            return innerStream.BeginWrite(buffer, offset, count, callback, state);
        }

        public override void EndWrite(System.IAsyncResult asyncResult)
        {
            innerStream.EndWrite(asyncResult);
        }

        public override bool CanTimeout => innerStream.CanTimeout;

        [System.Obsolete]
        public override object InitializeLifetimeService()
        {
            return innerStream.InitializeLifetimeService();
        }

        public override bool Equals(object obj)
        {
            return innerStream.Equals(obj);
        }

        public override int GetHashCode()
        {
            return innerStream.GetHashCode();
        }

        public override System.Threading.Tasks.Task<int> ReadAsync(byte[] buffer, int offset, int count, System.Threading.CancellationToken cancellationToken)
        {
            return innerStream.ReadAsync(buffer, offset, count, cancellationToken);
        }

        public override System.Threading.Tasks.Task WriteAsync(byte[] buffer, int offset, int count, System.Threading.CancellationToken cancellationToken)
        {
            return innerStream.WriteAsync(buffer, offset, count, cancellationToken);
        }

        /// <summary>
        /// Memory-based reads and writes go through base Stream, which uses the array-based
        /// overloads forwarded above.
        /// </summary>
        public override System.Threading.Tasks.ValueTask<int> ReadAsync(System.Memory<byte> buffer, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            return base.ReadAsync(buffer, cancellationToken);
        }

        public override System.Threading.Tasks.ValueTask WriteAsync(System.ReadOnlyMemory<byte> buffer, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            return base.WriteAsync(buffer, cancellationToken);
        }

        public override System.Threading.Tasks.Task FlushAsync(System.Threading.CancellationToken cancellationToken)
        {
            return innerStream.FlushAsync(cancellationToken);
        }

        public override System.Threading.Tasks.Task CopyToAsync(System.IO.Stream destination, int bufferSize, System.Threading.CancellationToken cancellationToken)
        {
            return innerStream.CopyToAsync(destination, bufferSize, cancellationToken);
        }

        internal NonDisposingStream(System.IO.Stream stream)
        {
            innerStream = stream;
        }
    }

    /// <summary>
    /// The next source in the chain. A released OwnedWrapper may replace it with its own inner
    /// source, and SetCompressed(true) may replace it with a new OwnedWrapper.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private StreamSource inner;

    internal StreamWrapper(StreamSource source)
    {
        inner = source;
        // If the source is an OwnedWrapper that still holds its stream, it adopts this wrapper as
        // parent, so releasing it later rewires this wrapper.
        if (inner.IsCompressed())
        {
            (inner as OwnedWrapper)?.SetParent(this);
        }
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal sealed override System.Uri GetUri()
    {
        return inner.GetUri();
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal sealed override string GetName()
    {
        return inner.GetName();
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal sealed override System.DateTime GetLastModified()
    {
        return inner.GetLastModified();
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override bool IsCompressed()
    {
        return inner.IsCompressed();
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override void SetCompressed(bool compressed)
    {
        // Nested wrappers pass the call down the chain. At a plain source, true inserts an
        // OwnedWrapper and false does nothing.
        if (inner is StreamWrapper wrapper)
        {
            wrapper.SetCompressed(compressed);
        }
        else if (compressed)
        {
            inner = new OwnedWrapper(inner, this);
        }
    }

    /// <summary>
    /// Follows inner links through every wrapper, OwnedWrapper included, and returns the first
    /// source that is not a StreamWrapper.
    /// </summary>
    internal StreamSource GetInnermost()
    {
        StreamSource result = inner;
        while (result is StreamWrapper wrapper)
        {
            result = wrapper.inner;
        }
        return result;
    }

    internal override System.IO.Stream OpenStream()
    {
        return inner.OpenStream();
    }

    /// <summary>
    /// The returned wrapper has no parent and starts in the held state, caching the first stream it
    /// opens.
    /// </summary>
    internal static StreamWrapper Wrap(StreamSource source)
    {
        return new OwnedWrapper(source);
    }
}
