/*
 * Describes a dash pattern as an optional array of alternating dash and gap lengths plus a
 * starting offset, where no dashes and a zero offset mean a solid line. The * operator scales a
 * pattern to a pen width by cloning the array and letting the private constructor multiply the
 * clone in place. ToDrawingML derives an adjusted copy. Equality, hashing and formatting all walk
 * the same array, and explicit conversions map to and from WPF dash styles with Solid standing for
 * no pattern.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Text;

namespace GemBox.Drawing {
	[DebuggerDisplay("{ToString(\"0.###\", System.Globalization.NumberFormatInfo.InvariantInfo),nq}")]
	internal readonly struct DashStyle : IEquatable<DashStyle>, IFormattable {

		/// <summary>
		/// Null for the default value; otherwise lengths relative to pen width until the * operator
		/// scales them.
		/// </summary>
		private readonly double[]? dashes;

		public double Offset { get; }

		public DashStyle(double[]? dashes, double offset) {

			this.dashes = dashes;
			this.Offset = offset;
		}

		/// <summary>
		/// Multiplies the given array in place, so it must not be shared with another style;
		/// operator * passes a clone for that reason.
		/// </summary>
		private DashStyle(double[] dashes, double offset, double penWidth)
			: this(dashes, offset) {

			for (int i = 0; i < this.dashes!.Length; i++) {
				this.dashes[i] *= penWidth;
			}
			Offset *= penWidth;
		}

		public int DashesCount { get => this.dashes == null ? 0 : this.dashes.Length; }

		/// <summary>
		/// Throws when dashes is null, so call it only when DashesCount is above zero.
		/// </summary>
		public double DashesSum { get => this.dashes!.Sum(); }

		public bool IsSolid { get => DashesCount == 0 && Offset == 0; }

		public double this[int index] { get => this.dashes![index]; }

		/// <summary>
		/// The new style shares this style's array reference.
		/// </summary>
		public DashStyle SetOffset(double value) => new DashStyle(this.dashes, value);

		/// <summary>
		/// Works on a clone: each dash loses one unit, but never goes below zero, and the gap after
		/// it gains one. For example {4, 3} becomes {3, 4} and {1, 3} becomes {0, 4}.
		/// </summary>
		public DashStyle ToDrawingML() {

			if (IsSolid) {
				return this;
			}

			var result = (double[])this.dashes!.Clone();

			for (int i = 0; i < result.Length; i += 2) {
				result[i + 0] = Math.Max(result[i + 0] - 1, 0);
				result[i + 1] = result[i + 1] + 1;
			}

			return new DashStyle(result, Offset);
		}

		/// <summary>
		/// XOR of the element hashes gives equal hashes for equal patterns, as Equals requires,
		/// though the order of elements does not affect the hash.
		/// </summary>
		public override int GetHashCode() {

			int hashCode = Offset.GetHashCode();

			if (DashesCount > 0)
				for (int i = 0; i < dashes!.Length; i++)
					hashCode ^= dashes[i].GetHashCode();

			return hashCode;
		}

		public bool Equals(DashStyle other) {

			int count = DashesCount;
			// Checking counts first guarantees both arrays have the same length in the loop below
			// and skips the null arrays when the count is zero.
			if (count != other.DashesCount) {
				return false;
			} else if (Offset != other.Offset) {
				return false;
			}

			if (count > 0)
				for (int i = 0; i < dashes!.Length; i++)
					if (dashes[i] != other.dashes![i])
						return false;

			return true;
		}

		public override bool Equals(object? obj) {

			if (obj is DashStyle)
				return Equals((DashStyle)obj);
			else
				return false;
		}

		public override string ToString() => ToString(null, null);

		/// <summary>
		/// For dashes {4, 3}, offset 0 and a comma separator this yields "[4, 3] 0".
		/// </summary>
		public string ToString(string? format, IFormatProvider? formatProvider) {

			if (IsSolid) {
				return nameof(DashStyles.Solid);
			}

			int count = DashesCount;

			// Reserves about seven characters for each number, the dashes plus the offset.
			StringBuilder sb = StringBuilderCache.Acquire((count + 1) * 7);

			char numericListSeparator = Util.GetNumericListSeparator(formatProvider);
			sb.Append('[');

			if (count > 0) {

				for (int i = 0; i < this.dashes!.Length; i++) {
					sb.Append(this.dashes[i].ToString(format, formatProvider))
						.Append(numericListSeparator)
						.Append(' ');
				}

				// Remove last ',' and ' '.
				sb.Length -= 2;
			}
			sb.Append(']');
			sb.Append(' ').Append(Offset.ToString(format, formatProvider));

			return StringBuilderCache.ReleaseAndToString(sb);
		}


		public static bool operator ==(DashStyle dashStyle1, DashStyle dashStyle2) => dashStyle1.Equals(dashStyle2);

		public static bool operator !=(DashStyle dashStyle1, DashStyle dashStyle2) => !(dashStyle1 == dashStyle2);

		public static DashStyle operator *(DashStyle dashStyle, double penWidth) {

			// A zero pen width collapses any pattern to solid, while width 1 or a solid style
			// returns the input unchanged without copying.
			if (penWidth == 0) {
				return DashStyles.Solid;
			} else if (penWidth != 1) {
				if (!dashStyle.IsSolid) {
					return new DashStyle((double[])dashStyle.dashes!.Clone(), dashStyle.Offset, penWidth);
				}
			}
			return dashStyle;
		}

		public static DashStyle operator *(double penWidth, DashStyle dashStyle) => dashStyle * penWidth;

		#region Conversion operators (WPF)

		public static explicit operator System.Windows.Media.DashStyle(DashStyle value) =>
			// When value is not solid, its dashes are not null.
			value.IsSolid
				? System.Windows.Media.DashStyles.Solid
				: new System.Windows.Media.DashStyle(value.dashes!, value.Offset).AsFrozen();

		/// <summary>
		/// A null WPF value, or one with no dashes and zero offset, maps to Solid.
		/// </summary>
		public static explicit operator DashStyle(System.Windows.Media.DashStyle value) =>
			value == null || (value.Dashes.Count == 0 && value.Offset == 0)
				? DashStyles.Solid
				: new DashStyle(value.Dashes.ToArray(), value.Offset);

		#endregion
	}
}
