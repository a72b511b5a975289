/// <summary>
/// Holds a name and a low and a high integer, set in the constructor and only read afterwards.
/// </summary>
internal sealed class LabelInfo3
{
	private string name;

	private int low;

	private int high;

	public LabelInfo3(string name, int low, int high)
	{
		this.name = name;
		this.low = low;
		this.high = high;
	}

	public string GetName()
	{
		return name;
	}

	public int GetLow()
	{
		return low;
	}

	public int GetHigh()
	{
		return high;
	}
}
