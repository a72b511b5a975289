/*
 * Wraps an OpenType weight stored minus 400, so the default struct value 0 means weight 400.
 * Ordering and equality use the stored value, while hashing, formatting and the WPF conversions
 * use the OpenType number.
 */
using System;
using System.Diagnostics;

namespace GemBox.Drawing.Text {

	internal readonly struct FontWeight : IFormattable, IEquatable<FontWeight> {

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal readonly int value;

		/// <summary>
		/// FontWeight(700) stores 300.
		/// </summary>
		internal FontWeight(int value) => this.value = value - 400;

		private int Value => this.value + 400;

		/// <summary>
		/// Returns the difference, so 700 against 400 gives 300, and a positive result means left
		/// has the higher weight.
		/// </summary>
		public static int Compare(FontWeight left, FontWeight right) => left.value - right.value;

		public static FontWeight FromOpenTypeWeight(int weightValue) => new FontWeight(weightValue);

		public bool Equals(FontWeight obj) => this.value == obj.value;

		public override bool Equals(object? obj) => obj is FontWeight ? Equals((FontWeight)obj) : false;

		public override int GetHashCode() => Value;

		public int ToOpenTypeWeight() => Value;

		public override string ToString() => ToString(null, null);

		/// <summary>
		/// Uses the name FontWeights.TryToString gives for the weight, or else the plain number
		/// formatted with the provider; format is ignored.
		/// </summary>
		private string ToString(string? format, IFormatProvider? provider) {

			if (!FontWeights.TryToString(Value, out string? value)) {
				return Value.ToString(provider);
			}

			return value!;
		}

		public static bool operator ==(FontWeight left, FontWeight right) => (left.value == right.value);

		public static bool operator !=(FontWeight left, FontWeight right) => (left.value != right.value);

		public static bool operator <(FontWeight left, FontWeight right) => (left.value < right.value);

		public static bool operator >(FontWeight left, FontWeight right) => (left.value > right.value);

		public static bool operator <=(FontWeight left, FontWeight right) => (left.value <= right.value);

		public static bool operator >=(FontWeight left, FontWeight right) => (left.value >= right.value);

		string IFormattable.ToString(string? format, IFormatProvider? formatProvider) => ToString(format, formatProvider);


		/// <summary>
		/// Converts through the OpenType number, adding the 400 offset back first.
		/// </summary>
		public static implicit operator System.Windows.FontWeight(FontWeight value) => System.Windows.FontWeight.FromOpenTypeWeight(value.Value);

		public static implicit operator FontWeight(System.Windows.FontWeight value) => new FontWeight(value.ToOpenTypeWeight());
	}
}
