/*
 * Decodes bits from a range-coded byte buffer held in memory. The buffer comes either from a
 * stream or from a caller-supplied memory owner, and Initialize then sets the start and end
 * offsets and primes the bit window. DecodeBit splits the current range by an 8-bit probability
 * and renormalises, and the other decode methods are built on it or on DecodeSign. LoadBits
 * refills the window seven bytes at a time away from the end and one byte at a time near it.
 */
using System;
using System.Runtime.CompilerServices;
using System.Buffers.Binary;
using GemBox.Spreadsheet;

internal sealed class RangeDecoder : ReaderBase
{
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private ulong bits;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private uint range;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private int bitCount;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private uint fastEndOffset;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private uint endOffset;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private bool isPadded;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private long position;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly uint length;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly uint capacity;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private uint mark;

	public RangeDecoder(System.IO.Stream stream, uint streamMemoryLength, MemoryAllocator memoryReclaimer, uint uncompressedDataLength, int uncompressedDataOffSet = 0)
	{
		// Rejects lengths above int.MaxValue because the length is cast to int for loading.
		Guard.ThrowIfGreaterThan(streamMemoryLength, 2147483647u, StringTable.GetLabel(-535582958));
		this.length = streamMemoryLength;
		this.capacity = uncompressedDataLength;
		this.LoadMemory(stream, (int)streamMemoryLength, memoryReclaimer);
		this.Initialize(uncompressedDataLength, uncompressedDataOffSet);
	}

	public RangeDecoder(System.Buffers.IMemoryOwner<byte> streamMemoryOwner, uint uncompressedDataLength, int uncompressedDataOffSet = 0)
	{
		this.SetMemory(streamMemoryOwner);
		this.length = (uint)streamMemoryOwner.Memory.Length;
		this.capacity = uncompressedDataLength;
		this.Initialize(uncompressedDataLength, uncompressedDataOffSet);
	}

	public int GetPosition() => (int)this.position;

	public uint GetLength() => this.length;
	
	public uint GetCapacity() => this.capacity;

	public uint GetMark() => this.mark;

	public void SetMark(uint uncompressedDataCrc) => this.mark = uncompressedDataCrc;

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public int DecodeBit(int probability)
	{
		var rangeCodedValue = this.range;
		// A negative bitCount means the window has no bits left aligned with the range, so it is
		// refilled first.
		if (this.bitCount < 0)
		{
			this.LoadBits();
		}

		var count = this.bitCount;
		// The range field holds the interval size minus one, and the split is that value times the
		// probability over 256. With 254 and probability 128 the split is 127: a 0 leaves size 128
		// and no shift, while a 1 leaves 127, which is shifted once to 254 and stored as 253.
		var newRangeCodedValue = (uint)(((long)(ulong)rangeCodedValue * probability) >> 8);
		var bit = this.bits >> count > newRangeCodedValue;
		if (bit)
		{
			rangeCodedValue -= newRangeCodedValue;
			this.bits -= ((ulong)newRangeCodedValue + 1UL) << count;
		}
		else
		{
			rangeCodedValue = newRangeCodedValue + 1;
		}

		// For a floor base-2 log from 0 to 7, XOR with 7 equals 7 minus it, which is the shift
		// that brings the size back into 128..255. bitCount drops by the same amount.
		var shiftsCount = 7 ^ MathHelper.Log2(rangeCodedValue);
		rangeCodedValue <<= shiftsCount;
		this.bitCount -= shiftsCount;
		this.range = rangeCodedValue - 1;
		return bit ? 1 : 0;
    }

	public int DecodeSign(int topValue)
	{
		if (this.bitCount < 0)
		{
			this.LoadBits();
		}

		var count = this.bitCount;
		var halfRangeCodedValue = this.range >> 1;
		var x = this.bits >> count;
		// The mask is 0 when the aligned value is at most half the range and all ones otherwise,
		// so (topValue ^ mask) - mask yields topValue or -topValue. Exactly one bit position is
		// consumed, with no branch.
		var mask = (halfRangeCodedValue - x) >> 31;
		this.bitCount--;
		this.range = this.range + (uint)mask | 1;
		this.bits -= ((halfRangeCodedValue + 1) & mask) << count;
		return (topValue ^ (int)mask) - (int)mask;
    }

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public bool DecodeFlag() => (this.DecodeBits(1) == 1);
	
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public uint DecodeBits(int count)
	{
		var result = 0U;
		// Bits arrive most significant first at even odds; with count 3, the first decoded bit
		// lands at value 4.
		while (count-- > 0)
		{
			result |= (uint)(this.DecodeBit(128) << count);
		}

		return result;
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public int DecodeSignedBits(int count)
	{
		var result = (int)this.DecodeBits(count);
		// The magnitude comes first, and a following 1 bit negates it.
		if (this.DecodeBits(1) == 0)
		{
			return result;
		}

		return -result;
	}

	private void Initialize(uint uncompressedDataLength, int uncompressedDataOffSet)
	{
		var uncompressedDataEndOffSet = uncompressedDataOffSet + uncompressedDataLength;
		// 0xfe stores a starting size of 255 in the size-minus-one form DecodeBit uses.
		this.range = 0xfe;
		this.bits = 0;
		this.bitCount = -8;
		this.isPadded = false;
		this.position = uncompressedDataOffSet;
		this.endOffset = (uint)uncompressedDataEndOffSet;
		// Eight-byte reads are allowed only while a whole word lies before the end. With eight
		// bytes of data or fewer, the fast path is never taken.
		this.fastEndOffset = (uint)(uncompressedDataLength > 8 ? uncompressedDataEndOffSet - 8L + 1 : uncompressedDataOffSet);
		this.LoadBits();
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private void LoadBits()
	{
		if (this.position < this.fastEndOffset)
		{
			// Reads eight bytes, reverses them to big-endian order and drops the last byte, so 56
			// new bits are appended below the existing ones while position advances by seven.
			var memoryData = BinaryPrimitives.ReadUInt64LittleEndian(this.GetMemoryOwner().Memory.Span.Slice((int)this.position, 8));
			this.position += 7;
			var value = this.ReverseBytes(memoryData);
			value >>= 8;
			this.bits = value | this.bits << 56;
			this.bitCount += 56;
		}
		else
		{
			this.LoadByte();
		}
	}

	private void LoadByte()
	{
		// Past the end, one zero byte is shifted in once; after that, bitCount is held at zero and
		// no new data arrives.
		if (this.position < this.endOffset)
		{
			this.bitCount += 8;
			this.bits = this.GetMemoryOwner().Memory.Span[(int)(this.position++)] | this.bits << 8;
		}
		else if (!this.isPadded)
		{
			this.bits <<= 8;
			this.bitCount += 8;
			this.isPadded = true;
		}
		else
		{
			this.bitCount = 0;
		}
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	private ulong ReverseBytes(ulong x)
	{
		x = (x & 0xFF00_FF00_FF00_FF00) >> 8 | (x & 0x00FF_00FF_00FF_00FF) << 8;
		x = (x & 0xFFFF_0000_FFFF_0000) >> 16 | (x & 0x0000_FFFF_0000_FFFF) << 16;
		x = (x & 0xFFFF_FFFF_0000_0000) >> 32 | (x & 0x0000_0000_FFFF_FFFF) << 32;
		return x;
	}
}
