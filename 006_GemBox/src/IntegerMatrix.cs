/*
 * Stores an integer image as a flat int array laid out as Stride runs of Height values, where run
 * i starts at Offset + i * Padding. Both constructors produce a packed layout with Offset 0 and
 * Padding equal to Height.
 */
using System.Runtime.CompilerServices;

internal sealed class IntegerMatrix : ImageHeaderBase
{
	public int[] Values;

	public IntegerMatrix()
	{
	}

	public IntegerMatrix(int depth, int width, int height, int stride)
	{
		Depth = depth;
		Width = width;
		Height = height;
		Stride = stride;
		Offset = 0;
		Padding = height;
		Values = new int[height * stride];
	}

	public IntegerMatrix(IntegerMatrix source)
	{
		Depth = source.Depth;
		Width = source.Width;
		Height = source.Height;
		Stride = source.Stride;
		Offset = 0;
		Padding = Height;
		Values = new int[Height * Stride];
		// Repacks the source into that layout. For example, with source Offset 5, Padding 10,
		// Height 4 and Stride 3, the runs start at 5, 15 and 25 and land at 0, 4 and 8.
		for (int i = 0; i < Stride; i++)
		{
			System.Array.Copy(source.Values, source.Offset + i * source.Padding, Values, i * Padding, Height);
		}
	}

	[SpecialName]
	public override int GetColorType()
	{
		return 3;
	}

	[SpecialName]
	public override object GetRawData()
	{
		return Values;
	}

	[SpecialName]
	public override void SetRawData(object value)
	{
		Values = (int[])value;
	}

	public int[] GetValues()
	{
		return Values;
	}

	public void SetValues(int[] value)
	{
		Values = value;
	}

	public override string ToString()
	{
		string text = base.ToString();
		if (Values != null)
		{
			text = text + ResourceStrings.GetString(-1865202366) + Values.Length + ResourceStrings.GetString(-1865248166);
		}
		return text;
	}
}
