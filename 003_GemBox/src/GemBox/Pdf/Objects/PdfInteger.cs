/*
 * Represents PDF integers with two hidden subclasses: a 32-bit one and a 64-bit one. Create(long)
 * narrows the value to Create(int) whenever it fits in an int. Create(int) hands out a shared
 * instance from a pre-built table for values from -100 through 1000, and a new object otherwise.
 * The static constructor fills that table before Zero and One are taken from it. Because the
 * factories only build a 64-bit object for values outside the int range, equal numbers made
 * through them always end up in the same subclass.
 */
using System;
using System.Diagnostics;
using System.Linq;

namespace GemBox.Pdf.Objects;

#region Base class

/// <summary>
/// Represents an integer value in the PDF document.
/// </summary>
internal abstract class PdfInteger : PdfNumber
{
	#region Fields

	/// <summary>
	/// Both bounds are inclusive, so the table holds 1000 - (-100) + 1 = 1101 entries.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private const int MinInternedValue = -100;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private const int MaxInternedValue = 1000;

	/// <summary>
	/// A value maps to index value - MinInternedValue. For example, -100 maps to 0, 0 to 100 and
	/// 1000 to 1100. Entries are shared, so values in range come back as the same reference every
	/// time.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly PdfInteger[] InternedValues;

	/// <summary>
	/// Both fields are set after the table exists, so they are the very objects that Create(0) and
	/// Create(1) return.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal static readonly PdfInteger Zero;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal static readonly PdfInteger One;

	#endregion

	#region PDF basic object methods

	public sealed override bool IsInteger => true;

	#endregion

	#region Properties

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal abstract bool IsLong { get; }

	/// <summary>
	/// For a PdfInt64, which Create only builds for values outside the int range, the checked cast
	/// in IntegerValueCore throws OverflowException. Check IsLong, or read LongValue instead.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public int Value => IntegerValueCore;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal long LongValue => LongIntegerValueCore;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private protected abstract int IntegerValueCore { get; }

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private protected abstract long LongIntegerValueCore { get; }

	#endregion

	/// <summary>
	/// Initializes a new instance of the <see cref="PdfInteger"/> class.
	/// It is used internally.
	/// </summary>
	private protected PdfInteger() { }

	#region Static methods

	public static PdfInteger Create(int value)
	{
		// Outside the table a new object is made on every call. For example, 1001 gives a fresh
		// PdfInt32, while 1000 gives InternedValues[1100].
		if (value < MinInternedValue || value > MaxInternedValue)
			return new PdfInt32(value);

		return InternedValues[value - MinInternedValue];
	}

	internal static PdfInteger Create(int? value)
	{
		// A null input passes through as null instead of throwing.
		if (value == null)
			return null;

		return Create(value.Value);
	}

	internal static PdfInteger Create(long value)
	{
		// For example, 3000000000L exceeds int.MaxValue and becomes a PdfInt64, while 5L goes to
		// Create(5) and returns table entry 105.
		if (value < int.MinValue || value > int.MaxValue)
			return new PdfInt64(value);

		return Create((int)value);
	}

	#endregion

	#region Value classes

	private sealed class PdfInt32 : PdfInteger
	{
		public int Value { get; }

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private protected override double NumberValueCore => Value;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private protected override int IntegerValueCore => Value;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private protected override long LongIntegerValueCore => Value;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal override bool IsLong => false;

		internal PdfInt32(int value)
		{
			Value = value;
		}

		/// <summary>
		/// Only another PdfInt32 can be equal, so a PdfInt32 and a PdfInt64 never compare equal.
		/// The factories keep this consistent by never storing an int-range value as a PdfInt64.
		/// </summary>
		public override bool Equals(object obj)
		{
			if (obj is not PdfInt32 other)
				return false;

			return Equals(other);
		}

		private bool Equals(PdfInt32 other)
		{
			if (other == null)
				return false;

			return Value == other.Value;
		}

		public override int GetHashCode()
		{
			return Value;
		}

		public override string ToString()
		{
			return Value.ToString((string)null, System.Globalization.NumberFormatInfo.InvariantInfo);
		}
	}

	private sealed class PdfInt64 : PdfInteger
	{
		public long Value { get; }

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private protected override double NumberValueCore => Value;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private protected override int IntegerValueCore => checked((int)Value);

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private protected override long LongIntegerValueCore => Value;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal override bool IsLong => true;

		internal PdfInt64(long value)
		{
			Value = value;
		}

		public override bool Equals(object obj)
		{
			if (obj is not PdfInt64 other)
				return false;

			return Equals(other);
		}

		private bool Equals(PdfInt64 other)
		{
			if (other == null)
				return false;

			return Value == other.Value;
		}

		public override int GetHashCode()
		{
			return Value.GetHashCode();
		}

		public override string ToString()
		{
			return Value.ToString((string)null, System.Globalization.NumberFormatInfo.InvariantInfo);
		}
	}

	#endregion

	static PdfInteger()
	{
		// Enumerable.Range takes a start and a count, so this yields -100..1000 in order, and each
		// entry's index equals value - MinInternedValue.
		var values = Enumerable.Range(MinInternedValue, MaxInternedValue - MinInternedValue + 1).
			Select(i => new PdfInt32(i)).ToArray();

		InternedValues = values;

		// This must run after InternedValues is assigned, because Create indexes that array.
		Zero = Create(0);
		One = Create(1);
	}
}

#endregion
