/*
 * Turns each value that the base fax decoder's WriteBits produces into one bit of a
 * caller-supplied byte buffer, setting the bit for nonzero values and clearing it for zero. A byte
 * cursor and a bit cursor advance together, and CompleteWrite releases buffers after the base
 * finishes.
 */
using System.Diagnostics;
using System.IO;

internal sealed class BitPackingWriter : Group3FaxDecoder
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly byte[] buffer;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private int byteIndex;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private byte bitIndex;

	public BitPackingWriter(Stream stream, FaxParameters parameters, int bpc, MemoryPoolBase pool, byte[] buffer) : base(stream, parameters, bpc, pool)
	{
		this.buffer = buffer;
	}

	public int GetBitPosition()
	{
		// Counts the bytes touched so far, rounding a partly filled byte up: after 29 bits
		// byteIndex is 3 and bitIndex is 5, so the result is 4.
		return this.byteIndex + (this.bitIndex != 0 ? 1 : 0);
	}

	protected override uint WriteBits()
	{
		uint val = base.WriteBits();
		if (val != 0)
			BitWriter.SetBit(this.buffer, this.byteIndex, this.bitIndex);
		else
			BitWriter.ClearBit(this.buffer, this.byteIndex, this.bitIndex);
		this.bitIndex++;
		if (this.bitIndex == 8)
		{
			this.byteIndex++;
			this.bitIndex = 0;
		}

		return val;
	}

	public override void CompleteWrite()
	{
		base.CompleteWrite();
		this.ReleaseBuffers();
	}
}
