/*
 * Converts between 32-bit floats and 16-bit half-precision bit patterns, reinterpreting bits
 * through the FloatBits overlay. Float to half rounds to nearest, ties to even, turns overflow
 * into infinity and tiny values into signed zero; half to float is exact.
 */
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

internal static class HalfFloatConverter
{
    #region Conversions

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static ushort ConvertToHalf(float value)
    {
        FloatBits val = default(FloatBits);
        val.FloatValue = value;

        return ConvertToHalf(val.IntValue);
    }

    internal static ushort ConvertToHalf(int bits)
    {
        int s = (bits >> 16) & 0x8000;
        // Rebiases the exponent from 127 to 15; for example 1.0f (0x3F800000) gives e = 15 and m =
        // 0, so the normal branch returns 15 << 10 = 0x3C00.
        int e = ((bits >> 23) & 0x00FF) - (127 - 15);
        int m = bits & 0x007FFFFF;
        if (e <= 0)
        {
            // Below -10 the subnormal shift would leave no bits at all, so only the sign is
            // returned.
            if (e < -10)
            {
                return (ushort) s;
            }

            m |= 0x00800000;

            int shift = (14 - e);
            // Adding mod plus the lowest kept bit before shifting by 14 - e rounds half to even.
            int mod = (1 << (shift - 1)) - 1;

            int shifted = (m >> shift) & 1;
            m = (m + mod + shifted) >> shift;

            return (ushort) (s | m);
        }
        else if (e == (255 - (127 - 15)))
        {
            if (m == 0)
                return (ushort) (s | 31744);

            m >>= 13;
            // A NaN whose payload the shift erases gets bit 0 set, so that it does not become
            // infinity.
            return (ushort) (s | 31744 | m | (m == 0 ? 1 : 0));
        }
        else
        {
            // Adding 0xFFF plus bit 13 rounds the 13 dropped bits to nearest even; a carry into
            // bit 23 raises the exponent, and an exponent above 30 becomes infinity.
            m = m + 0x00000FFF + ((m >> 13) & 1);
            if ((m & 0x00800000) != 0)
            {
                m = 0;
                e += 1;
            }
            if (e > 30)
            {
                return (ushort) (s | 31744);
            }

            return (ushort) (s | (e << 10) | (m >> 13));
        }
    }



    internal static float ConvertToSingle(ushort value)
    {
        uint result;
        uint mantissa = value & 1023U;
        // uint.MaxValue - 13 is -14 in two's complement, the exponent of the smallest normal half;
        // adding 127 later wraps to the correct biased value.
        uint exponent = uint.MaxValue - 13;

        if ((value & 0x7C00) == 0x7C00)
        {
            result = ((value & 0x8000U) << 16) | 0x7F800000U | (mantissa << 13);
        }
        else if ((value & 0x7C00) != 0)
        {
            result = ((value & 0x8000U) << 16) | (((((uint)value >> 10) & 0b11111) - 15) + 127) << 23 | (mantissa << 13);
        }
        else
        {
            if (mantissa == 0)
            {
                result = ((value & 0x8000U) << 16);
            }
            else
            {
                // Normalize the subnormal value
                while ((mantissa & 0x400) == 0)
                {
                    // Example: 0x0001 shifts ten times and ends at exponent -24, giving 2^-24.
                    exponent -= 1;
                    mantissa <<= 1;
                }

                mantissa &= ~0x400U;

                result = ((value & 0x8000U) << 16) | ((exponent + 127) << 23) | (mantissa << 13);
            }
        }

        FloatBits local = default(FloatBits);
        local.UIntValue = result;

        return local.FloatValue;
    }

    #endregion


    [StructLayout(LayoutKind.Explicit)]
    private struct FloatBits
    {
        [FieldOffset(0)]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public float FloatValue;

        [FieldOffset(0)]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public int IntValue;

        [FieldOffset(0)]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public uint UIntValue;
    }
}
