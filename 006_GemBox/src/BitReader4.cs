/*
 * Holds a byte span and a read position kept as a byte index plus a bit offset inside that byte;
 * AlignToByte moves the position to the start of the next whole byte.
 */
using System;
using System.Buffers;

internal ref struct BitReader4
{
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly ReadOnlySpan<byte> data;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private int bytePosition;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private int bitPosition;

	public BitReader4(ReadOnlySpan<byte> data)
	{
		this.data = data;
		this.bytePosition = (this.bitPosition = 0);
	}

	public void AlignToByte()
	{
		// At bit 0 the position is already on a boundary, so it stays put.
		if (this.bitPosition > 0)
		{
			this.bitPosition = 0;
			this.bytePosition++;
		}
	}
}
