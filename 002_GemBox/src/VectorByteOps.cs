/*
 * Byte-wise SIMD helpers on spans, without bounds checks, that pick AVX2, SSE2 or generic Vector
 * paths at run time. AddBytes adds source into target with wraparound, starting at index 1, so the
 * first byte is never changed. SumAbsoluteDifferences writes the wrapped differences current minus
 * previous into output shifted one place right and stores 2 in output[0]. It totals the absolute
 * values of the differences read as signed bytes, then subtracts 2 from that total.
 */
using System;
using System.Numerics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.Intrinsics;
using System.Runtime.Intrinsics.X86;

internal static class VectorByteOps {
    /// <summary>
    /// Callers must make source at least as long as target, since every path reads source at each
    /// target index it writes, without checking.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static void AddBytes(Span<byte> target, Span<byte> source) {
        if (Avx2.IsSupported) {
            AddBytesAvx2(target, source);
        } else if (Sse2.IsSupported) {
            AddBytesSse2(target, source);
        } else {
            AddBytesScalar(target, source);
        }
    }

    private static void AddBytesAvx2(Span<byte> target, Span<byte> source) {
        ref byte targetRef = ref MemoryMarshal.GetReference(target);
        ref byte sourceRef = ref MemoryMarshal.GetReference(source);
        int remaining;
        nint offset = 1;
        // remaining counts the bytes after index 0. With length 70, blocks start at 1 and 33,
        // offset ends at 65, and the tail loop handles 65 to 69. The byte add wraps modulo 256,
        // just like the scalar tail.
        for (remaining = target.Length - 1; remaining >= 32; remaining -= 32) {
            ref byte slot = ref Unsafe.Add(ref targetRef, offset);
            Vector256<byte> vector = Unsafe.As<byte, Vector256<byte>>(ref slot);
            Vector256<byte> value = Avx2.Add(Unsafe.As<byte, Vector256<byte>>(ref Unsafe.Add(ref sourceRef, offset)), vector);
            Unsafe.As<byte, Vector256<byte>>(ref slot) = value;
            offset += 32;
        }

        for (nint i = offset; i < target.Length; i++) {
            ref byte slot = ref Unsafe.Add(ref targetRef, i);
            byte value = Unsafe.Add(ref sourceRef, i);
            slot += value;
        }
    }

    private static void AddBytesSse2(Span<byte> target, Span<byte> source) {
        ref byte targetRef = ref MemoryMarshal.GetReference(target);
        ref byte sourceRef = ref MemoryMarshal.GetReference(source);
        int remaining;
        nint offset = 1;
        for (remaining = target.Length - 1; remaining >= 16; remaining -= 16) {
            ref byte slot = ref Unsafe.Add(ref targetRef, offset);
            Vector128<byte> vector = Unsafe.As<byte, Vector128<byte>>(ref slot);
            Vector128<byte> value = Sse2.Add(Unsafe.As<byte, Vector128<byte>>(ref Unsafe.Add(ref sourceRef, offset)), vector);
            Unsafe.As<byte, Vector128<byte>>(ref slot) = value;
            offset += 16;
        }

        for (nint i = offset; i < target.Length; i++) {
            ref byte slot = ref Unsafe.Add(ref targetRef, i);
            byte value = Unsafe.Add(ref sourceRef, i);
            slot += value;
        }
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private static void AddBytesScalar(Span<byte> target, Span<byte> source) {
        ref byte targetRef = ref MemoryMarshal.GetReference(target);
        ref byte sourceRef = ref MemoryMarshal.GetReference(source);
        for (int i = 1; i < target.Length; i++) {
            ref byte slot = ref Unsafe.Add(ref targetRef, i);
            byte value = Unsafe.Add(ref sourceRef, i);
            slot += value;
        }
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static void SumAbsoluteDifferences(ReadOnlySpan<byte> current, ReadOnlySpan<byte> previous, Span<byte> output, out int sum) {
        ref byte currentRef = ref MemoryMarshal.GetReference(current);
        ref byte previousRef = ref MemoryMarshal.GetReference(previous);
        ref byte outputRef = ref MemoryMarshal.GetReference(output);
        sum = 0;
        // output[0] is written directly and every difference goes to output[i + 1], so output
        // needs at least current.Length + 1 bytes and previous at least current.Length.
        outputRef = 2;
        int i = 0;
        if (Avx2.IsSupported) {
            Vector256<byte> zero = Vector256<byte>.Zero;
            Vector256<int> sums = Vector256<int>.Zero;
            for (; i + Vector256<byte>.Count <= current.Length; i += Vector256<byte>.Count) {
                Vector256<byte> left = Unsafe.As<byte, Vector256<byte>>(ref Unsafe.Add(ref currentRef, i));
                Vector256<byte> right = Unsafe.As<byte, Vector256<byte>>(ref Unsafe.Add(ref previousRef, i));
                Vector256<byte> difference = Avx2.Subtract(left, right);
                Unsafe.As<byte, Vector256<byte>>(ref Unsafe.Add(ref outputRef, i + 1)) = difference;
                // SumAbsoluteDifferences against zero adds the eight byte magnitudes of each group
                // into a 64-bit lane; read as int lanes, the upper halves are zero, so summing the
                // lanes gives the total. Abs makes a wrapped 250, read as -6, count as 6.
                sums = Avx2.Add(sums, Vector256.AsInt32(Avx2.SumAbsoluteDifferences(Avx2.Abs(Vector256.AsSByte(difference)), zero)));
            }

            sum += AbsDifferenceSums.SumLanes(sums);
        } else if (Vector.IsHardwareAccelerated) {
            Vector<uint> sums = Vector<uint>.Zero;
            for (; i + Vector<byte>.Count <= current.Length; i += Vector<byte>.Count) {
                Vector<byte> left = Unsafe.As<byte, Vector<byte>>(ref Unsafe.Add(ref currentRef, i));
                Vector<byte> right = Unsafe.As<byte, Vector<byte>>(ref Unsafe.Add(ref previousRef, i));
                Vector<byte> difference = left - right;
                Unsafe.As<byte, Vector<byte>>(ref Unsafe.Add(ref outputRef, i + 1)) = difference;
                AbsDifferenceSums.AccumulateBytes(ref sums, Vector.AsVectorByte(Vector.Abs(Vector.AsVectorSByte(difference))));
            }

            for (int lane = 0; lane < Vector<uint>.Count; lane++) {
                sum += (int)sums[lane];
            }
        }

        // Finishes the bytes the vector loops left, or all of them without acceleration; i is
        // incremented before the write to keep the one-byte shift. For current 5 and previous 9
        // the stored byte is 252, which reads as -4 and adds 4.
        while (i < current.Length) {
            byte left = Unsafe.Add(ref currentRef, i);
            byte right = Unsafe.Add(ref previousRef, i);
            i++;
            ref byte slot = ref Unsafe.Add(ref outputRef, i);
            slot = (byte)(left - right);
            sum += AbsDifferenceSums.Abs((sbyte)slot);
        }

        sum -= 2;
    }
}
