using System;
using System.IO;

namespace GemBox.IO
{
	/// <summary>
	/// Provides a read-only wrapper for a stream which reads bytes from a buffer.
	/// </summary>
	internal abstract class BufferedReadOnlyStream : ReadOnlyTransformStream
	{
		/// <summary>
		/// currentOffset is the next index in Buffer. 0 means refill and negative means failed.
		/// </summary>
		private int currentOffset;

		protected BufferedReadOnlyStream(Stream baseStream, bool leaveOpen) : base(baseStream, leaveOpen)
		{
		}

		/// <summary>
		/// Gets or sets a buffer which contains the data to be read.
		/// </summary>
		protected ArraySegment<byte> Buffer { get; set; }

		/// <summary>
		/// Returns false when no more data is available. On true it must set Buffer to a non-empty
		/// segment, because a refill that returns true with an empty segment makes the read index
		/// past its end.
		/// </summary>
		protected abstract bool ReadBuffer();

		public sealed override int Read(byte[] array, int offset, int count)
		{
			// Loop-up class field locally
			var buffer = this.Buffer;
			var bytesRead = 0;

			while (count > 0)
			{
				// currentOffset can have three different values:
				// (n > 0) if there is some data left in the buffer
				// (n = 0) if all data from buffer has been read
				// (n < 0) if read is invalid due to input error

				if (this.currentOffset <= 0)
				{
					// A negative offset means an earlier refill failed, so reading ends without
					// calling ReadBuffer again.
					if (this.currentOffset == 0)
						// Decode more bytes
						if (this.ReadBuffer())
							// Loop-up class field locally
							buffer = this.Buffer;
						else
						{
							// Mark stream as invalid
							this.currentOffset = -1;
							break;
						}
					else
						break;
				}

				// This is the index after the requested bytes. For example, offset 6 with 5
				// requested in an 8-byte buffer gives 11, which is 3 past the end.
				var bufferedCount = this.currentOffset + count;
				var countDiff = bufferedCount - buffer.Count;
				// The request overruns the buffer, so the rest of it is copied and the next pass
				// refills.
				if (countDiff > 0)
				{
					var count2 = buffer.Count - this.currentOffset;
					System.Buffer.BlockCopy(buffer.Array!, buffer.Offset + this.currentOffset, array, offset, count2);
					bytesRead += count2;
					count = countDiff;
					offset += count2;
					this.currentOffset = 0;
				}
				else
				{
					System.Buffer.BlockCopy(buffer.Array!, buffer.Offset + this.currentOffset, array, offset, count);
					bytesRead += count;
					count = 0;
					this.currentOffset = bufferedCount;
					// When the buffer is fully used, the offset is reset to 0 so that the next
					// read refills it.
					if (countDiff == 0)
						this.currentOffset = 0;
				}
			}

			return bytesRead;
		}

		public sealed override int ReadByte()
		{
			if (this.currentOffset <= 0)
			{
				if (this.currentOffset == 0)
				{
					// Decode bytes
					if (!this.ReadBuffer())
					{
						// Mark stream as invalid
						this.currentOffset = -1;
						return -1;
					}
				}
				else
				{
					// End of stream
					return -1;
				}
			}

			// Savely take byte from the buffer
			// Loop-up class fields locally
			var buffer = this.Buffer;
			var result = buffer.Array![buffer.Offset + this.currentOffset];
			this.currentOffset++;

			if (this.currentOffset == buffer.Count)
				this.currentOffset = 0;

			return result;
		}
	}
}
