/// <summary>
/// Converts between IEEE 754 single and half precision by reading and writing the float's bits
/// through the overlapping fields of FloatBits. ToHalf rebiases the exponent by 112 (from 127 down
/// to 15) and rounds the 13 dropped mantissa bits to nearest even. A carry from rounding bumps the
/// exponent, and exponents above 30 give infinity. Values too small become subnormals or signed
/// zero, and NaN keeps a nonzero mantissa. Example: 1.0f has bits 0x3F800000, which gives exponent
/// 15 and mantissa 0, so the result is 0x3C00. FromHalf shifts a subnormal until its implicit bit
/// appears, then drops that bit.
/// </summary>
internal static class HalfFloatConverter
{
	[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Explicit)]
	private struct FloatBits
	{
		[System.Runtime.InteropServices.FieldOffset(0)]
		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		public float floatValue;

		[System.Runtime.InteropServices.FieldOffset(0)]
		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		public int intBits;

		[System.Runtime.InteropServices.FieldOffset(0)]
		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		public uint uintBits;
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
	internal static ushort ToHalf(float value)
	{
		FloatBits bits = default;
		bits.floatValue = value;
		return ToHalf(bits.intBits);
	}

	internal static ushort ToHalf(int value)
	{
		int sign = (value >> 16) & 0x8000;
		int exponent = ((value >> 23) & 0xFF) - 112;
		int mantissa = value & 0x7FFFFF;
		if (exponent <= 0)
		{
			if (exponent < -10)
			{
				return (ushort)sign;
			}

			mantissa |= 0x800000;
			int shift = 14 - exponent;
			int halfway = (1 << shift - 1) - 1;
			int odd = (mantissa >> shift) & 1;
			mantissa = mantissa + halfway + odd >> shift;
			return (ushort)(sign | mantissa);
		}
		else if (exponent == 143)
		{
			if (mantissa == 0)
			{
				return (ushort)(sign | 0x7C00);
			}

			mantissa >>= 13;
			return (ushort)(sign | 0x7C00 | mantissa | ((mantissa == 0) ? 1 : 0));
		}
		else
		{
			mantissa = mantissa + 4095 + ((mantissa >> 13) & 1);
			if ((mantissa & 0x800000) != 0)
			{
				mantissa = 0;
				exponent++;
			}

			if (exponent > 30)
			{
				return (ushort)(sign | 0x7C00);
			}
		}

		return (ushort)(sign | (exponent << 10) | (mantissa >> 13));
	}

	internal static float FromHalf(ushort value)
	{
		uint mantissa = value & 0x3FFu;
		uint exponent = 0xFFFFFFF2u;
		uint bits;
		if ((value & 0x7C00) == 0)
		{
			if (mantissa != 0)
			{
				while ((mantissa & 0x400u) == 0)
				{
					exponent--;
					mantissa <<= 1;
				}

				mantissa &= 0xFFFFFBFFu;
				bits = ((value & 0x8000u) << 16) | ((exponent + 127u) << 23) | (mantissa << 13);
			}
			else
			{
				bits = (value & 0x8000u) << 16;
			}
		}
		else if ((value & 0x7C00) == 0x7C00)
		{
			// Exponent 31 is Inf or NaN, so the float exponent is all ones.
			bits = ((value & 0x8000u) << 16) | 0x7F800000u | (mantissa << 13);
		}
		else
		{
			// Rebiases the exponent from 15 to 127.
			bits = (((uint)value & 0x8000u) << 16) | ((((uint)value >> 10) & 0x1Fu) - 15u + 127u << 23) | (mantissa << 13);
		}

		FloatBits result = default;
		result.uintBits = bits;
		return result.floatValue;
	}
}
