/*
 * Stores one dash-and-gap pair of a line dash pattern as an immutable value. Negative lengths are
 * rejected when it is built, and instances compare, hash and format by both lengths.
 */
using System;

namespace GemBox.Presentation
{
	internal struct DashStop : IEquatable<DashStop>
	{
		private readonly double dashLength;

		private readonly double spaceLength;

		public DashStop(double dash, double space)
		{
			// Zero is allowed for either length; only values below zero throw.
			if (dash < 0.0)
			{
				throw new ArgumentOutOfRangeException(StringTable.Get(-803114894), string.Format(Formatting.GetCulture(), Formatting.GetNonNegativeMessage(), 0));
			}
			if (space < 0.0)
			{
				throw new ArgumentOutOfRangeException(StringTable.Get(-803114894), string.Format(Formatting.GetCulture(), Formatting.GetNonNegativeMessage(), 0));
			}
			this.dashLength = dash;
			this.spaceLength = space;
		}

		public double GetDash()
		{
			return this.dashLength;
		}

		public double GetSpace()
		{
			return this.spaceLength;
		}

		public bool Equals(DashStop other)
		{
			// Uses exact double comparison, so lengths that differ only by rounding are unequal;
			// GetHashCode combines the same two values to stay consistent.
			return this.GetDash() == other.GetDash() && this.GetSpace() == other.GetSpace();
		}

		public override bool Equals(object obj)
		{
			// Null or any non-DashStop object yields false.
			return obj is DashStop && this.Equals((DashStop)obj);
		}

		public override int GetHashCode()
		{
			return HashHelper.Combine(new int[] { this.GetDash().GetHashCode(), this.GetSpace().GetHashCode() });
		}

		public override string ToString()
		{
			return string.Format(null, StringTable.Get(-803114879), this.GetDash(), this.GetSpace());
		}
	}
}
