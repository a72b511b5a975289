/*
 * Converts between 32-bit floats and 16-bit half floats by bit manipulation, reinterpreting the
 * float through the overlapping fields of FloatBits. FloatBitsToHalf rebiases the exponent and
 * rounds the mantissa to nearest even, treating zero, subnormals, overflow, infinity and NaN as
 * separate cases. HalfToFloat widens each half class back to the float with the same value.
 */
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

internal static class HalfFloatConverter
{
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static ushort FloatToHalf( float value)
    {
        var conversion = default(FloatBits);
        conversion.AsFloat = value;
        return FloatBitsToHalf(conversion.AsInt);
    }

    internal static ushort FloatBitsToHalf( int value)
    {
        // Moves float sign bit 31 to half bit 15; the exponent is rebiased from 127 to 15 by
        // subtracting 112.
        int sign = (value >> 16) & 0x8000;
        int exp = ((value >> 23) & 0xff) - 112;
        int intMantissa = value & 0x007fffff;
        if (exp <= 0)
        {
            // Zero / Denormal.
            if (exp < -10)
            {
                // Exponents below -10 are too small even for a half subnormal and become a zero
                // that keeps the sign.
                if (sign == 0)
                {
                    return 0;
                }

                return (ushort)sign;
            }

            // Subnormal case: restore the implicit leading 1, then shift right by 14 - exp, adding
            // half a unit minus one plus the lowest kept bit so that ties round to even.
            intMantissa |= 0x00800000;

            var t = 14 - exp;
            var a = (1 << (t - 1)) - 1;
            var b = (intMantissa >> t) & 1;

            intMantissa = (intMantissa + a + b) >> t;

            return (ushort)(sign | intMantissa);
        }

        // 143 is float exponent 255 after subtracting 112, the all-ones exponent used for infinity
        // and NaN.
        if (exp == 143)
        {
            // INF/NAN.
            if (intMantissa == 0)
            {
                return (ushort)(sign | 0x7c00);
            }

            intMantissa >>= 13;
            // A NaN whose surviving mantissa bits are all zero gets bit 0 set, so it does not turn
            // into infinity.
            return (ushort)(sign | 0x7c00 | intMantissa | (intMantissa == 0 ? 1 : 0));
        }

        // Rounds to nearest even at bit 13. For 1.0f (0x3F800000), exp is 15 and the mantissa 0
        // becomes 0xfff, which shifts down to 0, giving 0x3C00.
        intMantissa = intMantissa + 0x00000fff + ((intMantissa >> 13) & 1);

        // A carry into bit 23 means the mantissa rounded up to the next power of two, so the
        // exponent grows by one.
        if ((intMantissa & 0x00800000) != 0)
        {
            intMantissa = 0;
            exp += 1;
        }

        if (exp > 30)
        {
            return (ushort)(sign | 0x7c00); // overflow to infinity
        }

        return (ushort)(sign | (exp << 10) | (intMantissa >> 13));
    }

    internal static float HalfToFloat( ushort value)
    {
        uint result;

        uint mantissa = (uint)(value & 0x03ff);

        // Held as a two's-complement uint; adding 127 later wraps to the correct biased exponent.
        uint exp = 0xFFFFFFF2; // -14

        if ((value & 0x7c00) == 0x7c00)  // Infinity or NaN
        {
            result = ((uint)(value & 0x8000) << 16) | 0x7F800000 | (mantissa << 13);
        }
        else if ((value & 0x7c00) != 0)  // The value is normalized
        {
            result = ((uint)(value & 0x8000) << 16)
                     | (((((uint)value >> 10) & 0x1F) - 15 + 127) << 23)
                     | (mantissa << 13);
        }
        else if (mantissa != 0)     // The value is denormalized
        {
            // Normalize the value in the resulting float
            for ( ; (mantissa & (1u << 10)) == 0; mantissa <<= 1)
            {
                // Example: half 0x0001 shifts left ten times until bit 10 is set, leaving exp at
                // -24, so the float exponent is 103 and the value is 2^-24.
                --exp;
            }

            // The implicit bit is cleared because the float format keeps it implicit as well.
            mantissa &= ~(1u << 10);

            result = ((uint)(value & 0x8000) << 16)
                     | ((exp + 127) << 23)
                     | (mantissa << 13);
        }
        else // +/-0
        {
            result = (uint)(value & 0x8000) << 16;
        }

        var conversion = default(FloatBits);
        conversion.AsUInt = result;
        return conversion.AsFloat;
    }

    #region Helper objects

    [StructLayout(System.Runtime.InteropServices.LayoutKind.Explicit)]
    private struct FloatBits
    {
        [FieldOffset(0),
         DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public float AsFloat;
        [FieldOffset(0),
         DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public int AsInt;
        [FieldOffset(0),
         DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public uint AsUInt;
    }

    #endregion
}
