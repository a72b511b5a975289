/*
 * Implements the PNG Paeth filter for one row, in both directions. UnfilterPaeth restores a row in
 * place from filtered bytes and the previous row. FilterRow writes a filtered row that starts with
 * filter-type byte 4 and returns a score summed over the filtered bytes. Both use PaethPredictor
 * and unchecked ref arithmetic, so the spans must be as long as each method needs.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

internal static class PngRowFilter
{
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static void UnfilterPaeth(Span<Byte> destinationSpan, Span<Byte> referenceSpan, Int32 bytesPerPixel)
	{
		UnfilterPaethCore(destinationSpan, referenceSpan, bytesPerPixel);
	}

	/// <summary>
	/// Index 0 of both spans is the filter-type byte and is skipped. For the first bytesPerPixel
	/// bytes, left and upper-left count as 0, so PaethPredictor returns the byte above; later bytes
	/// use left, above and upper-left. Both spans need at least destinationSpan.Length bytes, and
	/// no bounds are checked.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	private static void UnfilterPaethCore(Span<Byte> destinationSpan, Span<Byte> referenceSpan, Int32 bytesPerPixel)
	{
		ref var destination = ref MemoryMarshal.GetReference(destinationSpan);
		ref var reference = ref MemoryMarshal.GetReference(referenceSpan);

		Int32 i;
		for (i = 1; i < bytesPerPixel + 1; ++i)
		{
			ref var destinationByte = ref Unsafe.Add(ref destination, i);
			var referenceByte = Unsafe.Add(ref reference, i);

			// We can use overflow arithmetic (i.e. we do not need to do arithmetic in 2-byte integers and take modulo 256 of the result)
			// since it is always equivalent to truncation to byte.
			destinationByte = (Byte)(destinationByte + referenceByte);
		}

		for (; i < destinationSpan.Length; ++i)
		{
			ref var destinationByte = ref Unsafe.Add(ref destination, i);
			var destinationByteLeft = Unsafe.Add(ref destination, i - bytesPerPixel);
			var referenceByte = Unsafe.Add(ref reference, i);
			var referenceByteLeft = Unsafe.Add(ref reference, i - bytesPerPixel);

			// same as before
			destinationByte = (Byte)(destinationByte + PaethPredictor(destinationByteLeft, referenceByte, referenceByteLeft));
		}
	}

	/// <summary>
	/// The source and reference spans hold raw pixel bytes with no type byte. The target gets the
	/// type byte at index 0 and the filtered byte for source index k at k + 1, so it needs
	/// destinationSpan.Length + 1 bytes.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static void FilterRow(ReadOnlySpan<Byte> destinationSpan, ReadOnlySpan<Byte> referenceSpan, Span<Byte> targetSpan, Int32 bytesPerPixel, out Int32 sum)
	{
		ref var destination = ref MemoryMarshal.GetReference(destinationSpan);
		ref var reference = ref MemoryMarshal.GetReference(referenceSpan);
		ref var target = ref MemoryMarshal.GetReference(targetSpan);

		sum = 0;

		// Note: first byte is always 4.
		target = (Byte)4;

		Int32 i;
		for (i = 0; i < bytesPerPixel;)
		{
			var destinationByte = Unsafe.Add(ref destination, i);
			var referenceByte = Unsafe.Add(ref reference, i);
			++i;

			ref var targetByte = ref Unsafe.Add(ref target, i);

			// Left and upper-left pixels are taken as 0.
			targetByte = (Byte)(destinationByte - PaethPredictor(0, referenceByte, 0));
			// Each filtered byte is read as signed before aglm, so 255 counts as -1 rather than
			// 255.
			sum = sum + MathHelper.aglm((sbyte)targetByte);
		}

		var j = i - bytesPerPixel;
		for (; i < destinationSpan.Length;)
		{
			var destinationByte = Unsafe.Add(ref destination, i);
			var destinationByteLeft = Unsafe.Add(ref destination, j);
			var referenceByte = Unsafe.Add(ref reference, i);
			var referenceByteLeft = Unsafe.Add(ref reference, j);
			++i;

			ref var targetByte = ref Unsafe.Add(ref target, i);

			// same as before
			targetByte = (Byte)(destinationByte - PaethPredictor(destinationByteLeft, referenceByte, referenceByteLeft));
			sum = sum + MathHelper.aglm((sbyte)targetByte);
			++j;
		}

		sum = sum - 4;
	}

	/// <summary>
	/// Returns the neighbour whose aglm distance to left + above - upper-left is smallest. Ties go
	/// first to left, then to above.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	private static Byte PaethPredictor(Byte destinationByteLeft, Byte referenceByte, Byte referenceByteLeft)
	{
		// pred is an int and can leave byte range: left 200, above 200 and upper-left 0 give 400.
		// No byte conversion is done here.
		var pred = destinationByteLeft + referenceByte - referenceByteLeft;
		var distanceLeft = MathHelper.aglm(pred - destinationByteLeft);
		var distanceUp = MathHelper.aglm(pred - referenceByte);
		var distanceUpLeft = MathHelper.aglm(pred - referenceByteLeft);

		if (distanceLeft <= distanceUp && distanceLeft <= distanceUpLeft)
		{
			return destinationByteLeft;
		}
		else if (distanceUp <= distanceUpLeft)
		{
			return referenceByte;
		}
		else
		{
			return referenceByteLeft;
		}
	}
}
