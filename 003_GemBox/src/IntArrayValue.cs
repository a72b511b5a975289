/// <summary>
/// Wraps an int array as a value of kind 3. GetValue, SetValue and the typed accessors all share
/// the Values field, and SetValue casts its argument, so a non-null value that is not an int[]
/// throws.
/// </summary>
internal sealed class IntArrayValue : AffineMatrix2
{
	public int[] Values;

	[System.Runtime.CompilerServices.SpecialName]
	public override int ValueKind()
	{
		return 3;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override object GetValue()
	{
		return Values;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override void SetValue(object value)
	{
		Values = (int[])value;
	}

	public int[] GetValues()
	{
		return Values;
	}

	public void SetValues(int[] values)
	{
		Values = values;
	}
}
