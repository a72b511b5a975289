/*
 * Wraps a FontSource, forwards its URI, name and last write time, and can buffer its stream.
 * SetBuffered(true) on a wrapper over a plain source puts a ReplayRoot between them. That root
 * opens the underlying stream once and returns it again, rewound to zero, on every later GetStream
 * call. SetBuffered(false) travels down the wrappers to the root, disposes the cached stream and
 * writes the plain source back into the parent's field, which removes the root from the chain.
 * Wrap starts a chain with a root that is already buffering.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;

internal abstract class BufferedSourceBase : FontSource
{
	/// <summary>
	/// Chain node that caches one stream from its source; parent is the wrapper whose source field
	/// points at this root, so releasing can unlink it.
	/// </summary>
	private sealed class ReplayRoot : BufferedSourceBase
	{
		private BufferedSourceBase parent;

		private ReplayStream replayStream;

		/// <summary>
		/// Once true, the root no longer caches and GetStream passes each call straight through to
		/// the source.
		/// </summary>
		private bool released;

		internal ReplayRoot(FontSource source, BufferedSourceBase parent = null)
			: base(source)
		{
			this.parent = parent;
		}

		[SpecialName]
		internal override bool IsBuffered()
		{
			return !released;
		}

		[SpecialName]
		internal override void SetBuffered(bool buffered)
		{
			released = !buffered;
			if (!buffered)
			{
				// The cached underlying stream is disposed directly, because disposing the
				// ReplayStream wrapper does nothing.
				replayStream?.baseStream.Dispose();
				replayStream = null;
				if (parent != null)
				{
					// Points the parent back at the original source so later calls bypass this
					// root; a root made by Wrap has no parent and stays in place, only unbuffered.
					parent.source = source;
					parent = null;
				}
			}
		}

		internal void SetParent(BufferedSourceBase parent)
		{
			this.parent = parent;
		}

		internal override Stream GetStream()
		{
			if (released)
			{
				return base.GetStream();
			}
			// The first call opens the source stream and keeps it; later calls rewind that same
			// stream, so the underlying stream has to be seekable.
			if (replayStream == null)
			{
				replayStream = new ReplayStream(base.GetStream());
			}
			else
			{
				replayStream.Position = 0L;
			}
			return replayStream;
		}
	}

	/// <summary>
	/// Forwards every member to the wrapped stream except Dispose and Close, which do nothing, so
	/// callers can dispose what GetStream returned while the root keeps the stream open for the
	/// next call.
	/// </summary>
	internal sealed class ReplayStream : Stream
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal readonly Stream baseStream;

		internal ReplayStream(Stream baseStream)
		{
			this.baseStream = baseStream;
		}

		protected override void Dispose(bool disposing)
		{
		}

		public override void Close()
		{
		}

		public override bool CanRead => baseStream.CanRead;

		public override bool CanWrite => baseStream.CanWrite;

		public override bool CanSeek => baseStream.CanSeek;

		public override long Position
		{
			get
			{
				return baseStream.Position;
			}
			set
			{
				baseStream.Position = value;
			}
		}

		public override long Length => baseStream.Length;

		public override int Read(byte[] buffer, int offset, int count)
		{
			return baseStream.Read(buffer, offset, count);
		}

		public override void Write(byte[] buffer, int offset, int count)
		{
			baseStream.Write(buffer, offset, count);
		}

		public override long Seek(long offset, SeekOrigin origin)
		{
			return baseStream.Seek(offset, origin);
		}

		public override void SetLength(long value)
		{
			baseStream.SetLength(value);
		}

		public override void Flush()
		{
			baseStream.Flush();
		}

		public override int ReadTimeout
		{
			get
			{
				return baseStream.ReadTimeout;
			}
			set
			{
				baseStream.ReadTimeout = value;
			}
		}

		public override int ReadByte()
		{
			return baseStream.ReadByte();
		}

		public override IAsyncResult BeginRead(byte[] buffer, int offset, int count, AsyncCallback callback, object state)
		{
			return baseStream.BeginRead(buffer, offset, count, callback, state);
		}

		public override int EndRead(IAsyncResult asyncResult)
		{
			return baseStream.EndRead(asyncResult);
		}

		public override int WriteTimeout
		{
			get
			{
				return baseStream.WriteTimeout;
			}
			set
			{
				baseStream.WriteTimeout = value;
			}
		}

		public override void WriteByte(byte value)
		{
			baseStream.WriteByte(value);
		}

		public override IAsyncResult BeginWrite(byte[] buffer, int offset, int count, AsyncCallback callback, object state)
		{
			return baseStream.BeginWrite(buffer, offset, count, callback, state);
		}

		public override void EndWrite(IAsyncResult asyncResult)
		{
			baseStream.EndWrite(asyncResult);
		}

		public override bool CanTimeout => baseStream.CanTimeout;

		[Obsolete]
		public override object InitializeLifetimeService()
		{
			return baseStream.InitializeLifetimeService();
		}

		/// <summary>
		/// Equality and hash code are those of the wrapped stream, not of this wrapper.
		/// </summary>
		public override bool Equals(object obj)
		{
			return baseStream.Equals(obj);
		}

		public override int GetHashCode()
		{
			return baseStream.GetHashCode();
		}

		public override System.Threading.Tasks.Task<int> ReadAsync(byte[] buffer, int offset, int count, System.Threading.CancellationToken cancellationToken)
		{
			return baseStream.ReadAsync(buffer, offset, count, cancellationToken);
		}

		public override System.Threading.Tasks.Task WriteAsync(byte[] buffer, int offset, int count, System.Threading.CancellationToken cancellationToken)
		{
			return baseStream.WriteAsync(buffer, offset, count, cancellationToken);
		}

		/// <summary>
		/// This and the memory-based WriteAsync use the Stream base implementation, which goes
		/// through the array-based overrides above.
		/// </summary>
		public override System.Threading.Tasks.ValueTask<int> ReadAsync(Memory<byte> buffer, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
		{
			return base.ReadAsync(buffer, cancellationToken);
		}

		public override System.Threading.Tasks.ValueTask WriteAsync(ReadOnlyMemory<byte> buffer, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
		{
			return base.WriteAsync(buffer, cancellationToken);
		}

		public override System.Threading.Tasks.Task FlushAsync(System.Threading.CancellationToken cancellationToken)
		{
			return baseStream.FlushAsync(cancellationToken);
		}

		public override System.Threading.Tasks.Task CopyToAsync(Stream destination, int bufferSize, System.Threading.CancellationToken cancellationToken)
		{
			return baseStream.CopyToAsync(destination, bufferSize, cancellationToken);
		}
	}

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private FontSource source;

	internal BufferedSourceBase(FontSource source)
	{
		this.source = source;
		// A new wrapper over a buffering root registers as that root's parent, so that releasing
		// the root can restore this wrapper's source.
		if (this.source.IsBuffered() && this.source is ReplayRoot root)
		{
			root.SetParent(this);
		}
	}

	[SpecialName]
	internal sealed override Uri GetUri()
	{
		return source.GetUri();
	}

	[SpecialName]
	internal sealed override string GetName()
	{
		return source.GetName();
	}

	[SpecialName]
	internal sealed override DateTime GetLastWriteTime()
	{
		return source.GetLastWriteTime();
	}

	[SpecialName]
	internal override bool IsBuffered()
	{
		return source.IsBuffered();
	}

	[SpecialName]
	internal override void SetBuffered(bool buffered)
	{
		// Requests pass down nested wrappers until they reach a ReplayRoot, which overrides this
		// method; over a plain source, true inserts a new root and false does nothing.
		if (source is BufferedSourceBase inner)
		{
			inner.SetBuffered(buffered);
		}
		else if (buffered)
		{
			source = new ReplayRoot(source, this);
		}
	}

	/// <summary>
	/// Follows the source links through every wrapper, ReplayRoot included, and returns the first
	/// source that is not a BufferedSourceBase.
	/// </summary>
	internal FontSource GetInnermost()
	{
		FontSource current = source;
		while (current is BufferedSourceBase wrapper)
		{
			current = wrapper.source;
		}
		return current;
	}

	internal override Stream GetStream()
	{
		return source.GetStream();
	}

	/// <summary>
	/// The returned root buffers from the start, because released begins as false.
	/// </summary>
	internal static BufferedSourceBase Wrap(FontSource source)
	{
		return new ReplayRoot(source);
	}
}
