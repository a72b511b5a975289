using System.Globalization;

internal sealed class PaintState
{
	private double level;
	private bool enabled;
	private bool hidden;
	public PaintState()
	{
	}
	public double GetLevel()
	{
		return level;
	}
	public void SetLevel(double a)
	{
		level = a;
	}
	public bool GetEnabled()
	{
		return enabled;
	}
	public void SetEnabled(bool a)
	{
		enabled = a;
	}
	public bool GetHidden()
	{
		return hidden;
	}
	public void SetHidden(bool a)
	{
		hidden = a;
	}
	public override string ToString()
	{
		return string.Format(CultureInfo.InvariantCulture, ResourceStrings.ResolveString(1898336128), GetLevel(), GetEnabled(), GetHidden());
	}
}
