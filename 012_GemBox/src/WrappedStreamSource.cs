/*
 * Forms chains of FontBase decorators in which every wrapper forwards to its inner item. A
 * StreamReuseWrapper can be spliced in to hand out one shared, rewindable stream. SetCached
 * travels down the chain: on true it inserts a reuse wrapper above the innermost item, and on
 * false the reuse wrapper disposes its stream and unlinks itself through its owner.
 * NonDisposingStream lets consumers dispose the shared stream freely, while only the reuse wrapper
 * closes the real one.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;

internal abstract class WrappedStreamSource : FontBase
{
    /// <summary>
    /// The next link in the chain. A released StreamReuseWrapper overwrites this field with its own
    /// inner.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    FontBase inner;


    internal WrappedStreamSource(FontBase itm)
    {
        inner = itm;

        // A live StreamReuseWrapper passed in is re-owned by this wrapper, so its later release
        // splices it out of this wrapper's chain.
        if (inner.IsCached())
        {
            (inner as StreamReuseWrapper)?.SetOwner(this);
        }
    }


    [SpecialName]
    internal sealed override Uri __nb3acfe4eac43c9cf0cb2b4f5() => inner.__nb3acfe4eac43c9cf0cb2b4f5();

    [SpecialName]
    internal sealed override string SourceName() => inner.SourceName();

    [SpecialName]
    internal sealed override DateTime SourceTimestamp() => inner.SourceTimestamp();

    [SpecialName]
    internal override bool IsCached() => inner.IsCached();

    [SpecialName]
    internal override void SetCached(bool value)
    {
        // The request is passed down to the last wrapper, and only that wrapper inserts a
        // StreamReuseWrapper. Example: A wrapping a plain item X gets A.inner = reuse(X, owner A)
        // on true, while false with a plain X changes nothing.
        var wrapper = inner as WrappedStreamSource;
        if (wrapper != null)
        {
            wrapper.SetCached(value);
            return;
        }

        if (value)
            inner = new StreamReuseWrapper(inner, this);
    }


    /// <summary>
    /// StreamReuseWrapper layers are skipped as well, since they also derive from
    /// WrappedStreamSource.
    /// </summary>
    internal FontBase GetInnermost()
    {
        FontBase item = inner;

        for (var wrapper = item as WrappedStreamSource; wrapper != null; wrapper = item as WrappedStreamSource)
            item = wrapper.inner;

        return item;
    }


    internal override Stream __nbbe186ded13f264fa86d927b() => inner.__nbbe186ded13f264fa86d927b();


    /// <summary>
    /// The wrapper has no owner, so releasing it disposes its stream but unlinks nothing.
    /// </summary>
    internal static WrappedStreamSource Wrap(FontBase itm) => new StreamReuseWrapper(itm);


    /// <summary>
    /// Forwards every member to baseStream but ignores Dispose and Close. Callers can therefore
    /// dispose the shared stream, and only StreamReuseWrapper disposes baseStream.
    /// </summary>
    internal sealed class NonDisposingStream(Stream stream) : Stream
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly Stream baseStream = stream;


        protected override void Dispose(bool disposing) { }

        public override void Close() { }


        public override bool CanRead => baseStream.CanRead;

        public override bool CanWrite => baseStream.CanWrite;

        public override bool CanSeek => baseStream.CanSeek;

        public override long Position
        {
            get => baseStream.Position;
            set => baseStream.Position = value;
        }

        public override long Length => baseStream.Length;


        public override int Read(byte[] array, int offset, int count) => baseStream.Read(array, offset, count);

        public override void Write(byte[] array, int offset, int count) => baseStream.Write(array, offset, count);

        public override long Seek(long offset, SeekOrigin origin) => baseStream.Seek(offset, origin);


        public override void SetLength(long value) => baseStream.SetLength(value);

        public override void Flush() => baseStream.Flush();


        public override int ReadTimeout
        {
            get => baseStream.ReadTimeout;
            set => baseStream.ReadTimeout = value;
        }

        public override int ReadByte() => baseStream.ReadByte();

        public override IAsyncResult BeginRead(byte[] array, int offset, int count, AsyncCallback asyncCallback, object asyncState) => baseStream.BeginRead(array, offset, count, asyncCallback, asyncState);

        public override int EndRead(IAsyncResult asyncResult) => baseStream.EndRead(asyncResult);


        public override int WriteTimeout
        {
            get => baseStream.WriteTimeout;
            set => baseStream.WriteTimeout = value;
        }

        public override void WriteByte(byte value) => baseStream.WriteByte(value);

        public override IAsyncResult BeginWrite(byte[] array, int offset, int count, AsyncCallback asyncCallback, object asyncState) => baseStream.BeginWrite(array, offset, count, asyncCallback, asyncState);

        public override void EndWrite(IAsyncResult asyncResult) => baseStream.EndWrite(asyncResult);


        public override bool CanTimeout => baseStream.CanTimeout;

        [Obsolete] public override object InitializeLifetimeService() => baseStream.InitializeLifetimeService();

        public override bool Equals(object obj) => baseStream.Equals(obj);

        public override int GetHashCode() => baseStream.GetHashCode();


        public override Task<int> ReadAsync(byte[] array, int offset, int count, CancellationToken ct) => baseStream.ReadAsync(array, offset, count, ct);

        public override Task WriteAsync(byte[] array, int offset, int count, CancellationToken ct) => baseStream.WriteAsync(array, offset, count, ct);


        /// <summary>
        /// These use the base Stream implementation, which routes through the array-based overloads
        /// above and so still reaches baseStream.
        /// </summary>
        public override ValueTask<int> ReadAsync(Memory<byte> destination, CancellationToken cancellationToken = default) => base.ReadAsync(destination, cancellationToken);
        public override ValueTask WriteAsync(ReadOnlyMemory<byte> destination, CancellationToken cancellationToken = default) => base.WriteAsync(destination, cancellationToken);


        public override Task FlushAsync(CancellationToken ct) => baseStream.FlushAsync(ct);

        public override Task CopyToAsync(Stream dest, int buffSz, CancellationToken ct) => baseStream.CopyToAsync(dest, buffSz, ct);
    }

    sealed class StreamReuseWrapper : WrappedStreamSource
    {
        WrappedStreamSource owner;
        NonDisposingStream stream;
        /// <summary>
        /// While released is set, stream requests pass straight through. owner is the wrapper whose
        /// inner field points at this one.
        /// </summary>
        bool released;


        /// <summary>
        /// The base constructor runs first and may re-own a cached StreamReuseWrapper given as itm.
        /// owner is null unless one is supplied.
        /// </summary>
        internal StreamReuseWrapper(FontBase itm, WrappedStreamSource pnt = null) : base(itm) => owner = pnt;


        [SpecialName]
        internal override bool IsCached() => !released; // Owner pursues the life-time of memory stream.

        [SpecialName]
        internal override void SetCached(bool value)
        {
            // Setting true only clears released, and the stream is reopened lazily on the next
            // request.
            released = !value;
            if (!value)
            {
                stream?.baseStream.Dispose();
                stream = null;

                // Unlinks this wrapper by pointing the owner at this wrapper's inner, so later
                // calls through the owner bypass it.
                if (owner != null)
                {
                    owner.inner = inner;
                    owner = null;
                }
            }
        }

        internal void SetOwner(WrappedStreamSource p) => owner = p;

        /// <summary>
        /// While cached, the first call opens the inner stream once and wraps it. Later calls
        /// rewind that same stream to 0 and return it, so callers share one stream that must be
        /// seekable. After release, each call opens a fresh stream from inner.
        /// </summary>
        internal override Stream __nbbe186ded13f264fa86d927b()
        {
            if (released)
                return base.__nbbe186ded13f264fa86d927b();
            if (stream == null)
            {
                stream = new NonDisposingStream(base.__nbbe186ded13f264fa86d927b());
            }
            else
            {
                stream.Position = 0;
            }
            return stream;
        }
    }
}
