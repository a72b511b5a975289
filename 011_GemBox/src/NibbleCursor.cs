/*
 * Reads and writes a byte array four bits at a time. The cursor starts on the high nibble (shift
 * 4), moves to the low nibble (shift 0), and then goes on to the high nibble of the next byte.
 */
using System.Diagnostics;
using System.Globalization;

internal struct NibbleCursor : IRenderable, ICursorState
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly byte[] buffer;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private int byteIndex;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private int shift;

	public int ReadNibble()
	{
		return (buffer[byteIndex] >> shift) & 0xF;
	}

	public void WriteNibble(int a)
	{
		// Example: byte 0xAB at shift 4 gives mask 0xF0; 0x0B is kept, and writing 5 yields 0x5B.
		int num = 15 << shift;
		int num2 = buffer[byteIndex] & ~num;
		if (a != 0)
		{
			num2 |= a << shift;
		}
		buffer[byteIndex] = (byte)num2;
	}

	public void FillRemaining(int a)
	{
		// On a low nibble this writes once and moves to the next byte; on a high nibble it does
		// nothing.
		while (shift != 4)
		{
			WriteNibble(a);
			Advance();
		}
	}

	public void Advance()
	{
		if (shift == 0)
		{
			byteIndex++;
			shift = 4;
		}
		else
		{
			shift -= 4;
		}
	}

	public void Retreat()
	{
		if (shift == 4)
		{
			byteIndex--;
			shift = 0;
		}
		else
		{
			shift += 4;
		}
	}

	public void Render()
	{
		// Skips to the next byte boundary only when the cursor is partway through a byte.
		if (shift != 4)
		{
			byteIndex++;
			shift = 4;
		}
	}

	public override string ToString()
	{
		return string.Format(CultureInfo.InvariantCulture, StringTable.bvwc(-1060794102), ReadNibble(), BitOps2.aokj(ReadNibble(), 4));
	}

	internal NibbleCursor(byte[] a, int b = 0, int c = 4)
	{
		buffer = a;
		byteIndex = b;
		shift = c;
	}
}
