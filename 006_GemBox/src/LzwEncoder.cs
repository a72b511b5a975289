/*
 * Holds the state of an LZW encoder. That state is three pooled int tables, the current code
 * width, the next free code and a bit buffer that packs variable-width codes into bytes on a
 * stream, high bits first. Reset clears the tables and returns to 9-bit codes with 258 as the next
 * free code. IncreaseCodeSizeIfNeeded widens codes as codes run out, or at 12 bits writes a clear
 * code and calls ClearTable. Dispose returns the three tables.
 */
using System;
using System.Buffers;
using System.Diagnostics;
using System.IO;

internal sealed partial class LzwEncoder : IDisposable
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	readonly IMemoryOwner<int> hashCodes;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	readonly IMemoryOwner<int> codeValues;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	readonly IMemoryOwner<int> prefixCodes;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	int previousCode;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	int codeBits;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	int nextCode;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	int maxCode;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	int bitBuffer;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	int bitCount;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	int readPosition;

	/// <summary>
	/// 256 follows the 256 single-byte codes; 257 ends the data, so new codes begin at 258.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	static readonly int ClearCode = 1 << 8;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	static readonly int EndOfInformationCode = ClearCode + 1;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	static readonly int InitialCodeBits = 9; 
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	static readonly int MaxCodeBits = 12;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	static readonly int TableSize = 1 << MaxCodeBits;

	/// <inheritdoc/>
	public void Dispose()
	{
		hashCodes.Dispose();
		codeValues.Dispose();
		prefixCodes.Dispose();
	}

	void Reset()
	{
		MemoryHelper.Clear(hashCodes);
		MemoryHelper.Clear(codeValues);
		MemoryHelper.Clear(prefixCodes);

		previousCode = -1;
		codeBits = InitialCodeBits; // 9
		nextCode = EndOfInformationCode + 1; //257 + 1 = 258
		maxCode = (1 << codeBits) - 1; // (1 << 9) - 1 = 511
		bitBuffer = 0;
		bitCount = 0;
		readPosition = 0;
	}

	byte ReadByte(Span<byte> source) => source[readPosition++];

	void IncreaseCodeSizeIfNeeded(Stream output)
	{
		// Runs once the next code no longer fits the current width, for example 512 with 9 bits,
		// which moves to 10 bits and a maximum of 1023.
		if (nextCode > maxCode)
		{
			if (codeBits == MaxCodeBits)
			{
				WriteCode(output, ClearCode);
				ClearTable();
			}
			else
			{
				codeBits++;
				maxCode = GetMask(codeBits);
			}
		}
	}

	void WriteCode(Stream output, int code)
	{
		// Codes are masked to the current width and appended below the pending bits. For example,
		// 258 at 9 bits with an empty buffer writes byte 129 and leaves one bit pending.
		bitBuffer = (bitBuffer << codeBits) | (code & maxCode);
		bitCount += codeBits;

		while (bitCount >= 8)
		{
			int value = (bitBuffer >> (bitCount - 8)) & 0xff;
			output.WriteByte((byte)value);

			bitCount -= 8;
		}

		// Only the still-unwritten low bits are kept, so the int buffer never accumulates old
		// bits.
		bitBuffer &= GetRemainderMask(bitCount);
	}

	static int GetMask(int bits) => (1 << bits) - 1;

	static int GetRemainderMask(int bits) => GetMask(bits);
}
