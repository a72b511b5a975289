/*
 * A non-negative time amount stored as a number plus its unit, converted between units through a
 * per-unit factor table. Comparison, equality and hashing first convert both values to the static
 * DefaultUnit, so offsets in different units compare by duration. Parsing trims the text, strips a
 * recognized unit suffix and assumes Millisecond when there is none. The implicit conversions to
 * and from double also use DefaultUnit.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.Text.RegularExpressions;

namespace GemBox.Presentation.Media
{
	public struct TimeOffset : IComparable<TimeOffset>, IEquatable<TimeOffset>, IFormattable
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly double value;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly TimeOffsetUnit unit;

		internal TimeOffset(double value, TimeOffsetUnit unit)
		{
			// Negative values are clamped to 0.
			this.value = Math.Max(value, 0);
			this.unit = unit;
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static readonly double[] msPerUnit = new[] { 1e-06, 0.001, 1.0, 1000.0, 60000.0, 3.6e+06 };

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static readonly string[] unitNames = new[] { LocalizedText.Get(-1326448517), LocalizedText.Get(-1326448543), LocalizedText.Get(-1325953907), LocalizedText.Get(-1326448489), LocalizedText.Get(-1326448484), LocalizedText.Get(-1326448509) };

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static readonly Regex parseRegex = new(LocalizedText.Get(-1325993058) + string.Join(LocalizedText.Get(-1326082676), unitNames) + LocalizedText.Get(-1326448504));

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static TimeOffsetUnit defaultUnit = TimeOffsetUnit.Millisecond;

		public static TimeOffsetUnit DefaultUnit { get => defaultUnit; set => defaultUnit = value; }

		public readonly double Value => this.value;

		public readonly TimeOffsetUnit Unit => this.unit;

		internal double GetValueInDefaultUnit() => ConvertValue(this.Value, this.Unit, DefaultUnit);

		public static TimeOffset From(double value, TimeOffsetUnit unit) => new(value, unit);

		/// <summary>
		/// A value already in the target unit is returned as is, so no rounding from a round trip
		/// is added.
		/// </summary>
		public TimeOffset To(TimeOffsetUnit unit) => unit ==
			this.Unit ? this : new TimeOffset(ConvertValue(this.Value, this.Unit, unit), unit);

		/// <summary>
		/// Both sides are converted to DefaultUnit and compared with DoubleComparer rather than
		/// exact ==, with the result reduced to -1, 0 or 1.
		/// </summary>
		public int CompareTo(TimeOffset other) => Math.Sign(DoubleComparer.Compare(this.GetValueInDefaultUnit(), other.GetValueInDefaultUnit()));

		public bool Equals(TimeOffset other) => DoubleComparer.AreEqual(this.GetValueInDefaultUnit(), other.GetValueInDefaultUnit());

		public override bool Equals(object? obj) => obj is TimeOffset other && this.Equals(other);

		public override int GetHashCode() => this.GetValueInDefaultUnit().GetHashCode();

		/// <summary>
		/// The number is followed directly by the unit name, with no separator.
		/// </summary>
		public string ToString(string? format, IFormatProvider? formatProvider) => this.Value.ToString(format, formatProvider) + unitNames[(int)this.Unit];

		public override string ToString() => this.ToString(LocalizedText.Get(-1326167022), null);

		internal string ToInvariantString()
		{
			// Milliseconds are written as a bare number and other units with their suffix. This
			// matches TryParse, which reads text without a suffix as milliseconds: for example 250
			// ms is written as 250.
			if (this.Unit != TimeOffsetUnit.Millisecond)
				return this.ToString(null, NumberFormatInfo.InvariantInfo);
			else
				return this.Value.ToString(null, NumberFormatInfo.InvariantInfo);
		}

		internal static bool TryParse(string? text, out TimeOffset result)
			=> TryParse(text, NumberFormatInfo.InvariantInfo, out result);

		internal static bool TryParse(string? text, IFormatProvider? formatProvider, out TimeOffset result)
		{
			if (text is null)
			{
				result = default;
				return false;
			}

			text = text.Trim();
			var unit = TimeOffsetUnit.Millisecond;
			var match = parseRegex.Match(text);
			if (match.Success)
			{
				// The unit is the index of the matched text in unitNames, and that many characters
				// are then cut from the end of the text before the number is parsed.
				unit = (TimeOffsetUnit)Array.IndexOf(unitNames, match.Value);
				text = text[..^match.Value.Length];
			}

			if (double.TryParse(text, NumberStyles.Float, formatProvider, out var value))
			{
				// A parsed negative number becomes 0 through the constructor.
				result = new TimeOffset(value, unit);
				return true;
			}
			else
			{
				result = default;
				return false;
			}
		}

		/// <summary>
		/// The value is first turned into milliseconds and then divided by the target factor. For
		/// example, 2 in a unit with factor 1000 converted to a unit with factor 1.0 gives 1000 * 2
		/// / 1.0 = 2000.
		/// </summary>
		internal static double ConvertValue(double value, TimeOffsetUnit from, TimeOffsetUnit to) => msPerUnit[(int)from] * value / msPerUnit[(int)to];

		public static bool operator ==(TimeOffset first, TimeOffset second) => first.Equals(second);

		public static bool operator !=(TimeOffset first, TimeOffset second) => !(first == second);

		public static bool operator <(TimeOffset first, TimeOffset second) => first.CompareTo(second) < 0;

		public static bool operator <=(TimeOffset first, TimeOffset second) => first.CompareTo(second) <= 0;

		public static bool operator >(TimeOffset first, TimeOffset second) => first.CompareTo(second) > 0;

		public static bool operator >=(TimeOffset first, TimeOffset second) => first.CompareTo(second) >= 0;

		/// <summary>
		/// A bare double is taken as being in DefaultUnit at the moment of conversion.
		/// </summary>
		public static implicit operator TimeOffset(double value) => From(value, DefaultUnit);

		public static implicit operator double(TimeOffset value) => value.To(DefaultUnit).Value;
	}
}
