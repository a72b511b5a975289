/// <summary>
/// Mutable holder for a resampling mode, a snap-to-grid flag and three integers. Width, height and
/// margin start at 256, 350 and 8; the mode and the flag start at their type defaults. Every setter
/// stores its value as given, with no range checks.
/// </summary>
internal sealed class ViewOptions
{
	private ResamplingMode target;
	private bool snapToGrid;
	private int width = 256;
	private int height = 350;
	private int margin = 8;

	public ViewOptions() { }

	public ResamplingMode GetTarget()
	{
		return target;
	}

	public void SetTarget(ResamplingMode value)
	{
		target = value;
	}

	public int GetWidth()
	{
		return width;
	}

	public void SetWidth(int value)
	{
		width = value;
	}

	public bool GetSnapToGrid()
	{
		return snapToGrid;
	}

	public void SetSnapToGrid(bool value)
	{
		snapToGrid = value;
	}

	public int GetHeight()
	{
		return height;
	}

	public void SetHeight(int value)
	{
		height = value;
	}

	public int GetMargin()
	{
		return margin;
	}

	public void SetMargin(int value)
	{
		margin = value;
	}
}
