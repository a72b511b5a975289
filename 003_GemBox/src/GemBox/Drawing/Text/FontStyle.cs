/*
 * Wraps a font slant as an index into a fixed table of WPF styles, where 0 is Normal, 1 Oblique
 * and 2 Italic, so the default struct value is Normal. The implicit conversions index that table
 * one way and search it the other, and ToString names the same three indexes.
 */
using System;
using System.Diagnostics;

namespace GemBox.Drawing.Text {

	internal readonly struct FontStyle : IFormattable, IEquatable<FontStyle> {

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal readonly int value;

		/// <summary>
		/// The order must match the cases in ToString, since value indexes this array.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static readonly System.Windows.FontStyle[] styles = {
			System.Windows.FontStyles.Normal,
			System.Windows.FontStyles.Oblique,
			System.Windows.FontStyles.Italic
		};

		internal FontStyle(int value) => this.value = value;

		public bool Equals(FontStyle obj) => value == obj.value;

		public override bool Equals(object? obj) => (obj is FontStyle) ? Equals((FontStyle)obj) : false;

		public override int GetHashCode() => value;

		public override string ToString() => ToString(null, null);

		private string ToString(string? format, IFormatProvider? provider) {

			switch (value) {
				case 0: return nameof(FontStyles.Normal);
				case 1: return nameof(FontStyles.Oblique);
				case 2: return nameof(FontStyles.Italic);
				default: throw new NotSupportedException();
			}
		}

		public static bool operator ==(FontStyle left, FontStyle right) => (left.value == right.value);

		public static bool operator !=(FontStyle left, FontStyle right) => (left.value != right.value);

		string IFormattable.ToString(string? format, IFormatProvider? formatProvider) => ToString(format, formatProvider);


		public static implicit operator System.Windows.FontStyle(FontStyle value) => FontStyle.styles[value.value];

		/// <summary>
		/// Array.IndexOf finds the entry by equality; a WPF style not in the table yields -1.
		/// </summary>
		public static implicit operator FontStyle(System.Windows.FontStyle value) => new FontStyle(Array.IndexOf(FontStyle.styles, value));
	}
}
