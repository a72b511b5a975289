/*
 * A mutable holder for a level and two flags. ToString fills a resource format string using the
 * invariant culture, so the level prints with the same decimal separator whatever the current
 * culture is.
 */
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
	public void SetLevel(double value)
	{
		level = value;
	}
	public bool GetEnabled()
	{
		return enabled;
	}
	public void SetEnabled(bool value)
	{
		enabled = value;
	}
	public bool GetHidden()
	{
		return hidden;
	}
	public void SetHidden(bool value)
	{
		hidden = value;
	}
	public override string ToString()
	{
		return string.Format(CultureInfo.InvariantCulture, ResourceStrings.ResolveString(1898336128), GetLevel(), GetEnabled(), GetHidden());
	}
}
