/*
 * Holds low-level byte helpers. IndexHeader reads three consecutive 32-bit integers from a
 * record's data. ByteDeltaCodec turns a run of pixel bytes into differences from the byte one
 * pixel earlier, and back again. Both directions keep a one-byte prefix in front of the pixel
 * bytes, and SSE2, AVX2 or System.Numerics paths are used when the CPU offers them. FloatCursor
 * walks a byte array in four-byte steps, reading and writing floats in place.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.Numerics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.Intrinsics;
using System.Runtime.Intrinsics.X86;

sealed class IndexHeader : BaseRecord
{
	public int FirstValue;
	public int SecondValue;
	public int SecondValueCopy;

	/// <summary>
	/// The values sit at offset, offset+4 and offset+8, so data needs twelve bytes from offset.
	/// </summary>
	protected internal IndexHeader(int type, byte[] data, int offset, int length) : base(type, data, offset, offset + 8)
	{
		FirstValue = BoxBase.ReadInt32(data, offset);
		SecondValue = BoxBase.ReadInt32(data, offset + 4);
		SecondValueCopy = BoxBase.ReadInt32(data, offset + 8);
	}
}

static class ByteDeltaCodec
{
	/// <summary>
	/// Undoes the delta step in place: each byte becomes a running per-channel sum. The SSE2 path
	/// is taken only for 4-byte pixels; other widths use the scalar loop.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static void PrefixSum(Span<byte> data, int bytesPerPixel)
	{
		if (Sse2.IsSupported && bytesPerPixel == 4)
			PrefixSumSse2(data);
		else
			PrefixSumScalar(data, bytesPerPixel);
	}

	/// <summary>
	/// Each pixel is one 32-bit lane. The pixel just restored stays in vecZero and is added
	/// bytewise, wrapping at 256, to the next pixel, so channels never carry into each other. Work
	/// starts at index 1, past the prefix byte.
	/// </summary>
	private static void PrefixSumSse2(Span<byte> data)
	{
		ref byte source = ref MemoryMarshal.GetReference(data);

		Vector128<byte> vecZero = Vector128<byte>.Zero;
		int bytesCount = data.Length;
		nint lastIndex = 1;

		while (bytesCount >= 4)
		{
			ref byte ptr = ref Unsafe.Add(ref source, lastIndex);
			Vector128<byte> vecPrev = vecZero;

			vecZero = Sse2.ConvertScalarToVector128Int32(Unsafe.As<byte, int>(ref ptr)).AsByte();
			vecZero = Sse2.Add(vecZero, vecPrev);

			Unsafe.As<byte, int>(ref ptr) = Sse2.ConvertToInt32(vecZero.AsInt32());

			bytesCount -= 4;
			lastIndex += 4;
		}
	}

	private static void PrefixSumScalar(Span<byte> data, int bytesPerPixel)
	{
		ref byte source = ref MemoryMarshal.GetReference(data);

		// Starting at bytesPerPixel + 1 leaves the prefix and the first pixel unchanged. Ascending
		// order matters because each addition reads an already restored byte. For example, with
		// bpp 3, [p,10,20,30,5,5,5] becomes [p,10,20,30,15,25,35].
		for (nint i = bytesPerPixel + 1; i < data.Length; i++)
		{
			ref byte target = ref Unsafe.Add(ref source, i);
			byte next = Unsafe.Add(ref source, i - bytesPerPixel);

			target = (byte)(target + next);
		}
	}

	/// <summary>
	/// Writes to targetData, shifted one byte, with 1 stored at index 0, so targetData must be
	/// longer than sourceData. Each byte after the first pixel becomes source[i] - source[i-bpp]
	/// mod 256. For example, with bpp 1, [10,13,9] gives [1,10,3,252], and the signed magnitudes
	/// 10, 3 and 4 are summed.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static void DeltaAbsSum(ReadOnlySpan<byte> sourceData, ReadOnlySpan<byte> targetData, int bytesPerPixel, out int absSum)
	{
		ref byte source = ref MemoryMarshal.GetReference(sourceData);
		ref byte target = ref MemoryMarshal.GetReference(targetData);

		absSum = 0;
		target = 1;

		int i = 0;

		while (i < bytesPerPixel)
		{
			byte value = Unsafe.Add(ref source, i);
			ref byte output = ref Unsafe.Add(ref target, ++i);

			output = value;
			absSum = absSum + MathUtils.Abs((sbyte)output);
		}

		int j;

		if (Avx2.IsSupported)
		{
			Vector256<byte> vecZero = Vector256<byte>.Zero;
			Vector256<int> vecAbsSum = Vector256<int>.Zero;

			// previousIndex trails i by one pixel, and both move by the vector width.
			int previousIndex = (i - bytesPerPixel);

			while (i + Vector256<byte>.Count <= sourceData.Length)
			{
				Vector256<byte> current = Unsafe.As<byte, Vector256<byte>>(ref Unsafe.Add(ref source, i));
				Vector256<byte> previous = Unsafe.As<byte, Vector256<byte>>(ref Unsafe.Add(ref source, previousIndex));
				Vector256<byte> difference = Avx2.Subtract(current, previous);

				Unsafe.As<byte, Vector256<byte>>(ref Unsafe.Add(ref target, i + 1)) = difference;

				i += Vector256<byte>.Count;
				// Summing absolute differences against zero packs every eight byte magnitudes into
				// a 64-bit lane; the upper int32 halves stay zero, so a horizontal sum gives the
				// total.
				vecAbsSum = Avx2.Add(vecAbsSum, Avx2.SumAbsoluteDifferences(Avx2.Abs(difference.AsSByte()), vecZero).AsInt32());
				previousIndex += Vector256<byte>.Count;
			}

			absSum = absSum + MathUtils.HorizontalSum(vecAbsSum);
		}
		else if (Vector.IsHardwareAccelerated)
		{
			Vector<uint> vecAbsSum = Vector<uint>.Zero;

			int previousIndex = (i - bytesPerPixel);

			while (i + Vector<byte>.Count <= sourceData.Length)
			{
				Vector<byte> current = Unsafe.As<byte, Vector<byte>>(ref Unsafe.Add(ref source, i));
				Vector<byte> previous = Unsafe.As<byte, Vector<byte>>(ref Unsafe.Add(ref source, previousIndex));
				Vector<byte> difference = current - previous;

				Unsafe.As<byte, Vector<byte>>(ref Unsafe.Add(ref target, i + 1)) = difference;

				i += Vector<byte>.Count;
				MathUtils.AccumulateBytes(ref vecAbsSum, Vector.AsVectorByte(Vector.Abs(Vector.AsVectorSByte(difference))));
				previousIndex += Vector<byte>.Count;
			}

			for (j = 0; j < Vector<uint>.Count; j++)
				absSum = absSum + (int)vecAbsSum[j];
		}

		// The scalar tail resumes where the vector loops stopped, or at the second pixel if
		// neither vector path ran.
		int t = i - bytesPerPixel;

		while (i < sourceData.Length)
		{
			byte current = Unsafe.Add(ref source, i);
			byte previous = Unsafe.Add(ref source, t);
			ref byte output = ref Unsafe.Add(ref target, ++i);

			output = (byte)(current - previous);
			absSum = absSum + MathUtils.Abs((sbyte)output);
			t++;
		}

		absSum = absSum - 1;
	}
}

/// <summary>
/// Copies share the buffer but keep separate offsets.
/// </summary>
internal struct FloatCursor
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly byte[] buffer;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private int offset;

	internal FloatCursor(byte[] buffer, int offset)
	{
		this.buffer = buffer;
		this.offset = offset;
	}

	/// <summary>
	/// BitConverter follows the machine's byte order.
	/// </summary>
	public float ReadFloat()
	{
		return BitConverter.ToSingle(this.buffer, this.offset);
	}

	public void WriteFloat(float value)
	{
		BitConverter.TryWriteBytes(new Span<byte>(this.buffer, this.offset, 4), value);
	}

	public void Advance()
	{
		this.offset += 4;
	}

	/// <summary>
	/// Lists the four bytes in binary, from offset+3 down to offset.
	/// </summary>
	public override string ToString()
	{
		return string.Format(CultureInfo.InvariantCulture,
			StringResources.GetString(1104353455),
			this.ReadFloat(),
			(IndexHelper.ToBinaryString(this.buffer[this.offset + 3], 8) + StringResources.GetString(1104398950) + IndexHelper.ToBinaryString(this.buffer[this.offset + 2], 8) + StringResources.GetString(1104398950) + IndexHelper.ToBinaryString(this.buffer[this.offset + 1], 8) + StringResources.GetString(1104398950) + IndexHelper.ToBinaryString(this.buffer[this.offset], 8)));
	}

	/// <summary>
	/// Both union fields start at offset 0, so this yields the raw IEEE 754 bits; for example, 1.0f
	/// gives 0x3F800000.
	/// </summary>
	static int GetBits(float value)
	{
		FloatBits bits = default(FloatBits);
		bits.FloatValue = value;

		return bits.BitsValue;
	}

	[StructLayout(LayoutKind.Explicit)]
	struct FloatBits
	{
		[FieldOffset(0)]
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public float FloatValue;

		[FieldOffset(0)]
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public int BitsValue;
	}
}
