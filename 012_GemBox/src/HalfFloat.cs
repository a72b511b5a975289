/// <summary>
/// Converts between 32-bit floats and 16-bit IEEE half-precision bit patterns. FloatBits overlays a
/// float, an int and a uint at the same offset, which lets the raw bits be reinterpreted. ToHalf
/// rounds to nearest even and maps overflow to infinity. FromHalf reproduces each half exactly,
/// including subnormals.
/// </summary>
internal static class HalfFloat {
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    internal static ushort ToHalf(float value) {
        HalfFloat.FloatBits converter = default(HalfFloat.FloatBits);
        converter.FloatValue = value;
        return ToHalf(converter.IntBits);
    }

    internal static ushort ToHalf(int bits) {
        int sign = (bits >> 16) & 32768;
        // Subtracting 112 rebiases the exponent from 127 to 15, so a result from 1 to 30 is a
        // normal half. A result below -10 shifts out even the implicit bit and underflows to a
        // signed zero.
        int exponent = ((bits >> 23) & 255) - 112;
        int mantissa = bits & 8388607;
        if (exponent <= 0) {
            if (exponent < -10) {
                return (ushort)sign;
            }

            // Subnormal path: restores the implicit bit, then shifts right by 14 - exponent. It
            // adds a bias plus the lowest kept bit so that ties round to even.
            mantissa = mantissa | 8388608;
            int shift = 14 - exponent;
            int roundBias = (1 << (shift - 1)) - 1;
            int roundBit = (mantissa >> shift) & 1;
            mantissa = mantissa + roundBias + roundBit >> shift;
            return (ushort)(sign | mantissa);
        }
        else if (exponent == 143) {
            if (mantissa == 0) {
                return (ushort)(sign | 31744);
            }

            mantissa >>= 13;
            return (ushort)(sign | 31744 | mantissa | (mantissa == 0 ? 1 : 0));
        }

        // Rounds away the low 13 bits to nearest even, and a carry into bit 23 raises the
        // exponent. For example, 1.0f has exponent 15 and mantissa 0, which gives 15 << 10 =
        // 15360.
        mantissa = mantissa + 4095 + ((mantissa >> 13) & 1);
        if ((mantissa & 8388608) != 0) {
            mantissa = 0;
            exponent++;
        }

        if (exponent > 30) {
            return (ushort)(sign | 31744);
        }

        return (ushort)(sign | (exponent << 10) | (mantissa >> 13));
    }

    internal static float FromHalf(ushort half) {
        uint bits;
        uint mantissa = (uint)(half & 1023);
        // Holds -14 as an unsigned value, and the wrap-around cancels once 127 is added.
        uint exponent = 4294967282;
        if ((half & 31744) == 0) {
            if (mantissa != 0U) {
                // Normalizes a subnormal half by shifting until bit 10 is set and lowering the
                // exponent at each step. The mask that follows clears that bit again.
                while ((mantissa & 1024U) == 0U) {
                    exponent--;
                    mantissa <<= 1;
                }

                mantissa &= 4294966271;
                bits = (((uint)(half & 32768) << 16) | ((exponent + 127U) << 23)) | (mantissa << 13);
            }
            else {
                bits = (uint)(half & 32768) << 16;
            }
        }
        else if ((half & 31744) == 31744) {
            // Half exponent 31 becomes float exponent 255, and the mantissa is kept so NaN stays
            // NaN.
            bits = ((uint)(half & 32768) << 16) | 2139095040U | (mantissa << 13);
        }
        else {
            bits = ((uint)(half & 32768) << 16) | (((((uint)half >> 10) & 31U) - 15U) + 127U << 23) | (mantissa << 13);
        }

        HalfFloat.FloatBits converter = default(HalfFloat.FloatBits);
        converter.UIntBits = bits;
        return converter.FloatValue;
    }

    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Explicit)]
    private struct FloatBits {
        [System.Runtime.InteropServices.FieldOffset(0)]
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        public float FloatValue;

        [System.Runtime.InteropServices.FieldOffset(0)]
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        public int IntBits;

        [System.Runtime.InteropServices.FieldOffset(0)]
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        public uint UIntBits;
    }
}
