/// <summary>
/// Holds a size, a ratio and an enabled flag in plain mutable fields with no validation. They start
/// at 0, 0.0 and false.
/// </summary>
internal sealed class NumberingSettings
{
	private int size;

	private double ratio;
	private bool isEnabled;

	public NumberingSettings()
	{
	}

	public int GetSize()
	{
		return size;
	}

	public void SetSize(int value)
	{
		size = value;
	}

	public double GetRatio()
	{
		return ratio;
	}

	public void SetRatio(double value)
	{
		ratio = value;
	}

	public bool GetIsEnabled()
	{
		return isEnabled;
	}

	public void SetIsEnabled(bool value)
	{
		isEnabled = value;
	}
}
