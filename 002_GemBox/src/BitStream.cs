/*
 * Decodes binary decisions from a byte range with a range (boolean) decoder. Either constructor
 * hands the input to the base class and then calls Initialize, which sets the decoder state and
 * preloads bits. After that, bytes are pulled from atrd().Memory whenever the bit window runs low.
 * DecodeBit is the core step, and ReadBits, ReadFlag and ReadSignedBits build even-odds values on
 * top of it. Every call consumes the same shared state, so the order of calls decides the values
 * that come out.
 */
using System;
using System.Buffers;
using System.Buffers.Binary;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;

internal sealed class BitStream : BitReaderBase
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	ulong _value;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	uint _range;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	int _bitCount;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	uint _valueReadEnd;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	uint _valueLoadEnd;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	bool _valueIsExhausted;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	long _inputValuePosition; // Actual position in input.

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	readonly uint _inputSizeUint32;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	readonly uint _outputSizeUint32;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	uint _mark;

	public BitStream(Stream inputStream, uint inputValueSize, MemoryPoolBase inputPool, uint outputSize, int outputPosition = 0)
	{
		Guard2.RequireGreaterThanOrEqual(inputValueSize, int.MaxValue, ResourceStrings.ResolveString(1898398573));

		this._inputSizeUint32 = inputValueSize;
		this._outputSizeUint32 = outputSize;

		atrf(inputStream, (int)inputValueSize, inputPool);

		Initialize(outputSize, outputPosition);
	}

	/// <summary>
	/// Decoder exposing the VP8 boolean decoding implementation documented
	/// <see href="https://tools.ietf.org/html/rfc6386#section-7">here.</see>
	/// </summary>
	public BitStream(IMemoryOwner<byte> buffer, uint bufferLength, int bufferPosition = 0)
	{
		atre(buffer);
		this._inputSizeUint32 = (uint)buffer.Memory.Length;
		this._outputSizeUint32 = bufferLength;

		Initialize(bufferLength, bufferPosition);
	}

	public int GetPosition() => (int)_inputValuePosition;

	public uint GetSize() => _inputSizeUint32;

	public uint GetOutputSize() => _outputSizeUint32;

	public uint GetMark() => _mark;

	public void SetMark(uint value) => _mark = value;

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public int DecodeBit(int probability)
	{
		uint range = _range;

		if (_bitCount < 0)
			FillValue();

		int bitCount = _bitCount;

		// Example: a stored range of 254 with probability 128 gives split 127; bits above 127
		// decode as 1.
		uint split = (uint)((long)range * probability >> 8);
		bool bit = (_value >> bitCount) > split;

		if (bit)
		{
			range -= split;
			_value -= (ulong)(split + 1) << bitCount;
		}
		else
			range = split + 1;

		// The same shift scales the range and is taken from _bitCount, which consumes that many
		// bits of _value.
		int shift = 7 ^ AbsDifferenceSums.vua(range);
		range <<= shift;
		_bitCount -= shift;

		_range = range - 1;

		return bit ? 1 : 0;
	}

	public int DecodeSignedValue(int probability)
	{
		if (_bitCount < 0)
			FillValue();

		int bitCount = _bitCount;

		uint split = _range >> 1;
		ulong bigBit = _value >> bitCount;

		// Becomes an all-ones mask when the window value exceeds half the range, so the return
		// value is the argument negated; otherwise the argument is returned unchanged.
		ulong neg = (split - bigBit) >> 31;

		--_bitCount;

		_range += (uint)neg;
		_range |= 1;

		_value -= (split + 1 & neg) << bitCount;

		return (probability ^ (int)neg) - (int)neg;
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public bool ReadFlag() => ReadBits(1) == 1;

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public uint ReadBits(int bitCount)
	{
		uint value = 0;

		while (bitCount-- > 0)
			value |= (uint)(DecodeBit(128) << bitCount);

		return value;
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public int ReadSignedBits(int bitCount)
	{
		int value = (int)ReadBits(bitCount);
		// The sign bit follows the magnitude; 1 means negative, and a zero magnitude stays 0.
		return ReadBits(1) == 0 ? value : -value;
	}

	void Initialize(uint outputSize, int outputPosition)
	{
		var endPosition = (long)outputPosition + outputSize; // Count to End

		_range = 254; // 0b1111_1110
		_value = 0;
		_bitCount = -8;

		_valueIsExhausted = false;
		_inputValuePosition = outputPosition;

		// Example: position 0 and size 20 give end 20 and read end 13, so the last bulk read
		// starts at 12 and covers bytes 12 to 19. Sizes of 8 or less disable bulk reads.
		_valueReadEnd = outputSize > 8 ? (uint)endPosition - 8 + 1 : (uint)outputPosition;
		_valueLoadEnd = (uint)endPosition;

		FillValue();
	}

	/// <summary>
	/// Loads 8 bytes into the value.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	void FillValue()
	{
		if (_inputValuePosition < _valueReadEnd)
		{
			ulong value = BinaryPrimitives.ReadUInt64LittleEndian(atrd().Memory.Span.Slice((int)_inputValuePosition, 8));
			// Only 7 of the 8 bytes read enter the window, so the next read starts right after
			// them.
			_inputValuePosition += 7; // +7+1 next time.

			value = ReverseBytes(value);
			// Makes the first byte the most significant and drops the eighth byte, leaving 56
			// bits.
			value >>= 8;

			_value = (value) | (_value << 56);
			_bitCount += 56;
		}
		else
			LoadNextByte();
	}

	void LoadNextByte()
	{
		if (_inputValuePosition < _valueLoadEnd)
		{
			_bitCount += 8;
			_value = this.atrd().Memory.Span[(int)_inputValuePosition++] | (_value << 8);
		}
		else if (!_valueIsExhausted)
		{
			// Past the end, zero bits are shifted in once; after that, refills only reset
			// _bitCount to 0.
			_value <<= 8;
			_bitCount += 8;
			_valueIsExhausted = true;
		}
		else
			_bitCount = 0;
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	ulong ReverseBytes(ulong v)
	{
		v = (v & 0xFFFFFFFF00000000) >> 32 | (v & 0x00000000FFFFFFFF) << 32;
		v = (v & 0xFFFF0000FFFF0000) >> 16 | (v & 0x0000FFFF0000FFFF) << 16;
		v = (v & 0xFF00FF00FF00FF00) >> 8 | (v & 0x00FF00FF00FF00FF) << 8;

		return v;
	}
}
