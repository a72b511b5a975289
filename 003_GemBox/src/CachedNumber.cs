/*
 * Creates integer and long number values, sharing a cached instance for each int from -100 through
 * 1000. ValueOfLong narrows values that fit an int to the int form, so an int-range value never
 * becomes a LongNumber.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;

#pragma warning disable 612, 618
internal abstract class CachedNumber : NumericLiteral
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly CachedNumber[] smallNumbers;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal static readonly CachedNumber Zero;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal static readonly CachedNumber One;
	internal abstract bool IsLongValue();
	private protected abstract int AsInt();
	private protected abstract long AsLong();
	private protected CachedNumber()
	{
	}
	static CachedNumber()
	{
		// The 1101 entries cover -100..1000. They must exist before Zero and One, because both
		// read from this array.
		smallNumbers = Enumerable.Range(-100, 1101)
			.Select(number => new IntNumber(number))
			.ToArray();
		Zero = ValueOf(0);
		One = ValueOf(1);
	}
	[SpecialName]
	public sealed override bool __n25dabec61a941559d5ab8956() => true;
	public int GetInt()
	{
		return AsInt();
	}
	internal long GetLong()
	{
		return AsLong();
	}
	public static CachedNumber ValueOf(int number)
	{
		if (number < -100 || number > 1000)
			return new IntNumber(number);
		// The index is number + 100, so 0 reads slot 100 and -100 reads slot 0.
		return smallNumbers[number - -100];
	}
	internal static CachedNumber ValueOfNullable(int? number)
	{
		if (!number.HasValue)
			return null;
		return ValueOf(number.Value);
	}
	internal static CachedNumber ValueOfLong(long number)
	{
		if (number < -2147483648L || number > 2147483647L)
			return new LongNumber(number);
		return ValueOf((int)number);
	}

	/// <summary>
	/// Only ValueOfLong creates this class, and only for values outside the int range. Its checked
	/// AsInt therefore throws OverflowException, and an instance never equals an IntNumber.
	/// </summary>
	private sealed class LongNumber : CachedNumber
	{
		private readonly long value;
		internal LongNumber(long number) => value = number;
		public long Value() => value;
		[SpecialName]
		private protected override double GetDoubleValue() => Value();
		[SpecialName]
		private protected override int AsInt() => checked((int)Value());
		[SpecialName]
		private protected override long AsLong() => Value();
		[SpecialName]
		internal override bool IsLongValue() => true;
		public override bool Equals(object obj) => obj is LongNumber other && EqualsNumber(other);
		private bool EqualsNumber(LongNumber other)
		{
			if (other == null)
				return false;
			return Value() == other.Value();
		}
		public override int GetHashCode() => Value().GetHashCode();
		public override string ToString() => Value().ToString(null, NumberFormatInfo.InvariantInfo);
	}

	private sealed class IntNumber : CachedNumber
	{
		private readonly int value;
		internal IntNumber(int number) => value = number;
		public int Value() => value;
		[SpecialName]
		private protected override double GetDoubleValue() => Value();
		[SpecialName]
		private protected override int AsInt() => Value();
		[SpecialName]
		private protected override long AsLong() => Value();
		[SpecialName]
		internal override bool IsLongValue() => false;
		public override bool Equals(object obj) => obj is IntNumber other && EqualsNumber(other);
		private bool EqualsNumber(IntNumber other)
		{
			if (other == null)
				return false;
			return Value() == other.Value();
		}
		public override int GetHashCode() => Value();
		public override string ToString() => Value().ToString(null, NumberFormatInfo.InvariantInfo);
	}
}
#pragma warning restore 612, 618
