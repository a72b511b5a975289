/*
 * Makes a forward-only source stream seekable by copying what is read from it into a MemoryStream
 * and serving every read, seek and position change from that copy. Reads pull only as many new
 * source bytes as the request needs beyond what is already cached. Length, or a seek relative to
 * the end, drains the rest of the source at once. After that the flag stops any further access to
 * the source.
 */
using System.Diagnostics;
using System.IO;

internal sealed class CachingReadStream : FilterStream
{
	#region Fields

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private MemoryStream backingStream = new MemoryStream();
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private bool isBackingStreamFilled;

	#endregion

	#region Constructors

	public CachingReadStream(Stream sourceStream) :
		base(sourceStream, false)
	{
	}

	#endregion

	#region Properties

	/// <summary>
	/// Seeking works over the cached bytes, so it is allowed as long as the stream is not disposed,
	/// whatever the source supports.
	/// </summary>
	public override bool CanSeek => !IsDisposed();

	/// <summary>
	/// Position moves only within the cache; a position past the cached length makes the next Read
	/// fetch the missing bytes.
	/// </summary>
	public override long Position
	{
		get => backingStream.Position;
		set => backingStream.Position = value;
	}

	public override long Length
	{
		get
		{
			if (!isBackingStreamFilled)
				FillBackingStream();

			return backingStream.Length;
		}
	}

	#endregion

	#region Methods

	public override long Seek(long offset, SeekOrigin origin)
	{
		if (origin == SeekOrigin.End && !isBackingStreamFilled)
			FillBackingStream();

		return backingStream.Seek(offset, origin);
	}

	public override int Read(byte[] buffer, int offset, int count)
	{
		if (!isBackingStreamFilled)
		{
			// The number of bytes the request needs past the end of the cache. With 10 bytes
			// cached, position 8 and count 5, it is 3, so 3 more source bytes are appended.
			var futureBytes = (int) (backingStream.Position - backingStream.Length + count);

			if (futureBytes > 0)
			{
				var originalPosition = backingStream.Position;
				// New bytes must be appended at the end of the cache, so the read position is
				// saved here and restored after the copy.
				backingStream.Position = backingStream.Length;

				// The helper's result becomes the filled flag, so a true result stops any later
				// read from the source.
				isBackingStreamFilled = StreamExtensions2.CopyBytesTo(GetBaseStream(), backingStream, futureBytes);

				backingStream.Position = originalPosition;
			}
		}

		return backingStream.Read(buffer, offset, count);
	}

	protected override void Dispose(bool disposing)
	{
		if (backingStream != null)
		{
			backingStream.Dispose();
			backingStream = null;
		}

		base.Dispose(disposing);
	}

	/// <summary>
	/// Appends all remaining source bytes to the cache and restores the caller's position, because
	/// only the end of the data is needed.
	/// </summary>
	private void FillBackingStream()
	{
		var originalPosition = backingStream.Position;
		backingStream.Position = backingStream.Length;

		GetBaseStream().CopyTo(backingStream);
		isBackingStreamFilled = true;

		backingStream.Position = originalPosition;
	}

	#endregion
}
