/*
 * Layers stream sources. Each wrapper passes identity queries and stream opening to an inner
 * source. A private rewinding layer can cache one opened stream and hand it back, rewound to
 * position zero, on later opens. Turning write protection on travels down the chain of wrappers:
 * the first rewinding layer it meets is re-armed, and if it meets none, a new layer is inserted
 * above the innermost source. Turning protection off on a layer disposes its cached stream and
 * splices the layer out of its owner's chain. The cached stream is handed out inside a wrapper
 * whose Dispose and Close do nothing.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;

internal abstract class SourceWrapper2 : StreamSource2
{
    /// <summary>
    /// The wrapped source. It can change after construction: SetWriteProtected may insert a layer
    /// here, and a released layer rewrites its owner's inner to skip itself.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private StreamSource2 inner;
    
    internal SourceWrapper2(StreamSource2 source)
    {
        this.inner = source;
        // When the source is a rewinding layer that is still active, it learns this wrapper as its
        // owner, so releasing it later can unlink it from here. A released layer reports CanSeek2
        // false and is not attached.
        if (this.inner.CanSeek2())
        {
            var rewinding = this.inner as SourceWrapper2.RewindingWrapper;
            if (rewinding != null)
            {
                rewinding.Attach(this);
            }
        }
    }
    
    [SpecialName]
    internal sealed override Uri GetUri() {
        return this.inner.GetUri();
    }
    
    [SpecialName]
    internal sealed override string GetName() {
        return this.inner.GetName();
    }
    
    [SpecialName]
    internal sealed override DateTime __n07f23511c80ca5a2faca97c6() {
        return this.inner.__n07f23511c80ca5a2faca97c6();
    }
    
    [SpecialName]
    internal override bool CanSeek2() {
        return this.inner.CanSeek2();
    }
    
    [SpecialName]
    internal override void SetWriteProtected(bool value)
    {
        // Passing the call down means it reaches the lowest wrapper. A RewindingWrapper met on the
        // way handles the call with its own override and stops the descent.
        if (this.inner is SourceWrapper2 wrapper)
        {
            wrapper.SetWriteProtected(value);
        }
        else if (value)
        {
            // Passes this as the owner, so the new layer can later remove itself by restoring
            // this.inner. A false value with no wrapper below does nothing.
            this.inner = new SourceWrapper2.RewindingWrapper(this.inner, this);
        }
    }
    
    /// <summary>
    /// Follows inner links past every wrapper, including rewinding layers, and returns the first
    /// source that is not a SourceWrapper2.
    /// </summary>
    internal StreamSource2 GetInnermost()
    {
        var source = this.inner;
        while (source is SourceWrapper2 wrapper)
        {
            source = wrapper.inner;
        }
        
        return source;
    }
    
    internal override Stream OpenStream() {
        return this.inner.OpenStream();
    }
    
    internal static SourceWrapper2 Wrap(StreamSource2 source) {
        // The layer has no owner, so releasing it disposes the cached stream but splices nothing
        // out.
        return new SourceWrapper2.RewindingWrapper(source, null);
    }
    
    /// <summary>
    /// Keeps one opened stream alive across OpenStream calls while not released. owner is the
    /// wrapper whose inner points at this layer, or null.
    /// </summary>
    private sealed class RewindingWrapper : SourceWrapper2
    {
        private SourceWrapper2 owner;
        private SourceWrapper2.NonDisposingStream stream;
        private bool released;
        
        internal RewindingWrapper(StreamSource2 source, SourceWrapper2 owner = null) : base(source)
        {
            this.owner = owner;
        }
        
        /// <summary>
        /// Reports only whether the layer is still active, not whether the inner source can seek.
        /// The base constructor relies on this to decide whether to attach an owner.
        /// </summary>
        [SpecialName]
        internal override bool CanSeek2() {
            return !released;
        }
        
        /// <summary>
        /// Releasing disposes the real stream and removes this layer from its owner's chain; a
        /// released layer opens the source directly until set true again.
        /// </summary>
        [SpecialName]
        internal override void SetWriteProtected(bool value)
        {
            // released is set on both paths, so passing true re-arms a released layer. Nothing is
            // reopened until the next OpenStream.
            released = !value;
            if (!value)
            {
                // The real stream is disposed directly, because the NonDisposingStream around it
                // ignores Dispose.
                this.stream?.baseStream.Dispose();
                this.stream = null;
                if (this.owner != null)
                {
                    // Splices this layer out so the owner points straight at what this layer
                    // wrapped. Anyone still holding this layer gets fresh streams from it from now
                    // on.
                    this.owner.inner = this.inner;
                    this.owner = null;
                }
            }
        }
        
        internal void Attach(SourceWrapper2 owner)
        {
            this.owner = owner;
        }
        
        internal override Stream OpenStream()
        {
            if (released)
            {
                // While released, every call opens a fresh stream from the inner source, with no
                // caching.
                return base.OpenStream();
            }
            if (this.stream == null)
            {
                // The first open is cached; later opens return the same wrapper.
                this.stream = new SourceWrapper2.NonDisposingStream(base.OpenStream());
            }
            else
            {
                // Rewinding lets each caller read from the start even after an earlier caller
                // moved the shared position. It needs the underlying stream to support setting
                // Position.
                this.stream.Position = 0L;
            }
            
            return stream;
        }
    }
    
    /// <summary>
    /// Passes each overridden member through to baseStream, except Dispose and Close, which are
    /// empty. Disposing this wrapper therefore leaves baseStream open, and only the owning layer
    /// closes it.
    /// </summary>
    internal sealed class NonDisposingStream : Stream
    {
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        internal readonly Stream baseStream;
        
        internal NonDisposingStream(Stream baseStream)
        {
            this.baseStream = baseStream;
        }
        
        protected override void Dispose(bool disposing)
        {
        }
        
        public override void Close()
        {
        }
        
        public override bool CanRead {
            get {
                return this.baseStream.CanRead;
            }
        }
        
        public override bool CanWrite {
            get {
                return this.baseStream.CanWrite;
            }
        }
        
        public override bool CanSeek {
            get {
                return this.baseStream.CanSeek;
            }
        }
        
        public override long Position {
            get {
                return this.baseStream.Position;
            } set {
                this.baseStream.Position = value;
            }
        }
        
        public override long Length {
            get {
                return this.baseStream.Length;
            }
        }
        
        public override int Read(byte[] buffer, int offset, int count)
        {
            return this.baseStream.Read(buffer, offset, count);
        }
        
        public override void Write(byte[] buffer, int offset, int count)
        {
            this.baseStream.Write(buffer, offset, count);
        }
        
        public override long Seek(long offset, SeekOrigin origin)
        {
            return this.baseStream.Seek(offset, origin);
        }
        
        public override void SetLength(long value)
        {
            this.baseStream.SetLength(value);
        }
        
        public override void Flush()
        {
            this.baseStream.Flush();
        }
        
        public override int ReadTimeout {
            get {
                return this.baseStream.ReadTimeout;
            } set {
                this.baseStream.ReadTimeout = value;
            }
        }
        
        public override int ReadByte()
        {
            return this.baseStream.ReadByte();
        }
        
        public override IAsyncResult BeginRead(byte[] buffer, int offset, int count, AsyncCallback callback, object state)
        {
            return this.baseStream.BeginRead(buffer, offset, count, callback, state);
        }
        
        public override int EndRead(IAsyncResult asyncResult)
        {
            return this.baseStream.EndRead(asyncResult);
        }
        
        public override int WriteTimeout {
            get {
                return this.baseStream.WriteTimeout;
            } set {
                this.baseStream.WriteTimeout = value;
            }
        }
        
        public override void WriteByte(byte value)
        {
            this.baseStream.WriteByte(value);
        }
        
        public override IAsyncResult BeginWrite(byte[] buffer, int offset, int count, AsyncCallback callback, object state)
        {
            return this.baseStream.BeginWrite(buffer, offset, count, callback, state);
        }
        
        public override void EndWrite(IAsyncResult asyncResult)
        {
            this.baseStream.EndWrite(asyncResult);
        }
        
        public override bool CanTimeout {
            get {
                return this.baseStream.CanTimeout;
            }
        }
        
        public override object InitializeLifetimeService()
        {
            return this.baseStream.InitializeLifetimeService();
        }
        
        public override bool Equals(object obj)
        {
            // Equality and hashing are those of baseStream.
            return this.baseStream.Equals(obj);
        }
        
        public override int GetHashCode()
        {
            return this.baseStream.GetHashCode();
        }
        
        public override Task<int> ReadAsync(byte[] buffer, int offset, int count, CancellationToken cancellationToken)
        {
            return this.baseStream.ReadAsync(buffer, offset, count, cancellationToken);
        }
        
        public override Task WriteAsync(byte[] buffer, int offset, int count, CancellationToken cancellationToken)
        {
            return this.baseStream.WriteAsync(buffer, offset, count, cancellationToken);
        }
        
        public override Task FlushAsync(CancellationToken cancellationToken)
        {
            return this.baseStream.FlushAsync(cancellationToken);
        }
        
        public override Task CopyToAsync(Stream destination, int bufferSize, CancellationToken cancellationToken)
        {
            return this.baseStream.CopyToAsync(destination, bufferSize, cancellationToken);
        }
        
    }
}
