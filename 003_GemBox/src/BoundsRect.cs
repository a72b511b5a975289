/// <summary>
/// An integer rectangle that records whether its position or size changed after construction.
/// Setting X or Y marks the position dirty, even when the value is the same. Setting width or
/// height marks the size dirty. The constructor starts both flags false, and no method clears them
/// afterwards, so once set they stay set.
/// </summary>
internal sealed class BoundsRect
{
	private int x;

	private int y;

	private int width;

	private int height;

	private bool positionDirty;

	private bool sizeDirty;

	public BoundsRect(int x, int y, int width, int height)
	{
		this.x = x;
		this.y = y;
		this.width = width;
		this.height = height;
		SetPositionDirty(value: false);
		SetSizeDirty(value: false);
	}

	public int GetX()
	{
		return x;
	}

	public void SetX(int value)
	{
		x = value;
		SetPositionDirty(value: true);
	}

	public int GetY()
	{
		return y;
	}

	public void SetY(int value)
	{
		y = value;
		SetPositionDirty(value: true);
	}

	public int GetWidth()
	{
		return width;
	}

	public void SetWidth(int value)
	{
		width = value;
		SetSizeDirty(value: true);
	}

	public int GetHeight()
	{
		return height;
	}

	public void SetHeight(int value)
	{
		height = value;
		SetSizeDirty(value: true);
	}

	public bool IsPositionDirty()
	{
		return positionDirty;
	}

	private void SetPositionDirty(bool value)
	{
		positionDirty = value;
	}

	public bool IsSizeDirty()
	{
		return sizeDirty;
	}

	private void SetSizeDirty(bool value)
	{
		sizeDirty = value;
	}
}
