/*
 * Holds optional horizontal and vertical DPI plus an optional color profile. Unset values stay
 * null and are reported as 75 by the getters.
 */
using System;

internal sealed class QualitySettings : CloneableBase
{
	private int? xDpi;
	private int? yDpi;
	private ColorProfile? profile;

	public QualitySettings()
	{
	}

	private QualitySettings(QualitySettings other)
	{
		SetProfile(other.Profile());
		xDpi = other.xDpi;
		yDpi = other.yDpi;
	}

	internal int XDpi() => xDpi.GetValueOrDefault(75);

	internal void SetXDpi(int value) => xDpi = value;

	internal int YDpi() => yDpi.GetValueOrDefault(75);

	internal void SetYDpi(int value) => yDpi = value;

	/// <summary>
	/// With x = 150 and y = 300, this returns 300. If only the vertical DPI is set, the result is
	/// still 75, because the horizontal value is tested first.
	/// </summary>
	public int Resolution()
	{
		if (!xDpi.HasValue)
			return 75;

		int x = xDpi.Value;
		if (!yDpi.HasValue)
			return x;

		int y = yDpi.Value;
		return Math.Max(x, y);
	}

	public void SetResolution(int value)
	{
		SetXDpi(value);
		SetYDpi(value);
	}

	public ColorProfile? Profile() => profile;

	public void SetProfile(ColorProfile? value) => profile = value;

	/// <summary>
	/// The copy keeps the DPI fields as nullable, so unset values stay unset in the clone.
	/// </summary>
	public CloneableBase Clone() => new QualitySettings(this);
}
