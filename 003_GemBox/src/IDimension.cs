/// <summary>
/// Mutable holder of image output settings: a frame optimization flag, optional horizontal and
/// vertical DPI overrides, horizontal and vertical DPI values, quality, dithering and transparency
/// preservation. Each value is set through its own setter and read back unchanged, with no range
/// checks, so quality or DPI may be zero or negative. DpiX, DpiY and Dither are read through
/// properties and the rest through getter methods. The override values stay null until they are
/// set.
/// </summary>
internal class IDimension : IImageOptions {
	private bool optimizeFrames;

	private double? dpiXOverride;

	private double? dpiYOverride;

	private double
		dpiX;

	private double dpiY;

	private int quality;

	private bool dither;

	private bool preserveTransparency;

	public IDimension()
	{
	}

	[System.Runtime.CompilerServices.SpecialName]
	public bool GetOptimizeFrames()
	{
		return optimizeFrames;
	}

	public void SetOptimizeFrames(bool value)
	{
		optimizeFrames = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public double? GetDpiXOverride()
	{
		return dpiXOverride;
	}

	public void SetDpiXOverride(double? value)
	{
		dpiXOverride = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public double? GetDpiYOverride()
	{
		return dpiYOverride;
	}

	public void SetDpiYOverride(double? value)
	{
		dpiYOverride = value;
	}

	public double DpiX
	{
		get
		{
			{
				return dpiX;
			}
		}
	}

	public void SetDpiX(double value)
	{
		dpiX = value;
	}

	public double DpiY
	{
		get
		{
			{
				return dpiY;
			}
		}
	}

	public void SetDpiY(double value)
	{
		dpiY = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public int GetQuality()
	{
		return quality;
	}

	public void SetQuality(int value)
	{
		quality = value;
	}

	public bool Dither
	{
		get
		{
			{
				return dither;
			}
		}
	}

	public void SetDither(bool value)
	{
		dither = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public bool GetPreserveTransparency()
	{
		return preserveTransparency;
	}

	public void SetPreserveTransparency(bool value)
	{
		preserveTransparency = value;
	}
}
