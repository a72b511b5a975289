/*
 * Turns a double into a PDF number. Create checks that the value is finite and rounds it to 15
 * fractional digits. A result that exactly equals its int truncation becomes a PdfInteger;
 * anything else becomes a PdfReal. For example, 0.1 + 0.2 = 0.30000000000000004 is stored as 0.3.
 */
using System;
using System.Diagnostics;

namespace GemBox.Pdf.Objects;

/// <summary>
/// Represents a number in the PDF document.
/// </summary>
internal abstract class PdfNumber : PdfBasicValue
{
	#region Properties

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private protected abstract double NumberValueCore { get; }

	#endregion

	#region Properties

	public abstract bool IsInteger { get; }

	public double Value => NumberValueCore;

	public sealed override PdfBasicObjectType ObjectType => PdfBasicObjectType.Number;

	#endregion

	private protected PdfNumber()
	{
	}

	#region Static methods

	public static PdfNumber Create(double value)
	{
		value = Math.Round(Verify(value), 15, MidpointRounding.AwayFromZero);

		// The cast truncates toward zero. For example, 2.5 gives 2, which differs from 2.5, so the
		// value becomes a PdfReal. 7.0 gives 7, which is equal, so it goes to
		// PdfInteger.Create(7).
		int intValue = (int)value;

		if (value != intValue)
			return new PdfReal(value);

		return PdfInteger.Create(intValue);
	}

	internal static PdfNumber Create(double? value)
	{
		// A null input yields null instead of an exception.
		if (value == null)
			return null;

		return Create(value.Value);
	}

	internal static double Verify(double value)
	{
		if (double.IsNaN(value) || double.IsInfinity(value))
			throw new ArgumentException("Value is either NaN or Infinity.", nameof(value));

		return value;
	}

	#endregion

	#region Value classes

	private sealed class PdfReal : PdfNumber
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public double Value { get; }

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private protected override double NumberValueCore => Value;

		public override bool IsInteger => false;

		internal PdfReal(double value)
		{
			Value = value;
		}

		public override bool Equals(object obj)
		{
			if (obj is not PdfReal other)
				return false;

			return Equals(other);
		}

		private bool Equals(PdfReal other)
		{
			if (other == null)
				return false;

			// This is an exact double comparison, which works because both values were already
			// rounded when they were created.
			return Value == other.Value;
		}

		public override int GetHashCode()
		{
			return Value.GetHashCode();
		}

		/// <summary>
		/// The "#" integer part drops the leading zero, so 0.5 prints as ".5" and -0.5 as "-.5". No
		/// exponent notation is produced.
		/// </summary>
		public override string ToString()
		{
			// The result has up to 15 decimal digits.
			return Value.ToString("#.###############", System.Globalization.NumberFormatInfo.InvariantInfo);
		}
	}

	#endregion
}
