/*
 * Writes LZW-compressed data as a code-size byte, then length-prefixed blocks of at most 254 data
 * bytes, then a zero byte. Variable-width codes are packed least-significant bit first into
 * accumulator, and each complete byte moves into buffer, which goes out as a block when it fills.
 * codeSize grows by one bit each time nextCode passes maxCode, and a clear code resets it to
 * initialBits. Dispose releases the pooled hash and code tables.
 */
using System;
using System.Buffers;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

internal sealed partial class LzwEncoder : IDisposable
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly int minCodeSize;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly IMemoryOwner<int> hashTable;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly IMemoryOwner<int> codeTable;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly int[] masks;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private int codeSize;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private int maxCode;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private int nextCode;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private bool clearFlag;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private int initialBits;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private int clearCode;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private int endCode;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private int accumulator;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private int bitCount;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private int bufferLength;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly byte[] buffer;

	static LzwEncoder()
	{
		int[] numArray = new int[] { 0, 1, 3, 7, 15, 31, 63, 127, 255, 511, 1023, 2047, 4095, 8191, 16383, 32767, 65535 };
		LzwEncoder.masks = numArray;
	}

	public void Encode(ImageBuffer<byte> output, Stream destination)
	{
		// The stream starts with the minimum code size, and aimv receives minCodeSize + 1 as its
		// starting code width. The trailing zero byte ends the block sequence.
		destination.WriteByte((byte)this.minCodeSize);
		this.aimv(output, this.minCodeSize + 1, destination);
		destination.WriteByte(0);
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	private static int MaxCodeForBits(int bits)
	{
		return (1 << (bits & 31)) - 1;
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	private void AddByte(byte value, ref byte buffer0, Stream destination)
	{
		int num = this.bufferLength;
		this.bufferLength = num + 1;
		Unsafe.Add<byte>(ref buffer0, num) = value;
		// A block is flushed at 254 data bytes, so with its length prefix each full block takes
		// 255 bytes.
		if (this.bufferLength >= 254)
		{
			this.FlushBlock(destination);
		}
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	private void ClearTable(Stream destination)
	{
		this.aimu();
		this.nextCode = this.clearCode + 2;
		this.clearFlag = true;
		this.Output(this.clearCode, destination);
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	private void FlushBlock(Stream destination)
	{
		destination.WriteByte((byte)this.bufferLength);
		destination.Write(this.buffer, 0, this.bufferLength);
		this.bufferLength = 0;
	}

	private void Output(int code, Stream destination)
	{
		ref byte reference = ref MemoryMarshal.GetReference<byte>(this.buffer.AsSpan<byte>());
		// Clears accumulator bits above the bitCount pending ones, which were already emitted,
		// before ORing the new code in above them. Example: with bitCount 3 and codeSize 9 there
		// are 12 bits, one byte is emitted, and 4 bits remain pending.
		this.accumulator = this.accumulator & LzwEncoder.masks[this.bitCount];
		if (this.bitCount <= 0)
		{
			this.accumulator = code;
		}
		else
		{
			this.accumulator = this.accumulator | code << (this.bitCount & 31);
		}
		this.bitCount = this.bitCount + this.codeSize;
		while (this.bitCount >= 8)
		{
			this.AddByte((byte)this.accumulator, ref reference, destination);
			this.accumulator = this.accumulator >> 8;
			this.bitCount = this.bitCount - 8;
		}
		if (this.nextCode > this.maxCode || this.clearFlag)
		{
			if (!this.clearFlag)
			{
				int num = this.codeSize + 1;
				int num1 = num;
				this.codeSize = num;
				// Example: width 9 with maxCode 511 becomes width 10 with maxCode 1023 once
				// nextCode reaches 512. When the width reaches 12, maxCode is set to 4096 rather
				// than 4095.
				this.maxCode = (num1 == 12 ? 4096 : LzwEncoder.MaxCodeForBits(this.codeSize));
			}
			else
			{
				this.maxCode = LzwEncoder.MaxCodeForBits(this.codeSize = this.initialBits);
				this.clearFlag = false;
			}
		}
		if (code == this.endCode)
		{
			// The end code forces out the last partial byte of pending bits, then flushes any
			// short block still in buffer.
			while (this.bitCount > 0)
			{
				this.AddByte((byte)this.accumulator, ref reference, destination);
				this.accumulator = this.accumulator >> 8;
				this.bitCount = this.bitCount - 8;
			}
			if (this.bufferLength > 0)
			{
				this.FlushBlock(destination);
			}
		}
	}

	public void Dispose()
	{
		IMemoryOwner<int> memoryOwner = this.hashTable;
		if (memoryOwner != null)
		{
			memoryOwner.Dispose();
		}
		IMemoryOwner<int> memoryOwner1 = this.codeTable;
		if (memoryOwner1 != null)
		{
			memoryOwner1.Dispose();
		}
	}
}
