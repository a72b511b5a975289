/*
 * Represents a number as a signed 64-bit mantissa of up to fifteen digits, an extra fraction
 * packed into 24 bits, and a power-of-ten exponent. Decode builds one from a ps value through the
 * fqd digit helper. RoundMantissa folds the fraction into the mantissa, and ToByteArray and
 * ToNumber turn the value back into packed bytes and a FloatDecomposition.
 */
using System;
using System.Globalization;
using System.Text;

internal sealed class DecimalFloat {
	private int m_exponent;
	private long m_mantissa;
	private int m_fraction;

	public DecimalFloat(long a, int b, int c) {
		m_mantissa = a;
		m_fraction = b;
		m_exponent = c;
	}

	private static readonly decimal FractionScale = new decimal((ps.qit << 24).qki());

	/// <summary>
	/// For b outside 46 to 49, a starting exponent is computed from b and the digits are scaled by
	/// its negation. The switch then shifts the digits one step for some bcpq() values, keeping the
	/// exponent in step, and throws for any value outside 44 to 50.
	/// </summary>
	public static DecimalFloat Decode(ps a, int b) {
		int exponent;
		if (b > 49 || b < 46)
			exponent = -((15204352 - b * 315653 + 524288) >> 20);
		else
			exponent = 0;

		fqd digits = new fqd(a, b);
		if (exponent != 0)
			digits.bcpu(-exponent);

		switch (digits.bcpq()) {
		case 44:
		case 45:
			digits.bcpu(1);
			exponent--;
			break;
		case 46:
			if (!digits.bcps()) {
				digits.bcpu(1);
				exponent--;
			}
			break;
		case 47:
		case 48:
			break;
		case 49:
			if (!digits.bcpr()) {
				digits.bcpu(-1);
				exponent++;
			}
			break;
		case 50:
			digits.bcpu(-1);
			exponent++;
			break;
		default:
			throw new InvalidOperationException(StringTable.GetLabel(-535809580) + digits.bcpq().ToString() + StringTable.GetLabel(-535607933));
		}

		digits.bcpp();
		return digits.bcpt(exponent);
	}

	/// <summary>
	/// A fraction at or above 8388608, half of the 24-bit range, rounds the mantissa up. If that
	/// reaches 10^15, the mantissa is divided by 10 and the exponent raised: 999999999999999 with
	/// fraction 9000000 becomes 100000000000000, exponent plus one. The fraction is cleared.
	/// </summary>
	public DecimalFloat RoundMantissa() {
		long mantissa = m_mantissa;
		if (m_fraction >= 8388608)
			mantissa++;

		int exponent = m_exponent;
		if (mantissa < 1000000000000000L)
			return new DecimalFloat(mantissa, 0, exponent);

		return new DecimalFloat(mantissa / 10L, 0, exponent + 1);
	}

	public FloatDecomposition ToNumber() {
		fqd digits = new fqd(ToByteArray(), 39);
		digits.bcpu(m_exponent);
		digits.bcpp();
		return digits.bcpw();
	}

	/// <summary>
	/// Packs the mantissa big-endian into eight bytes, followed by the low three bytes of the
	/// fraction, eleven bytes in all.
	/// </summary>
	public ps ToByteArray() {
		long mantissa = m_mantissa;
		int fraction = m_fraction;
		return new ps(new byte[] {
			(byte)(mantissa >> 56),
			(byte)(mantissa >> 48),
			(byte)(mantissa >> 40),
			(byte)(mantissa >> 32),
			(byte)(mantissa >> 24),
			(byte)(mantissa >> 16),
			(byte)(mantissa >> 8),
			(byte)mantissa,
			(byte)(fraction >> 16),
			(byte)(fraction >> 8),
			(byte)fraction
		});
	}

	public string MantissaString() {
		return m_mantissa.ToString(CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// Adds 5 and sets the last digit to 0, so 123456789012345 gives 123456789012350.
	/// </summary>
	public string ToShortString() {
		long rounded = m_mantissa + 5L;
		StringBuilder builder = new StringBuilder(24);
		builder.Append(rounded);
		builder[builder.Length - 1] = '0';
		return builder.ToString();
	}

	public int GetScientificExponent() {
		return m_exponent + 14;
	}

	/// <summary>
	/// Returns the raw exponent difference when exponents differ, so only its sign is meaningful.
	/// The mantissa, then the fraction, break ties.
	/// </summary>
	public int CompareTo(DecimalFloat a) {
		int difference = m_exponent - a.m_exponent;
		if (difference != 0)
			return difference;

		if (m_mantissa > a.m_mantissa)
			return 1;

		if (m_mantissa < a.m_mantissa)
			return -1;

		return m_fraction - a.m_fraction;
	}

	public decimal GetFractionValue() {
		return new decimal(m_fraction) / FractionScale;
	}

	private string FractionString() {
		if (m_fraction == 0)
			return StringTable.GetLabel(-535580147);

		return GetFractionValue().ToString(CultureInfo.InvariantCulture).Substring(2);
	}

	public override string ToString() {
		StringBuilder builder = new StringBuilder();
		builder.Append(GetType().Name);
		builder.Append(StringTable.GetLabel(-535622967));
		string digits = m_mantissa.ToString(CultureInfo.InvariantCulture);
		builder.Append(digits[0]);
		builder.Append('.');
		Helpers2.AppendSubstring(builder, digits, 1);
		builder.Append(' ');
		builder.Append(FractionString());
		builder.Append('E');
		builder.Append(GetScientificExponent());
		builder.Append(']');
		return builder.ToString();
	}
}
