/// <summary>
/// Thin forwarding methods that move bytes from a read-only source span into a target span by
/// calling a Hashing helper (ApplyShuffle, ApplyPermutation4, ApplyLanePermutation or
/// ApplyPermutation3) with a type argument and an instance that select the order. None of the
/// methods checks lengths itself, so any such rules are the helpers' rules. The six nested classes
/// form three pairs with identical method sets and bodies: ChannelShuffles with PlaneShuffles,
/// ComponentShuffles with MixedShuffles, and LaneShuffles with OrderShuffles. Every method asks the
/// JIT to inline it.
/// </summary>
internal static class Shuffles
{
    /// <summary>
    /// Five members: three ApplyShuffle calls selected by ChannelSwapInverse, ChannelSwap and
    /// BytePairSwapper, and two ApplyPermutation4 calls with ChannelPermutation index lists.
    /// PlaneShuffles holds the same five, so an edit here does not reach its twin.
    /// </summary>
    internal static class ChannelShuffles
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        public static void ShuffleFli(
            System.ReadOnlySpan<byte> source,
            System.Span<byte> target)
        {
            // No per-call settings are given, because the instance is default(ChannelSwapInverse),
            // so the choice rests on the type argument.
            Hashing.ApplyShuffle<ChannelSwapInverse>(source, target, default(ChannelSwapInverse));
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        public static void ShuffleFl(
            System.ReadOnlySpan<byte> source,
            System.Span<byte> target)
        {
            // Every ShuffleFl in this file has this exact body.
            Hashing.ApplyShuffle<ChannelSwap>(source, target, default(ChannelSwap));
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        public static void ShuffleFqj(
            System.ReadOnlySpan<byte> source,
            System.Span<byte> target)
        {
            // BytePairSwapper is used only by the two ShuffleFqj methods.
            Hashing.ApplyShuffle<BytePairSwapper>(source, target, default(BytePairSwapper));
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        public static void ReverseLast3(
            System.ReadOnlySpan<byte> source,
            System.Span<byte> target)
        {
            // The index list 0,3,2,1 keeps index 0 first and lists indices 1 to 3 in reverse.
            // KeepOrder below passes 0,1,2,3, the indices in natural order.
            Hashing.ApplyPermutation4<ChannelPermutation>(
                source, target, new
                ChannelPermutation(0, 3, 2, 1));
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        public static void KeepOrder(
            System.ReadOnlySpan<byte> source,
            System.Span<byte> target)
        {
            Hashing.ApplyPermutation4<ChannelPermutation>(
                source, target, new
                ChannelPermutation(0, 1, 2, 3));
        }
    }

    /// <summary>
    /// Same five methods and bodies as ChannelShuffles, declared in a different order.
    /// </summary>
    internal static class PlaneShuffles
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        public static void ShuffleFqj(
            System.ReadOnlySpan<byte> source,
            System.Span<byte> target)
        {
            Hashing.ApplyShuffle<BytePairSwapper>(source, target, default(BytePairSwapper));
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        public static void ShuffleFl(
            System.ReadOnlySpan<byte> source,
            System.Span<byte> target)
        {
            Hashing.ApplyShuffle<ChannelSwap>(source, target, default(ChannelSwap));
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        public static void ShuffleFli(
            System.ReadOnlySpan<byte> source,
            System.Span<byte> target)
        {
            Hashing.ApplyShuffle<ChannelSwapInverse>(source, target, default(ChannelSwapInverse));
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        public static void KeepOrder(
            System.ReadOnlySpan<byte> source,
            System.Span<byte> target)
        {
            Hashing.ApplyPermutation4<ChannelPermutation>(
                source, target, new
                ChannelPermutation(0, 1, 2, 3));
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        public static void ReverseLast3(
            System.ReadOnlySpan<byte> source,
            System.Span<byte> target)
        {
            Hashing.ApplyPermutation4<ChannelPermutation>(
                source, target, new
                ChannelPermutation(0, 3, 2, 1));
        }
    }

    /// <summary>
    /// Combines ApplyShuffle with ChannelSwap, WordSwap and SimdRotator, plus two ApplyPermutation4
    /// calls, one with a ChannelPermutation index list and one with default(ChannelReverse).
    /// MixedShuffles repeats all five with the same bodies.
    /// </summary>
    internal static class ComponentShuffles
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        public static void ShuffleFl(
            System.ReadOnlySpan<byte> source,
            System.Span<byte> target)
        {
            Hashing.ApplyShuffle<ChannelSwap>(source, target, default(ChannelSwap));
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        public static void ShuffleWd(
            System.ReadOnlySpan<byte> source,
            System.Span<byte> target)
        {
            // WordSwap appears only in the two ShuffleWd methods.
            Hashing.ApplyShuffle<WordSwap>(source, target, default(WordSwap));
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        public static void ShuffleFxm(
            System.ReadOnlySpan<byte> source,
            System.Span<byte> target)
        {
            Hashing.ApplyShuffle<SimdRotator>(source, target, default(SimdRotator));
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        public static void RotateRight(
            System.ReadOnlySpan<byte> source,
            System.Span<byte> target)
        {
            // Index list 3,0,1,2 moves the last index to the front and keeps the others in order.
            // LaneShuffles.RotateRight passes the same list, but to LanePermutation.
            Hashing.ApplyPermutation4<ChannelPermutation>(
                source, target, new
                ChannelPermutation(3, 0, 1, 2));
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        public static void ShuffleEnu(
            System.ReadOnlySpan<byte> source,
            System.Span<byte> target)
        {
            // ChannelReverse is passed as a default value with no indices, unlike
            // ChannelPermutation, so the order comes from the type argument.
            Hashing.ApplyPermutation4<ChannelReverse>(source, target, default(ChannelReverse));
        }
    }

    /// <summary>
    /// Uses ApplyLanePermutation with LanePermutation or LaneSwap instead of ApplyPermutation4.
    /// KeepOrder and RotateRight here therefore go through a different helper than the methods of
    /// the same name in ChannelShuffles and ComponentShuffles. OrderShuffles repeats all five.
    /// </summary>
    internal static class LaneShuffles
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        public static void KeepOrder(
            System.ReadOnlySpan<byte> source,
            System.Span<byte> target)
        {
            Hashing.ApplyLanePermutation<LanePermutation>(
                source, target, new
                LanePermutation(0, 1, 2, 3));
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        public static void RotateRight(
            System.ReadOnlySpan<byte> source,
            System.Span<byte> target)
        {
            Hashing.ApplyLanePermutation<LanePermutation>(
                source, target, new
                LanePermutation(3, 0, 1, 2));
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        public static void ShuffleGim(
            System.ReadOnlySpan<byte> source,
            System.Span<byte> target)
        {
            Hashing.ApplyLanePermutation<LaneSwap>(source, target, default(LaneSwap));
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        public static void ReverseFirst3(
            System.ReadOnlySpan<byte> source,
            System.Span<byte> target)
        {
            // Index list 2,1,0,3 reverses indices 0 to 2 and leaves 3 last. Compare ReverseLast3
            // in ChannelShuffles, which passes 0,3,2,1 to ChannelPermutation.
            Hashing.ApplyLanePermutation<LanePermutation>(
                source, target, new
                LanePermutation(2, 1, 0, 3));
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        public static void ShuffleZn(
            System.ReadOnlySpan<byte> source,
            System.Span<byte> target)
        {
            // The only method in this class that gives three indices: ApplyPermutation3 with
            // PixelChannelOrder 0,1,2 in natural order.
            Hashing.ApplyPermutation3<PixelChannelOrder>(
                source, target, new PixelChannelOrder(0, 1, 2));
        }
    }

    /// <summary>
    /// Same five methods and bodies as LaneShuffles, declared in a different order.
    /// </summary>
    internal static class OrderShuffles
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        public static void ShuffleGim(
            System.ReadOnlySpan<byte> source,
            System.Span<byte> target)
        {
            Hashing.ApplyLanePermutation<LaneSwap>(source, target, default(LaneSwap));
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        public static void ReverseFirst3(
            System.ReadOnlySpan<byte> source,
            System.Span<byte> target)
        {
            Hashing.ApplyLanePermutation<LanePermutation>(
                source, target, new
                LanePermutation(2, 1, 0, 3));
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        public static void RotateRight(
            System.ReadOnlySpan<byte> source,
            System.Span<byte> target)
        {
            Hashing.ApplyLanePermutation<LanePermutation>(
                source, target, new
                LanePermutation(3, 0, 1, 2));
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        public static void KeepOrder(
            System.ReadOnlySpan<byte> source,
            System.Span<byte> target)
        {
            Hashing.ApplyLanePermutation<LanePermutation>(
                source, target, new
                LanePermutation(0, 1, 2, 3));
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        public static void ShuffleZn(
            System.ReadOnlySpan<byte> source,
            System.Span<byte> target)
        {
            Hashing.ApplyPermutation3<PixelChannelOrder>(
                source, target, new PixelChannelOrder(0, 1, 2));
        }
    }

    /// <summary>
    /// Same five methods and bodies as ComponentShuffles, declared in a different order.
    /// </summary>
    internal static class MixedShuffles
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        public static void ShuffleFxm(
            System.ReadOnlySpan<byte> source,
            System.Span<byte> target)
        {
            // SimdRotator appears only here and in ComponentShuffles.ShuffleFxm, and is chosen
            // through the type argument alone.
            Hashing.ApplyShuffle<SimdRotator>(source, target, default(SimdRotator));
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        public static void ShuffleWd(
            System.ReadOnlySpan<byte> source,
            System.Span<byte> target)
        {
            Hashing.ApplyShuffle<WordSwap>(source, target, default(WordSwap));
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        public static void ShuffleFl(
            System.ReadOnlySpan<byte> source,
            System.Span<byte> target)
        {
            Hashing.ApplyShuffle<ChannelSwap>(source, target, default(ChannelSwap));
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        public static void ShuffleEnu(
            System.ReadOnlySpan<byte> source,
            System.Span<byte> target)
        {
            Hashing.ApplyPermutation4<ChannelReverse>(source, target, default(ChannelReverse));
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        public static void RotateRight(
            System.ReadOnlySpan<byte> source,
            System.Span<byte> target)
        {
            Hashing.ApplyPermutation4<ChannelPermutation>(
                source, target, new
                ChannelPermutation(3, 0, 1, 2));
        }
    }
}
