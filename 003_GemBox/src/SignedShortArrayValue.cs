/*
 * A signed 16-bit array value. TrySetValue defers to the base first, then also accepts an int
 * array or a single int whose values all fit in short, and returns false otherwise without storing
 * anything.
 */
using System;

internal sealed class SignedShortArrayValue : RationalBase<short>
{
	public SignedShortArrayValue(ValueSource2 gg)
		: base(gg)
	{
	}

	private SignedShortArrayValue(SignedShortArrayValue a)
		: base((RationalBase<short>)a)
	{
	}

	public override DataKind GetNumberKind()
	{
		return DataKind.SignedShort;
	}

	public override bool TrySetValue(object? a)
	{
		if (base.TrySetValue(a))
		{
			return true;
		}
		int[]? array = a as int[];
		if (array != null)
		{
			return TrySetFromInts(array);
		}
		if (a is int val)
		{
			// For example, -5 is stored as a one-element array { -5 }, while 40000 is rejected.
			if (val >= short.MinValue && val <= short.MaxValue)
			{
				this.SetArray(new short[1] { (short)val });
				return true;
			}
			return false;
		}
		return false;
	}

	public override IRecordNode Copy()
	{
		return new SignedShortArrayValue(this);
	}

	private bool TrySetFromInts(int[] array)
	{
		// The whole array is checked before anything is written, so one out-of-range element
		// leaves the current value unchanged; an empty array passes the check and stores an empty
		// short array.
		if (Array.FindIndex(array, (int i) => i < short.MinValue || i > short.MaxValue) > -1)
		{
			return false;
		}
		short[] array2 = new short[array.Length];
		for (int num = 0; num < array.Length; num++)
		{
			int num2 = array[num];
			array2[num] = (short)num2;
		}
		this.SetArray(array2);
		return true;
	}
}
