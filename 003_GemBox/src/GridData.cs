/// <summary>
/// Holds a header part and a two-dimensional float array; both stay null until they are set.
/// </summary>
internal sealed class GridData : GridBase
{
	private PartItem header;

	private float[,] values;

	public GridData()
	{
	}

	public PartItem GetHeader()
	{
		return header;
	}

	public void SetHeader(PartItem a)
	{
		header = a;
	}

	public float[,] GetValues()
	{
		return values;
	}

	public void SetValues(float[,] a)
	{
		values = a;
	}
}
