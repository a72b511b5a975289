/*
 * Holds either a number or a BorderSide2 alignment and is created by implicit conversion from
 * double or BorderSide2. A double sets the alignment to Undefined, so PointOffset p = 12.5 reads
 * back 12.5 and Undefined. An alignment sets the number to 0.
 */
using System;
using System.Diagnostics;

namespace GemBox.Document
{
	internal struct PointOffset
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly BorderSide2 alignment;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly double number;

		private PointOffset(double value)
		{
			this.alignment = BorderSide2.Undefined;
			this.number = value;
		}

		private PointOffset(BorderSide2 value)
		{
			// Only Bottom, Top, Center, Inside, Outside or default(BorderSide2) are accepted; any
			// other value throws ArgumentException.
			if (!PointOffset.IsValidAlignment(value) && value != default(BorderSide2))
				throw new ArgumentException(ResourceStrings.GetString(-1865414526));

			this.alignment = value;
			this.number = 0;
		}

		private static bool IsValidAlignment(BorderSide2 value)
		{
			return value == BorderSide2.Bottom || value == BorderSide2.Top || value == BorderSide2.Center || value == BorderSide2.Inside || value == BorderSide2.Outside;
		}

		public static implicit operator PointOffset(BorderSide2 value)
		{
			return new PointOffset(value);
		}

		public static implicit operator PointOffset(double value)
		{
			return new PointOffset(value);
		}

		public double GetNumber()
		{
			return this.number;
		}

		public BorderSide2 GetAlignment()
		{
			return this.alignment;
		}
	}
}
