/*
 * Wraps an OpenType width class as an integer stored minus 5, so the default struct value 0 means
 * Normal (5). Comparison, equality and the operators use the stored value, while hashing,
 * formatting and the implicit conversions to and from WPF's FontStretch use the OpenType number.
 */
using System;
using System.Diagnostics;
using System.Windows;

namespace GemBox.Drawing.Text {

	internal readonly struct FontStretch : IFormattable, IEquatable<FontStretch> {

		/// <summary>
		/// Stored as the OpenType value minus 5; FontStretch(7) stores 2.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal readonly int value;

		internal FontStretch(int value) => this.value = value - 5;

		private int Value => this.value + 5;

		/// <summary>
		/// Returns the difference, so a negative result means left is narrower; FontStretch(3)
		/// against FontStretch(5) gives -2.
		/// </summary>
		public static int Compare(FontStretch left, FontStretch right) => left.value - right.value;

		public static FontStretch FromOpenTypeStretch(int stretchValue) => new FontStretch(stretchValue);

		public bool Equals(FontStretch obj) => this.value == obj.value;

		public override bool Equals(object? obj) => obj is FontStretch ? Equals((FontStretch)obj) : false;

		public override int GetHashCode() => Value;

		public int ToOpenTypeStretch() => Value;

		public override string ToString() => ToString(null, null);

		/// <summary>
		/// Names exist only for OpenType values 1 to 9; any other value throws
		/// NotSupportedException, and so does ToString().
		/// </summary>
		private string ToString(string? format, IFormatProvider? provider) {

			switch (Value) {
				case 1: return nameof(FontStretches.UltraCondensed);
				case 2: return nameof(FontStretches.ExtraCondensed);
				case 3: return nameof(FontStretches.Condensed);
				case 4: return nameof(FontStretches.SemiCondensed);
				case 5: return nameof(FontStretches.Normal);
				case 6: return nameof(FontStretches.SemiExpanded);
				case 7: return nameof(FontStretches.Expanded);
				case 8: return nameof(FontStretches.ExtraExpanded);
				case 9: return nameof(FontStretches.UltraExpanded);
				default: throw new NotSupportedException();
			}
		}

		public static bool operator ==(FontStretch left, FontStretch right) => (left.value == right.value);

		public static bool operator !=(FontStretch left, FontStretch right) => (left.value != right.value);

		public static bool operator <(FontStretch left, FontStretch right) => (left.value < right.value);

		public static bool operator >(FontStretch left, FontStretch right) => (left.value > right.value);

		public static bool operator <=(FontStretch left, FontStretch right) => (left.value <= right.value);

		public static bool operator >=(FontStretch left, FontStretch right) => (left.value >= right.value);

		string IFormattable.ToString(string? format, IFormatProvider? formatProvider) => ToString(format, formatProvider);


		public static implicit operator System.Windows.FontStretch(FontStretch value) => System.Windows.FontStretch.FromOpenTypeStretch(value.ToOpenTypeStretch());

		/// <summary>
		/// Goes through the OpenType number, so the constructor applies the minus-5 offset again.
		/// </summary>
		public static implicit operator FontStretch(System.Windows.FontStretch value) => new FontStretch(value.ToOpenTypeStretch());
	}
}
