/*
 * Holds an optional ColorModel that may be null. Clone returns a new instance carrying the same
 * value, null included.
 */
using System;

internal sealed class OptionalValue : CloneableBase
{
	private Nullable<ColorModel> value;

	public OptionalValue()
	{
	}

	private OptionalValue(OptionalValue source)
	{
		this.SetValue(source.GetValue());
	}

	public Nullable<ColorModel> GetValue()
	{
		return this.value;
	}

	public void SetValue(Nullable<ColorModel> value)
	{
		this.value = value;
	}

	public CloneableBase Clone()
	{
		return new OptionalValue(this);
	}
}
