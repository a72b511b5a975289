/*
 * Converts spans of pixels to and from Vector4 rows, with optional sRGB companding, alpha
 * premultiplication and the scaled vector form. PixelConversion works one pixel at a time through
 * the IPixel members. It wraps the raw conversion with ApplyInputTransforms before packing and
 * ApplyOutputTransforms after reading. SimdRowConverter reads long rows through a
 * ScanlineConverter and a ByteOps bulk path. It falls back to PixelConversion for short rows or
 * when hardware acceleration is missing.
 */
using System;
using System.Numerics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

internal static class PixelTransforms
{
	/// <summary>
	/// Runs after pixels become vectors: sRGB expansion comes first and premultiplication second.
	/// ApplyInputTransforms runs the matching steps in the opposite order.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal static void ApplyOutputTransforms(Span<Vector4> vectors, PixelConversionOptions options)
	{
		if (FlagHelper2.HasFlag(options, PixelConversionOptions.SRgbCompand))
		{
			SRgbCompander.Expand(vectors);
		}
		if (FlagHelper2.HasFlag(options, PixelConversionOptions.Premultiply))
		{
			AlphaPremultiplier.Premultiply(vectors);
		}
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal static void ApplyInputTransforms(Span<Vector4> vectors, PixelConversionOptions options)
	{
		if (FlagHelper2.HasFlag(options, PixelConversionOptions.Premultiply))
		{
			AlphaPremultiplier.Unpremultiply(vectors);
		}
		if (FlagHelper2.HasFlag(options, PixelConversionOptions.SRgbCompand))
		{
			SRgbCompander.Compress(vectors);
		}
	}

	internal static class PixelConversion
	{
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static void FromVector4<TPixel>(Span<Vector4> sourceVectors, Span<TPixel> destination, PixelConversionOptions options) where TPixel : unmanaged, IPixel<TPixel>
		{
			// The guard compares the destination length with the source count, because the core
			// loops take their element count from the source alone.
			Guard.DestinationShouldNotBeTooShort<Vector4, TPixel>(sourceVectors, destination, StringTable.GetString(-1060756919));
			PackToPixels<TPixel>(sourceVectors, destination, options);
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static void ToVector4<TPixel>(ReadOnlySpan<TPixel> source, Span<Vector4> destinationVectors, PixelConversionOptions options) where TPixel : unmanaged, IPixel<TPixel>
		{
			Guard.DestinationShouldNotBeTooShort<TPixel, Vector4>(source, destinationVectors, StringTable.GetString(-1060756902));
			ReadPixels<TPixel>(source, destinationVectors, options);
		}

		/// <summary>
		/// Has no length check of its own. The core loops write one destination pixel per source
		/// vector, so destination must be at least as long as sourceVectors.
		/// </summary>
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static void PackToPixels<TPixel>(Span<Vector4> sourceVectors, Span<TPixel> destination, PixelConversionOptions options) where TPixel : unmanaged, IPixel<TPixel>
		{
			PixelTransforms.ApplyInputTransforms(sourceVectors, options);
			// The Scale flag picks the pixel's FromScaledVector4 member over FromVector4. No other
			// flag changes the packing step itself.
			if (FlagHelper2.HasFlag(options, PixelConversionOptions.Scale))
			{
				FromScaledVector4Core<TPixel>(sourceVectors, destination);
				return;
			}
			FromVector4Core<TPixel>(sourceVectors, destination);
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static void ReadPixels<TPixel>(ReadOnlySpan<TPixel> source, Span<Vector4> destinationVectors, PixelConversionOptions options) where TPixel : unmanaged, IPixel<TPixel>
		{
			if (FlagHelper2.HasFlag(options, PixelConversionOptions.Scale))
			{
				ToScaledVector4Core<TPixel>(source, destinationVectors);
			}
			else
			{
				ToVector4Core<TPixel>(source, destinationVectors);
			}
			PixelTransforms.ApplyOutputTransforms(destinationVectors, options);
		}

		/// <summary>
		/// Walks source and destination with raw refs and stops when the source ref reaches
		/// sourceEnd. Nothing is bounds-checked inside the loop, and an empty source writes
		/// nothing.
		/// </summary>
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		private static void FromVector4Core<TPixel>(ReadOnlySpan<Vector4> sourceVectors, Span<TPixel> destination) where TPixel : unmanaged, IPixel<TPixel>
		{
			ref Vector4 sourceRef = ref MemoryMarshal.GetReference(sourceVectors);
			ref Vector4 sourceEnd = ref Unsafe.Add(ref sourceRef, sourceVectors.Length);
			ref TPixel destinationRef = ref MemoryMarshal.GetReference(destination);
			while (Unsafe.IsAddressLessThan(ref sourceRef, ref sourceEnd))
			{
				destinationRef.FromVector4(sourceRef);
				sourceRef = ref Unsafe.Add(ref sourceRef, 1);
				destinationRef = ref Unsafe.Add(ref destinationRef, 1);
			}
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		private static void ToVector4Core<TPixel>(ReadOnlySpan<TPixel> source, Span<Vector4> destinationVectors) where TPixel : unmanaged, IPixel<TPixel>
		{
			ref TPixel sourceRef = ref MemoryMarshal.GetReference(source);
			ref TPixel sourceEnd = ref Unsafe.Add(ref sourceRef, source.Length);
			ref Vector4 destinationRef = ref MemoryMarshal.GetReference(destinationVectors);
			while (Unsafe.IsAddressLessThan(ref sourceRef, ref sourceEnd))
			{
				destinationRef = sourceRef.ToVector4();
				sourceRef = ref Unsafe.Add(ref sourceRef, 1);
				destinationRef = ref Unsafe.Add(ref destinationRef, 1);
			}
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		private static void FromScaledVector4Core<TPixel>(ReadOnlySpan<Vector4> sourceVectors, Span<TPixel> destination) where TPixel : unmanaged, IPixel<TPixel>
		{
			ref Vector4 sourceRef = ref MemoryMarshal.GetReference(sourceVectors);
			ref Vector4 sourceEnd = ref Unsafe.Add(ref sourceRef, sourceVectors.Length);
			ref TPixel destinationRef = ref MemoryMarshal.GetReference(destination);
			while (Unsafe.IsAddressLessThan(ref sourceRef, ref sourceEnd))
			{
				destinationRef.FromScaledVector4(sourceRef);
				sourceRef = ref Unsafe.Add(ref sourceRef, 1);
				destinationRef = ref Unsafe.Add(ref destinationRef, 1);
			}
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		private static void ToScaledVector4Core<TPixel>(ReadOnlySpan<TPixel> source, Span<Vector4> destinationVectors) where TPixel : unmanaged, IPixel<TPixel>
		{
			ref TPixel sourceRef = ref MemoryMarshal.GetReference(source);
			ref TPixel sourceEnd = ref Unsafe.Add(ref sourceRef, source.Length);
			ref Vector4 destinationRef = ref MemoryMarshal.GetReference(destinationVectors);
			while (Unsafe.IsAddressLessThan(ref sourceRef, ref sourceEnd))
			{
				destinationRef = sourceRef.ToScaledVector4();
				sourceRef = ref Unsafe.Add(ref sourceRef, 1);
				destinationRef = ref Unsafe.Add(ref destinationRef, 1);
			}
		}
	}

	internal static class SimdRowConverter
	{
		/// <summary>
		/// Computed once from the hardware checks in GetMinimumLength. Rows shorter than this take
		/// the per-pixel path.
		/// </summary>
		private static readonly int MinimumLength = GetMinimumLength();

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		internal static void ConvertRowSimd<TPixel>(RenderContext2 context, ScanlineConverter<TPixel> converter, ReadOnlySpan<TPixel> source, Span<Vector4> destinationVectors, PixelConversionOptions options) where TPixel : unmanaged, IPixel<TPixel>
		{
			Guard.NotNull<RenderContext2>(context, StringTable.GetString(-1060721728));
			Guard.DestinationShouldNotBeTooShort<TPixel, Vector4>(source, destinationVectors, StringTable.GetString(-1060756902));
			int length = source.Length;
			// Short rows take this branch and are read one pixel at a time. So does every row when
			// GetMinimumLength returned int.MaxValue.
			if (length < MinimumLength)
			{
				PixelConversion.ReadPixels<TPixel>(source, destinationVectors, options);
				return;
			}
			// All but the last pixel go through the bulk path. The last one is converted on its
			// own with ToVector4 after the float conversion.
			int last = length - 1;
			ReadOnlySpan<TPixel> input = source.Slice(0, last);
			// The packed scratch values live inside destinationVectors itself, reinterpreted as
			// CompressedValue and starting at index 3 * length + 1. For a 300-pixel row, last is
			// 299 and the slice covers CompressedValue indices 901 to 1199. ToNormalizedFloats
			// then writes floats from the front of that same memory.
			Span<CompressedValue> packed = MemoryMarshal.Cast<Vector4, CompressedValue>(destinationVectors).Slice(3 * length + 1, last);
			converter.PackPixels(context, input, packed);
			ByteOps.ToNormalizedFloats(MemoryMarshal.Cast<CompressedValue, byte>(packed), MemoryMarshal.Cast<Vector4, float>(destinationVectors.Slice(0, last)));
			ref Vector4 reference = ref destinationVectors[last];
			TPixel lastPixel = source[last];
			reference = lastPixel.ToVector4();
			PixelTransforms.ApplyOutputTransforms(destinationVectors, options);
		}

		/// <summary>
		/// Returns int.MaxValue without hardware vector support, so the bulk path is skipped for
		/// any shorter row. Otherwise it returns 128 when ByteOps lacks hardware support or is not
		/// vectorized, and 256 when both hold.
		/// </summary>
		private static int GetMinimumLength()
		{
			if (!Vector.IsHardwareAccelerated)
			{
				return int.MaxValue;
			}
			if (!ByteOps.HardwareSupport.IsSupported() || !ByteOps.IsVectorized())
			{
				return 128;
			}
			return 256;
		}
	}
}
