/*
 * Fills a fixed byte buffer from a stream with asynchronous reads and hands out byte runs that end
 * in a given terminator sequence. inputFirst and inputLast bound the unconsumed bytes: the read
 * callback moves inputLast forward on its own thread, while ReadUntil, on the caller's thread,
 * moves inputFirst and polls for new bytes. The busy flag keeps at most one read outstanding, and
 * with autoRead set each finished read starts the next. Events report each line read, each chunk
 * of bytes received, and the error that stops reading, end of stream included.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Security;
using System.Threading;

using GemBox.Email;

#nullable disable

internal
sealed class BufferedStreamReader : IDisposable
{
	/// <summary>
	/// Its size, fixed at construction, caps how many unconsumed bytes can wait between reads.
	/// </summary>
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly byte[] inputBuffer;

	/// <summary>
	/// Index of the next byte ReadUntil or Drain examines; bytes before it are consumed.
	/// </summary>
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private int inputFirst;

	/// <summary>
	/// One past the last filled byte; only the read callback moves it forward.
	/// </summary>
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private int inputLast;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private Stream inputStream;

	/// <summary>
	/// 0 when no read is pending, 1 while one is; claimed by compare-exchange in ReadAsync and
	/// cleared in the callback's finally block.
	/// </summary>
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private int busy;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private bool autoRead;

	/// <summary>
	/// Gathers the bytes of a line that spans more than one buffer fill; emptied each time
	/// ReadUntil returns.
	/// </summary>
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private MemoryStream readingBuffer;


	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private EventHandler<NamedSourceEventArgs> LineReceived;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private EventHandler<DataEventArgs> DataReceived;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private EventHandler<TerminatedEventArgs> Terminated;


	public BufferedStreamReader(Stream stream, int bufferSize)
	{
		this.inputStream = stream;
		this.inputBuffer = new byte[bufferSize];
		this.readingBuffer = new MemoryStream(bufferSize);
	}


	/// <summary>
	/// Lock-free subscribe: the combined delegate is stored only if the field still holds the value
	/// it was built from, otherwise the loop retries with the newer value, so concurrent adds and
	/// removes are not lost. The other add and remove methods use the same loop.
	/// </summary>
	internal void AddLineReceived(EventHandler<NamedSourceEventArgs> value)
	{
		EventHandler<NamedSourceEventArgs> handler2;

		var handler1 = this.LineReceived;

		do
		{
			handler2 = handler1;

			var handler3 = (EventHandler<NamedSourceEventArgs>) Delegate.Combine(handler2, value);
			handler1 = Interlocked.CompareExchange(ref this.LineReceived, handler3, handler2);
		}
		while (handler1 != handler2);
	}

	internal void RemoveLineReceived(EventHandler<NamedSourceEventArgs> value)
	{
		EventHandler<NamedSourceEventArgs> handler2;

		var handler1 = this.LineReceived;

		do
		{
			handler2 = handler1;

			var handler3 = (EventHandler<NamedSourceEventArgs>) Delegate.Remove(handler2, value);
			handler1 = Interlocked.CompareExchange(ref this.LineReceived, handler3, handler2);
		}
		while (handler1 != handler2);
	}

	public void AddDataReceived(EventHandler<DataEventArgs> value)
	{
		EventHandler<DataEventArgs> handler2;

		var handler1 = this.DataReceived;

		do
		{
			handler2 = handler1;

			var handler3 = (EventHandler<DataEventArgs>) Delegate.Combine(handler2, value);
			handler1 = Interlocked.CompareExchange(ref this.DataReceived, handler3, handler2);
		}
		while (handler1 != handler2);
	}

	public void RemoveDataReceived(EventHandler<DataEventArgs> value)
	{
		EventHandler<DataEventArgs> handler2;

		var handler1 = this.DataReceived;

		do
		{
			handler2 = handler1;

			var handler3 = (EventHandler<DataEventArgs>) Delegate.Remove(handler2, value);
			handler1 = Interlocked.CompareExchange(ref this.DataReceived, handler3, handler2);
		}
		while (handler1 != handler2);
	}

	public void AddTerminated(EventHandler<TerminatedEventArgs> value)
	{
		EventHandler<TerminatedEventArgs> handler2;

		var handler1 = this.Terminated;

		do
		{
			handler2 = handler1;

			var handler3 = (EventHandler<TerminatedEventArgs>) Delegate.Combine(handler2, value);
			handler1 = Interlocked.CompareExchange(ref this.Terminated, handler3, handler2);
		}
		while (handler1 != handler2);
	}

	public void RemoveTerminated(EventHandler<TerminatedEventArgs> value)
	{
		EventHandler<TerminatedEventArgs> handler2;

		var handler1 = this.Terminated;

		do
		{
			handler2 = handler1;

			var handler3 = (EventHandler<TerminatedEventArgs>) Delegate.Remove(handler2, value);
			handler1 = Interlocked.CompareExchange(ref this.Terminated, handler3, handler2);
		}
		while (handler1 != handler2);
	}


	public bool IsAutoRead()
	{
		return this.autoRead;
	}

	/// <summary>
	/// Only a switch from off to on starts a read; switching off lets the pending read finish and
	/// ends the chain, because the callback checks IsAutoRead before reading again.
	/// </summary>
	public void SetAutoRead(bool value)
	{
		if (this.autoRead == value)
			return;

		this.autoRead = value;

		if (value)
			this.ReadAsync();
	}


	private void OnBytesReceived(int count)
	{
		this.DataReceived?.Invoke(this, new DataEventArgs(count));
	}

	private void OnTerminated(Exception exception)
	{
		this.Terminated?.Invoke(this, new TerminatedEventArgs(exception));
	}


	/// <summary>
	/// Starts one BeginRead into the free tail of inputBuffer, unless the stream is gone, a read is
	/// already pending, or the buffer is full of unconsumed bytes.
	/// </summary>
	private void ReadAsync()
	{
		// Synchronization.
		if (this.inputStream is null || Interlocked.CompareExchange(ref this.busy, 1, 0) != 0)
		{
			return;
		}

		// Reset buffer.
		if (this.inputFirst == this.inputLast)
		{
			// With everything consumed, the window moves back to offset 0 so the whole buffer is
			// free for the read.
			this.inputFirst = 0;
			this.inputLast = 0;
		}
		else if (this.inputLast >= this.inputBuffer.Length) // No free buffer space.
		{
			// Releasing the flag lets a later call read once the buffered bytes are consumed and
			// the window resets.
			this.busy = 0;
			return;
		}

		this.inputStream.BeginRead(this.inputBuffer, this.inputLast, this.inputBuffer.Length - this.inputLast, (asyncResult) =>
		{
			// After Dispose has cleared the stream, the callback returns at once and raises no
			// events.
			if (this.inputStream is null)
				return;

			try
			{
				var readCount = this.inputStream.EndRead(asyncResult);

				// A zero-byte read means the stream has ended; throwing routes it into the catch,
				// which turns auto reading off and raises Terminated.
				if (readCount == 0)
					throw new IOException(StringPool.GetString(-1530309155));


				// Published with Interlocked so the thread polling in ReadUntilBufferIsFull sees
				// the new end of data.
				Interlocked.Add(ref this.inputLast, readCount);


				this.OnBytesReceived(readCount);
			}
			catch (Exception exception)
			{
				this.autoRead = false;
				this.OnTerminated(exception);
			}

			finally
			{
				// Cleared before the auto-read check so the recursive ReadAsync call can claim the
				// flag again.
				this.busy = 0;

				if (this.IsAutoRead())
					this.ReadAsync();
			}
		}, null);
	}


	/// <summary>
	/// Returns true as soon as unconsumed bytes exist; otherwise starts a read and polls every 10
	/// ms. Example: timeout 25 checks with 25, 15 and 5 left, sleeping about 30 ms in all before
	/// returning false; a timeout of 0 or less returns false without waiting.
	/// </summary>
	private bool ReadUntilBufferIsFull(int timeout)
	{
		if (this.inputFirst < this.inputLast)
			return true;

		this.ReadAsync();

		for (; timeout > 0; timeout -= 10)
		{
			if (this.inputFirst < this.inputLast)
				return true;

			Thread.Sleep(10);
		}

		return false;
	}


	/// <summary>
	/// Later reads use the new stream; bytes already in inputBuffer stay and are consumed first.
	/// </summary>
	public void SetStream(SslStream sslStream)
	{
		this.inputStream = sslStream;
	}

	/// <summary>
	/// Sets <see cref="inputFirst"/> to the end of the buffer.
	/// </summary>
	public void Drain()
	{
		// Discards buffered bytes, then waits up to about 20 ms for more and discards those too,
		// repeating until a wait brings nothing; readingBuffer is left as it is.
		while (this.inputFirst < this.inputLast)
		{
			this.inputFirst = this.inputLast;

			if (!this.ReadUntilBufferIsFull(20))
				return;
		}
	}

	/// <summary>
	/// Scans byte by byte for terminator and returns the bytes read up to it, raising LineReceived
	/// with the ASCII text before the terminator. terminatorCount first counts matched terminator
	/// bytes and is then reused as the number of bytes to copy from the current chunk. Throws
	/// TimeoutException when ReadUntilBufferIsFull gets no byte within timeout.
	/// </summary>
	public byte[] ReadUntil(byte[] terminator, bool removeTerminator, int timeout)
	{
		var textCount = 0;

		var terminatorCount = 0;

		while (this.ReadUntilBufferIsFull(timeout))
		{
			var inputFirst_i = this.inputFirst;

			while (this.inputFirst < this.inputLast)
			{
				if (this.inputBuffer[this.inputFirst] == terminator[terminatorCount])
				{
					++terminatorCount;
					if (terminatorCount == terminator.Length)
					{
						if (removeTerminator)
						{
							// With removeTerminator true the copy runs through the terminator's
							// last byte; with false it stops before the terminator. Example: a
							// chunk starting at offset 0 with a two-byte terminator ending at
							// offset 3 copies 4 bytes when true and 2 when false.
							terminatorCount = this.inputFirst - inputFirst_i + 1;
						}
						else
						{
							terminatorCount = this.inputFirst - inputFirst_i - terminator.Length + 1;
						}

						// The count is zero or negative when the terminator began in an earlier
						// chunk that was already copied, so nothing more is written.
						if (terminatorCount > 0)
							this.readingBuffer.Write(this.inputBuffer, inputFirst_i, terminatorCount);


						var result = this.readingBuffer.ToArray();
						this.readingBuffer.SetLength(0);


						// textCount plus the bytes before the terminator in this chunk gives the
						// text length, so the event text stops before the terminator.
						this.LineReceived?.Invoke(this, new NamedSourceEventArgs(TransferDirection.In, System.Text.Encoding.ASCII.GetString(result, 0, textCount + (this.inputFirst - inputFirst_i - terminator.Length + 1))));


						// Steps past the terminator's last byte so the next call starts after it.
						++this.inputFirst;

						return result;
					}
				}
				else // A partial terminator match failed, so the current byte is checked again.
				{
					// Example: with terminator CR LF and input CR CR LF, the second CR fails
					// against LF, the count resets, and that same CR then starts a new match.
					if (terminatorCount > 0)
					{
						terminatorCount = 0;
						continue;
					}
				}

				++this.inputFirst;
			}

			// No terminator in this chunk: all of it goes into readingBuffer and is counted in
			// textCount before waiting for more bytes.
			this.readingBuffer.Write(this.inputBuffer, inputFirst_i, this.inputFirst - inputFirst_i);
			textCount += this.inputLast - inputFirst_i;
		}

		throw new TimeoutException(StringPool.GetString(-1530310131));
	}


	#region IDisposable Members

	/// <summary>
	/// Nulling the stream makes a pending callback and any later ReadAsync return without reading.
	/// </summary>
	public void Dispose()
	{
		if (this.inputStream != null)
		{
			this.inputStream.Dispose();
			this.inputStream = null;
		}

		if (this.readingBuffer != null)
		{
			this.readingBuffer.Dispose();
			this.readingBuffer = null;
		}
	}

	#endregion
}
