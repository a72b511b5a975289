/*
 * Holds a four-dimensional table of moment accumulators, laid out by GetIndex in base 33, and
 * answers box sums over it by inclusion and exclusion. Volume combines sixteen corner entries into
 * the total for a box described by a HistogramKey. Bottom and Top split that same sum along one
 * axis, so a cut position can be tried without rescanning cells. HistogramAccumulator carries four
 * channel sums, a count and a sum of squares, and its operators add, subtract and negate corner
 * entries as whole units. Dispose releases the held buffers once.
 */
using System;
using System.Diagnostics;
using System.Numerics;
using System.Runtime.CompilerServices;

internal partial struct IntegralHistogram<T> : IDisposable where T : unmanaged, IPixel<T>
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public readonly RenderContext2 SourceBuffer
    {
        get
        {
            return boxz;
        }
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public readonly hln ResultBuffer
    {
        get
        {
            return boya;
        }
    }

    public ReadOnlyMemory<T> Memory
    {
        get
        {
            fwx.bdnn(in boxt);
            return boxt;
        }
    }

    /// <summary>
    /// The flag makes repeated calls do nothing. Because this is a struct, calling Dispose on a
    /// copy sets the flag and clears the fields only in that copy, and the original still holds
    /// references to the disposed objects.
    /// </summary>
    public void Dispose()
    {
        if (boxy == false)
        {
            boxy = true;
            boxq?.Dispose();
            boxr?.Dispose();
            boxs?.Dispose();
            boxq = null;
            boxr = null;
            boxs = null;
            boxw?.Dispose();
            boxw = null;
        }
    }

    /// <summary>
    /// Expands to 35937*r + 1089*g + 33*b + a, which is 33^3, 33^2, 33 and 1: a row-major index
    /// with r varying slowest. For example, (1, 2, 3, 4) gives 35937 + 2178 + 99 + 4 = 38218.
    /// Indices stay distinct only while each coordinate lies in 0..32.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private static int GetIndex(int r, int g, int b, int a)
    {
        return 32768 * r + 2048 * r + 1024 * g + 1024 * r + 64 * r + 32 * g + 32 * (r + g + b) +
               r + g + b + a;
    }

    /// <summary>
    /// boyu, boyw, boyy and boza act as the upper corner, and boyt, boyv, boyx and boyz as the
    /// lower one. Each term swaps some upper bounds for lower ones, and its sign flips with each
    /// swap. If moments holds running sums from the origin, the result is the total over cells
    /// above the lower corner and at or below the upper corner on every axis.
    /// </summary>
    private static HistogramAccumulator Volume(ref HistogramKey cube, ReadOnlySpan<HistogramAccumulator> moments)
    {
        return moments[GetIndex(cube.boyu, cube.boyw, cube.boyy, cube.boza)] - moments[GetIndex(cube.boyu, cube.boyw, cube.boyy, cube.boyz)] -
                    moments[GetIndex(cube.boyu, cube.boyw, cube.boyx, cube.boza)] + moments[GetIndex(cube.boyu, cube.boyw, cube.boyx, cube.boyz)] -
                    moments[GetIndex(cube.boyu, cube.boyv, cube.boyy, cube.boza)] + moments[GetIndex(cube.boyu, cube.boyv, cube.boyy, cube.boyz)] +
                    moments[GetIndex(cube.boyu, cube.boyv, cube.boyx, cube.boza)] - moments[GetIndex(cube.boyu, cube.boyv, cube.boyx, cube.boyz)] -
                    moments[GetIndex(cube.boyt, cube.boyw, cube.boyy, cube.boza)] + moments[GetIndex(cube.boyt, cube.boyw, cube.boyy, cube.boyz)] +
                    moments[GetIndex(cube.boyt, cube.boyw, cube.boyx, cube.boza)] - moments[GetIndex(cube.boyt, cube.boyw, cube.boyx, cube.boyz)] +
                    moments[GetIndex(cube.boyt, cube.boyv, cube.boyy, cube.boza)] - moments[GetIndex(cube.boyt, cube.boyv, cube.boyy, cube.boyz)] -
                    moments[GetIndex(cube.boyt, cube.boyv, cube.boyx, cube.boza)] + moments[GetIndex(cube.boyt, cube.boyv, cube.boyx, cube.boyz)];
    }

    /// <summary>
    /// Returns the eight Volume terms that use the lower bound on one axis, with the same signs.
    /// Direction 3 selects the first coordinate (boyt), 2 the second (boyv), 1 the third (boyx) and
    /// 0 the fourth (boyz). Any other direction throws ArgumentOutOfRangeException.
    /// </summary>
    private static HistogramAccumulator Bottom(ref HistogramKey cube, int direction, ReadOnlySpan<HistogramAccumulator> moments)
    {
        return direction switch
        {
            3 => -moments[GetIndex(cube.boyt, cube.boyw, cube.boyy, cube.boza)] + moments[GetIndex(cube.boyt, cube.boyw, cube.boyy, cube.boyz)] +
                      moments[GetIndex(cube.boyt, cube.boyw, cube.boyx, cube.boza)] - moments[GetIndex(cube.boyt, cube.boyw, cube.boyx, cube.boyz)] +
                      moments[GetIndex(cube.boyt, cube.boyv, cube.boyy, cube.boza)] - moments[GetIndex(cube.boyt, cube.boyv, cube.boyy, cube.boyz)] -
                      moments[GetIndex(cube.boyt, cube.boyv, cube.boyx, cube.boza)] + moments[GetIndex(cube.boyt, cube.boyv, cube.boyx, cube.boyz)],

            2 => -moments[GetIndex(cube.boyu, cube.boyv, cube.boyy, cube.boza)] + moments[GetIndex(cube.boyu, cube.boyv, cube.boyy, cube.boyz)] +
                      moments[GetIndex(cube.boyu, cube.boyv, cube.boyx, cube.boza)] - moments[GetIndex(cube.boyu, cube.boyv, cube.boyx, cube.boyz)] +
                      moments[GetIndex(cube.boyt, cube.boyv, cube.boyy, cube.boza)] - moments[GetIndex(cube.boyt, cube.boyv, cube.boyy, cube.boyz)] -
                      moments[GetIndex(cube.boyt, cube.boyv, cube.boyx, cube.boza)] + moments[GetIndex(cube.boyt, cube.boyv, cube.boyx, cube.boyz)],

            1 => -moments[GetIndex(cube.boyu, cube.boyw, cube.boyx, cube.boza)] + moments[GetIndex(cube.boyu, cube.boyw, cube.boyx, cube.boyz)] +
                      moments[GetIndex(cube.boyu, cube.boyv, cube.boyx, cube.boza)] - moments[GetIndex(cube.boyu, cube.boyv, cube.boyx, cube.boyz)] +
                      moments[GetIndex(cube.boyt, cube.boyw, cube.boyx, cube.boza)] - moments[GetIndex(cube.boyt, cube.boyw, cube.boyx, cube.boyz)] -
                      moments[GetIndex(cube.boyt, cube.boyv, cube.boyx, cube.boza)] + moments[GetIndex(cube.boyt, cube.boyv, cube.boyx, cube.boyz)],

            0 => -moments[GetIndex(cube.boyu, cube.boyw, cube.boyy, cube.boyz)] + moments[GetIndex(cube.boyu, cube.boyw, cube.boyx, cube.boyz)] +
                      moments[GetIndex(cube.boyu, cube.boyv, cube.boyy, cube.boyz)] - moments[GetIndex(cube.boyu, cube.boyv, cube.boyx, cube.boyz)] +
                      moments[GetIndex(cube.boyt, cube.boyw, cube.boyy, cube.boyz)] - moments[GetIndex(cube.boyt, cube.boyw, cube.boyx, cube.boyz)] -
                      moments[GetIndex(cube.boyt, cube.boyv, cube.boyy, cube.boyz)] + moments[GetIndex(cube.boyt, cube.boyv, cube.boyx, cube.boyz)],

            _ => throw new ArgumentOutOfRangeException(StringTable.bvwc(-1060755797))
        };
    }

    /// <summary>
    /// Returns the other eight Volume terms for the chosen axis, with that axis's upper bound
    /// replaced by position; the direction numbering matches Bottom. Term by term, Top(d, upper
    /// bound) + Bottom(d) equals Volume. So Top(d, p) + Bottom(d) gives the part of the box up to p
    /// on that axis, and Volume minus it gives the rest.
    /// </summary>
    private static HistogramAccumulator Top(ref HistogramKey cube, int direction, int position,
        ReadOnlySpan<HistogramAccumulator> moments)
    {
        return direction switch
        {
            3 => moments[GetIndex(position, cube.boyw, cube.boyy, cube.boza)] - moments[GetIndex(position, cube.boyw, cube.boyy, cube.boyz)] -
                      moments[GetIndex(position, cube.boyw, cube.boyx, cube.boza)] + moments[GetIndex(position, cube.boyw, cube.boyx, cube.boyz)] -
                      moments[GetIndex(position, cube.boyv, cube.boyy, cube.boza)] + moments[GetIndex(position, cube.boyv, cube.boyy, cube.boyz)] +
                      moments[GetIndex(position, cube.boyv, cube.boyx, cube.boza)] - moments[GetIndex(position, cube.boyv, cube.boyx, cube.boyz)],

            2 => moments[GetIndex(cube.boyu, position, cube.boyy, cube.boza)] - moments[GetIndex(cube.boyu, position, cube.boyy, cube.boyz)] -
                      moments[GetIndex(cube.boyu, position, cube.boyx, cube.boza)] + moments[GetIndex(cube.boyu, position, cube.boyx, cube.boyz)] -
                      moments[GetIndex(cube.boyt, position, cube.boyy, cube.boza)] + moments[GetIndex(cube.boyt, position, cube.boyy, cube.boyz)] +
                      moments[GetIndex(cube.boyt, position, cube.boyx, cube.boza)] - moments[GetIndex(cube.boyt, position, cube.boyx, cube.boyz)],

            1 => moments[GetIndex(cube.boyu, cube.boyw, position, cube.boza)] - moments[GetIndex(cube.boyu, cube.boyw, position, cube.boyz)] -
                      moments[GetIndex(cube.boyu, cube.boyv, position, cube.boza)] + moments[GetIndex(cube.boyu, cube.boyv, position, cube.boyz)] -
                      moments[GetIndex(cube.boyt, cube.boyw, position, cube.boza)] + moments[GetIndex(cube.boyt, cube.boyw, position, cube.boyz)] +
                      moments[GetIndex(cube.boyt, cube.boyv, position, cube.boza)] - moments[GetIndex(cube.boyt, cube.boyv, position, cube.boyz)],

            0 => moments[GetIndex(cube.boyu, cube.boyw, cube.boyy, position)] - moments[GetIndex(cube.boyu, cube.boyw, cube.boyx, position)] - moments[GetIndex(cube.boyu, cube.boyv, cube.boyy, position)] +
                      moments[GetIndex(cube.boyu, cube.boyv, cube.boyx, position)] - moments[GetIndex(cube.boyt, cube.boyw, cube.boyy, position)] + moments[GetIndex(cube.boyt, cube.boyw, cube.boyx, position)] +
                      moments[GetIndex(cube.boyt, cube.boyv, cube.boyy, position)] - moments[GetIndex(cube.boyt, cube.boyv, cube.boyx, position)],

            _ => throw new ArgumentOutOfRangeException(StringTable.bvwc(-1060755778))
        };
    }

    private partial struct HistogramAccumulator
    {
        /// <summary>
        /// Adds all six fields, count and sum of squares included, so combining corner entries
        /// keeps every moment consistent.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static HistogramAccumulator operator +(HistogramAccumulator left, HistogramAccumulator right)
        {
            left.boym += right.boym;
            left.boyn += right.boyn;
            left.boyo += right.boyo;
            left.boyp += right.boyp;
            left.boyq += right.boyq;
            left.boyr += right.boyr;
            return left;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static HistogramAccumulator operator -(HistogramAccumulator left, HistogramAccumulator right)
        {
            left.boym -= right.boym;
            left.boyn -= right.boyn;
            left.boyo -= right.boyo;
            left.boyp -= right.boyp;
            left.boyq -= right.boyq;
            left.boyr -= right.boyr;
            return left;
        }

        /// <summary>
        /// Negation lets Bottom start its sums with a negated term.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static HistogramAccumulator operator -(HistogramAccumulator value)
        {
            value.boym = -value.boym;
            value.boyn = -value.boyn;
            value.boyo = -value.boyo;
            value.boyp = -value.boyp;
            value.boyq = -value.boyq;
            value.boyr = -value.boyr;
            return value;
        }

        /// <summary>
        /// Adds one sample: the four components go into the channel sums, the count rises by one
        /// and the squared length goes into boyr. A sample (1, 2, 3, 4) adds 1 + 4 + 9 + 16 = 30 to
        /// boyr.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static HistogramAccumulator operator +(HistogramAccumulator accumulator, CompressedValue sample)
        {
            accumulator.boym += sample.bcld;
            accumulator.boyn += sample.bcle;
            accumulator.boyo += sample.bclf;
            accumulator.boyp += sample.bclg;
            accumulator.boyq++;
            var v = new Vector4(sample.bcld, sample.bcle, sample.bclf, sample.bclg);
            accumulator.boyr += Vector4.Dot(v, v);
            return accumulator;
        }

        /// <summary>
        /// Divides the channel sums by the count and then by 255, so sums (510, 255, 0, 255) with
        /// count 2 give (1, 0.5, 0, 0.5). With a zero count the float division yields infinity or
        /// NaN instead of throwing.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public readonly Vector4 ToVector4()
        {
            return new Vector4(boym, boyn, boyo, boyp) / (float) boyq / 255f;
        }
    }

    private partial struct HistogramKey
    {
        /// <inheritdoc />
        public override readonly bool Equals(object obj)
        {
            if (obj is HistogramKey other)
            {
                return Equals(other);
            }

            return false;
        }

        /// <summary>
        /// Compares all nine fields, the same ones GetHashCode mixes, so equal keys always hash
        /// alike.
        /// </summary>
        public readonly bool Equals(HistogramKey other)
        {
            return boyt == other.boyt && boyu == other.boyu && boyv == other.boyv && boyw == other.boyw &&
                   boyx == other.boyx && boyy == other.boyy && boyz == other.boyz && boza == other.boza &&
                   bozb == other.bozb;
        }

        /// <inheritdoc />
        public override readonly int GetHashCode()
        {
            HashCode hash;
            hash = default;
            hash.Add<int>(boyt);
            hash.Add<int>(boyu);
            hash.Add<int>(boyv);
            hash.Add<int>(boyw);
            hash.Add<int>(boyx);
            hash.Add<int>(boyy);
            hash.Add<int>(boyz);
            hash.Add<int>(boza);
            hash.Add<int>(bozb);
            return hash.ToHashCode();
        }
    }
}
