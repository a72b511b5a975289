/*
 * A TIFF signed-short array value. Beyond what the base accepts, it takes an int or an int array,
 * but only when every number fits in a short.
 */
using System;

internal sealed class SignedShortValue : ArrayValue<short>
{
	public SignedShortValue(TagKind kind) : base(kind)
	{
	}

	private SignedShortValue(SignedShortValue other) : base(other)
	{
	}

	public override TiffFieldType2 DataType => TiffFieldType2.SignedShort;

	public override bool TrySetValue(object value)
	{
		// The base conversion is tried first, and the int forms are only fallbacks.
		if (base.TrySetValue(value))
			return true;

		if (value is int[] values)
			return TrySetValues(values);

		if (value is int number)
		{
			// A value of 40000 fails here, and false is returned without touching the current
			// value.
			if (number >= short.MinValue && number <= short.MaxValue)
			{
				SetValue(new short[] { (short)number });
				return true;
			}
		}

		return false;
	}

	public override Cloneable Clone() => new SignedShortValue(this);

	private bool TrySetValues(int[] values)
	{
		// The whole array is checked before anything is written, so [1, 40000] is rejected as a
		// whole rather than stored in part.
		if (Array.FindIndex(values, value => value < short.MinValue || value > short.MaxValue) > -1)
			return false;

		short[] shorts = new short[values.Length];
		for (int i = 0; i < values.Length; i++)
		{
			int value = values[i];
			shorts[i] = (short)value;
		}

		SetValue(shorts);
		return true;
	}
}
