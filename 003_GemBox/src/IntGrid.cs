/// <summary>
/// Grid of ints stored row by row in Values. The base fields hold the x, y, width and height given,
/// plus the index where row 0 starts (ahfd) and the distance between rows (ahfe).
/// </summary>
internal sealed class IntGrid : LayoutResult
{
	public int[] Values;

	public IntGrid()
	{
	}

	public IntGrid(int x, int y, int width, int height)
	{
		ahez = x;
		ahfa = y;
		ahfb = width;
		ahfc = height;
		ahfd = 0;
		ahfe = width;
		Values = new int[width * height];
	}

	/// <summary>
	/// Copies a possibly strided source into a compact array: row i is read from source.ahfd + i ×
	/// source.ahfe and written to i × width. With width 3, offset 5 and stride 10, rows come from 5
	/// and 15 and land at 0 and 3.
	/// </summary>
	public IntGrid(IntGrid source)
	{
		ahez = source.ahez;
		ahfa = source.ahfa;
		ahfb = source.ahfb;
		ahfc = source.ahfc;
		ahfd = 0;
		ahfe = ahfb;
		Values = new int[ahfb * ahfc];
		for (int i = 0; i < ahfc; i++)
		{
			global::System.Array.Copy(source.Values, source.ahfd + i * source.ahfe, Values, i * ahfe, ahfb);
		}
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override int Rank()
	{
		return 3;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override object Data()
	{
		return Values;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override void Data(object value)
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

	public override string ToString()
	{
		string text = base.ToString();
		if (Values != null)
		{
			text = text + StringTable.GetLabel(-535661284) + Values.Length + StringTable.GetLabel(-535617722);
		}
		return text;
	}
}
