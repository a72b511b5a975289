using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Numerics;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using SkiaSharp;

internal static class SpanExtensions
{
    /// <summary>
    /// Despite the name, amount is added to each element rather than stored.
    /// </summary>
    public static void Fill(this Span<float> values, float amount)
    {
        ref float current = ref MemoryMarshal.GetReference(values);
        ref float end = ref Unsafe.Add(ref current, values.Length);

        if(Vector.IsHardwareAccelerated)
        {
            // Only whole vectors are handled here. With Length 10 and Vector<float>.Count 4, two
            // vectors cover 8 elements and the scalar loop adds to the last 2.
            int vectorCount = values.Length / Vector<float>.Count;
            ref Vector<float> vector = ref Unsafe.As<float, Vector<float>>(ref current);
            ref Vector<float> vectorEnd = ref Unsafe.Add(ref vector, vectorCount);
            var addend = new Vector<float>(amount);
            for(; Unsafe.IsAddressLessThan(ref vector, ref vectorEnd); vector = ref Unsafe.Add(ref vector, 1))
                vector = Vector.Add(vector, addend);

            // The scalar loop resumes right after the last whole vector. Without hardware
            // acceleration it processes every element.
            current = ref Unsafe.As<Vector<float>, float>(ref vector);
        }

        for(; Unsafe.IsAddressLessThan(ref current, ref end); current = ref Unsafe.Add(ref current, 1))
            current += amount;
    }

    /// <summary>
    /// BitOperations.Log2 returns 0 for 0, so 0 and 1 both give 0. An input of 10 gives 3.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static int Log2Floor(uint value) => BitOperations.Log2(value);

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static float Clamp(float value, float min, float max)
    {
        // The max test comes first, so when min exceeds max the result is max. A NaN value passes
        // both tests and is returned unchanged.
        if(value >= max)
            return max;
        else if(value <= min)
            return min;

        return value;
    }
}
