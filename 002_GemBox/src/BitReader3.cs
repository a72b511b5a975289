/*
 * Reads bits most-significant-first from either an IByteStream or a MemoryStream, chosen once by
 * the constructor through fromStream. Both ReadBit and ReadBits refill currentByte one byte at a
 * time. When the byte just read is 0xFF, the following byte is read ahead into nextByte. Once the
 * 0xFF is used up, that byte becomes current with only its low 7 bits counted, so its top bit is
 * skipped. Reset clears the bit position so the next read starts on a fresh byte.
 */
using System.IO;

internal sealed class BitReader3
{
	internal IByteStream byteSource;

	internal MemoryStream stream;

	internal bool fromStream;

	/// <summary>
	/// Byte being consumed; MemoryStream.ReadByte returns -1 at end of stream, and -1 shifted and
	/// masked yields all-one bits.
	/// </summary>
	internal int currentByte;

	/// <summary>
	/// Unread bits remaining in currentByte, counted down from the high end.
	/// </summary>
	internal int bitsLeft;

	/// <summary>
	/// Byte read ahead after a 0xFF, used at the next refill with 7 bits instead of 8.
	/// </summary>
	internal int nextByte;

	internal BitReader3(IByteStream source)
	{
		this.byteSource = source;
		this.fromStream = false;
	}

	internal BitReader3(MemoryStream source)
	{
		this.stream = source;
		this.fromStream = true;
	}

	/// <summary>
	/// Example: currentByte 0xA5 (10100101) with bitsLeft 8 returns 1 and leaves bitsLeft 7.
	/// </summary>
	internal int ReadBit()
	{
		if (this.bitsLeft == 0)
		{
			if (this.currentByte != 255)
			{
				if (this.fromStream)
				{
					this.currentByte = this.stream.ReadByte();
				}
				else
				{
					this.currentByte = this.byteSource.ReadByte2();
				}
				this.bitsLeft = 8;
				if (this.currentByte == 255)
				{
					if (this.fromStream)
					{
						this.nextByte = this.stream.ReadByte();
					}
					else
					{
						this.nextByte = this.byteSource.ReadByte2();
					}
				}
			}
			else
			{
				this.currentByte = this.nextByte;
				this.bitsLeft = 7;
			}
		}
		int result = this.currentByte;
		int num = this.bitsLeft - 1;
		this.bitsLeft = num;
		return result >> num & 1;
	}

	internal int ReadBits(int count)
	{
		if (count <= this.bitsLeft)
		{
			// Example: currentByte 10110000, bitsLeft 8, count 3 gives (0xB0 >> 5) & 7 = 5,
			// leaving bitsLeft 5.
			return this.currentByte >> (this.bitsLeft -= count) & (1 << count) - 1;
		}
		// Takes the remaining bits, refills, and repeats until the rest of count fits. Example:
		// three bits 101 left, count 5, next byte 0x40 gives 5, then (5 << 2) | 1 = 21.
		int num = 0;
		do
		{
			num <<= this.bitsLeft;
			count -= this.bitsLeft;
			num |= this.ReadBits(this.bitsLeft);
			if (this.currentByte != 255)
			{
				if (this.fromStream)
				{
					this.currentByte = this.stream.ReadByte();
				}
				else
				{
					this.currentByte = this.byteSource.ReadByte2();
				}
				this.bitsLeft = 8;
				if (this.currentByte == 255)
				{
					if (this.fromStream)
					{
						this.nextByte = this.stream.ReadByte();
					}
					else
					{
						this.nextByte = this.byteSource.ReadByte2();
					}
				}
			}
			else
			{
				this.currentByte = this.nextByte;
				this.bitsLeft = 7;
			}
		}
		while (count > this.bitsLeft);
		num <<= count;
		num |= this.currentByte >> (this.bitsLeft -= count) & (1 << count) - 1;
		return num;
	}

	/// <summary>
	/// Setting currentByte to 0 rather than leaving a 0xFF makes the next refill read a new byte
	/// instead of taking the old nextByte.
	/// </summary>
	internal void Reset()
	{
		this.currentByte = 0;
		this.bitsLeft = 0;
	}

	internal void Reset(IByteStream value)
	{
		this.byteSource = value;
		this.currentByte = 0;
		this.bitsLeft = 0;
	}

	internal void Reset(MemoryStream value)
	{
		this.stream = value;
		this.currentByte = 0;
		this.bitsLeft = 0;
	}
}
