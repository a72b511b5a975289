/*
 * Converts spans of pixels to and from Vector4 values and applies the optional SRgbCompand and
 * Premultiply steps selected by PixelConversionModifiers flags. On the way to vectors each pixel
 * is read first, scaled or unscaled, and the forward steps then run on the vectors. On the way
 * back the inverse steps run on the vectors before they are written into pixels. SimdConversion
 * sends long spans through a bulk transformer and short ones through the per-pixel PixelConverters
 * loop, with a cutoff chosen once from the hardware's vector support.
 */
using System;
using System.Numerics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

internal static class PixelTransforms
{
    /// <summary>
    /// Expansion runs before premultiplying, and ApplyInverseTransforms undoes the two steps in the
    /// opposite order, so a forward and an inverse pass with the same flags mirror each other.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static void ApplyForwardTransforms(Span<Vector4> vectors, PixelConversionModifiers options)
    {
        // Convert destination colors to linear space
        if (FlagHelpers.HasFlag(options, PixelConversionModifiers.SRgbCompand))
            SRgbCompander.Expand(vectors);

        if (FlagHelpers.HasFlag(options, PixelConversionModifiers.Premultiply))
            MathUtils.Premultiply(vectors);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static void ApplyInverseTransforms(Span<Vector4> vectors, PixelConversionModifiers options)
    {
        if (FlagHelpers.HasFlag(options, PixelConversionModifiers.Premultiply))
            MathUtils.Unpremultiply(vectors);

        if (FlagHelpers.HasFlag(options, PixelConversionModifiers.SRgbCompand))
            SRgbCompander.Compress(vectors);
    }

    internal static class SimdConversion
    {
        /// <summary>
        /// Computed once when the class is first used; spans shorter than this go through the
        /// per-pixel path.
        /// </summary>
        private static readonly int minimumBlockSize = GetMinimumBlockSize();

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal static void ConvertPixelsBlocked<TPixel>(RenderContext context, IPixelTransformer<TPixel> transformer, ReadOnlySpan<TPixel> source, Span<Vector4> destination, PixelConversionModifiers options)
            where TPixel : unmanaged, IElement<TPixel>
        {
            Guard.NotNull(context, StringResources.GetString(1104336479));
            Guard.HasSameCount(source, destination, StringResources.GetString(1104309784));

            var actual = source.Length;
            // Short spans take the per-pixel conversion and return at once. When Vector is not
            // hardware accelerated the cutoff is int.MaxValue, so every span goes this way.
            if (actual < minimumBlockSize)
            {
                PixelConverters.ReadPixelsToVectors(source, destination, options);
                return;
            }

            // All but the last pixel go through the bulk transformer, and the last is converted on
            // its own below: for 300 pixels, 299 take the bulk path and pixel 299 is done
            // separately.
            var alignedWithoutLast = actual - 1;

            var sourceHead = source.Slice(0, alignedWithoutLast);
            var colors = MemoryMarshal.Cast<Vector4, PixelColor2>(destination).Slice(3 * actual + 1, alignedWithoutLast);

            transformer.ToPixelColors(context, sourceHead, colors); // bulk conversion

            // The bytes of the intermediate colors are unpacked into the float components of the
            // first alignedWithoutLast vectors.
            SwizzleHelper.UnpackToFloats(MemoryMarshal.Cast<PixelColor2, byte>(colors), MemoryMarshal.Cast<Vector4, float>(destination.Slice(0, alignedWithoutLast)));

            ref var dstHead = ref destination[alignedWithoutLast];
            {
                TPixel last = source[alignedWithoutLast];
                // The last pixel uses the element's own ToVector4.
                dstHead = last.ToVector4();
                // The forward steps run over the whole destination, covering both the bulk part
                // and the last element.
                PixelTransforms.ApplyForwardTransforms(destination, options);
            }
        }

        /// <summary>
        /// The cutoff is 256 when wide vectors and SwizzleHelper acceleration are both available,
        /// 128 when only Vector is accelerated, and int.MaxValue otherwise.
        /// </summary>
        private static int GetMinimumBlockSize()
        {
            if (Vector.IsHardwareAccelerated == false)
            {
                return int.MaxValue;
            }

            if (!SwizzleHelper.CpuFeatures.HasWideVectors() || !SwizzleHelper.IsAccelerated())
            {
                return 128;
            }

            return 256;
        }
    }

    internal static class PixelConverters
    {
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static void ConvertVectorsToPixels<TPixel>(Span<Vector4> source, Span<TPixel> destination, PixelConversionModifiers options)
            where TPixel : unmanaged, IElement<TPixel>
        {
            // The counts are checked before any conversion starts; the Write and Read methods
            // below do no such check.
            Guard.HasSameCount(source, destination, StringResources.GetString(1104309993));

            WriteVectorsToPixels(source, destination, options);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static void ConvertPixelsToVectors<TPixel>(ReadOnlySpan<TPixel> source, Span<Vector4> destination, PixelConversionModifiers options)
            where TPixel : unmanaged, IElement<TPixel>
        {
            Guard.HasSameCount(source, destination, StringResources.GetString(1104309784));

            ReadPixelsToVectors(source, destination, options);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static void WriteVectorsToPixels<TPixel>(Span<Vector4> source, Span<TPixel> destination, PixelConversionModifiers options)
            where TPixel : unmanaged, IElement<TPixel>
        {
            // The inverse steps run while the data is still in vector form, before it is narrowed
            // into pixels.
            ApplyInverseTransforms(source, options);

            // The Scale flag selects FromScaledVector4 over FromVector4 for each element.
            if (FlagHelpers.HasFlag(options, PixelConversionModifiers.Scale))
            {
                ToPixelsScaled(source, destination);
                return;
            }

            ToPixelsUnscaled(source, destination);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static void ReadPixelsToVectors<TPixel>(ReadOnlySpan<TPixel> source, Span<Vector4> destination, PixelConversionModifiers options)
            where TPixel : unmanaged, IElement<TPixel>
        {
            // The Scale flag selects ToScaledVector4 over ToVector4, and the forward steps then
            // run on the vectors just produced.
            if (FlagHelpers.HasFlag(options, PixelConversionModifiers.Scale))
            {
                ToVectorsScaled(source, destination);
            }
            else
            {
                ToVectorsUnscaled(source, destination);
            }

            PixelTransforms.ApplyForwardTransforms(destination, options);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private static void ToPixelsUnscaled<TPixel>(ReadOnlySpan<Vector4> source, Span<TPixel> destination)
            where TPixel : unmanaged, IElement<TPixel>
        {
            // Walks raw references from the first source element to one past the last without
            // bounds checks, advancing the destination in step, so the destination must hold at
            // least as many elements as the source. An empty source runs zero times.
            ref var sourceBase = ref MemoryMarshal.GetReference(source);
            ref var sourceEnd = ref Unsafe.Add(ref sourceBase, source.Length);
            ref var destinationBase = ref MemoryMarshal.GetReference(destination);

            while (Unsafe.IsAddressLessThan(ref sourceBase, ref sourceEnd))
            {
                destinationBase.FromVector4(sourceBase);

                sourceBase = ref Unsafe.Add(ref sourceBase, 1);
                destinationBase = ref Unsafe.Add(ref destinationBase, 1);
            }
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private static void ToVectorsUnscaled<TPixel>(ReadOnlySpan<TPixel> source, Span<Vector4> destination)
            where TPixel : unmanaged, IElement<TPixel>
        {
            // The same reference walk in the other direction: each pixel's ToVector4 result is
            // stored into the matching vector.
            ref var sourceBase = ref MemoryMarshal.GetReference(source);
            ref var sourceEnd = ref Unsafe.Add(ref sourceBase, source.Length);
            ref var destinationBase = ref MemoryMarshal.GetReference(destination);

            while (Unsafe.IsAddressLessThan(ref sourceBase, ref sourceEnd))
            {
                destinationBase = sourceBase.ToVector4();

                sourceBase = ref Unsafe.Add(ref sourceBase, 1);
                destinationBase = ref Unsafe.Add(ref destinationBase, 1);
            }
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private static void ToPixelsScaled<TPixel>(ReadOnlySpan<Vector4> source, Span<TPixel> destination)
            where TPixel : unmanaged, IElement<TPixel>
        {
            // The same reference walk as ToPixelsUnscaled, calling FromScaledVector4 on each
            // pixel.
            ref var sourceBase = ref MemoryMarshal.GetReference(source);
            ref var sourceEnd = ref Unsafe.Add(ref sourceBase, source.Length);
            ref var destinationBase = ref MemoryMarshal.GetReference(destination);

            while (Unsafe.IsAddressLessThan(ref sourceBase, ref sourceEnd))
            {
                destinationBase.FromScaledVector4(sourceBase);

                sourceBase = ref Unsafe.Add(ref sourceBase, 1);
                destinationBase = ref Unsafe.Add(ref destinationBase, 1);
            }
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private static void ToVectorsScaled<TPixel>(ReadOnlySpan<TPixel> source, Span<Vector4> destination)
            where TPixel : unmanaged, IElement<TPixel>
        {
            // The same reference walk as ToVectorsUnscaled, storing each pixel's ToScaledVector4
            // result.
            ref var sourceBase = ref MemoryMarshal.GetReference(source);
            ref var sourceEnd = ref Unsafe.Add(ref sourceBase, source.Length);
            ref var destinationBase = ref MemoryMarshal.GetReference(destination);

            while (Unsafe.IsAddressLessThan(ref sourceBase, ref sourceEnd))
            {
                destinationBase = sourceBase.ToScaledVector4();

                sourceBase = ref Unsafe.Add(ref sourceBase, 1);
                destinationBase = ref Unsafe.Add(ref destinationBase, 1);
            }
        }
    }
}
