/*
 * Stores a rectangle as left, top, width and height, and tracks two flags. Changing left or top
 * sets the bounds flag, and changing width or height sets the size flag. The constructor starts
 * both flags false, and no public member clears them, so a flag stays set once raised. A setter
 * marks its flag even when the new value equals the old one.
 */
using System.Runtime.CompilerServices;
using static System.FormattableString;

internal sealed class LayoutRect
{
	private int left;

	private int top;

	private int width;

	private int height;

	private bool boundsChanged;

	private bool sizeChanged;

public LayoutRect(int left, int top, int width, int height)
	{
		this.left = left;
		this.top = top;
		this.width = width;
		this.height = height;

		SetBoundsChanged(false);
		SetSizeChanged(false);
	}

	public int Left()
	{
		return left;
	}

	public void SetLeft(int value)
	{
		left = value;
		SetBoundsChanged(true);
	}

	public int Top()
	{
		return top;
	}

	public void SetTop(int value)
	{
		top = value;
		SetBoundsChanged(true);
	}

	public int Width()
	{
		return width;
	}

	public void SetWidth(int value)
	{
		width = value;
		SetSizeChanged(true);
	}

	public int Height()
	{
		return height;
	}

	public void SetHeight(int value)
	{
		height = value;
		SetSizeChanged(true);
	}

	public bool BoundsChanged()
	{
		return boundsChanged;
	}

	private void SetBoundsChanged(bool value)
	{
		boundsChanged = value;
	}

	public bool SizeChanged()
	{
		return sizeChanged;
	}

	private void SetSizeChanged(bool value)
	{
		sizeChanged = value;
	}

	/// <summary>
	/// Formats with the invariant culture, listing left, top, width, height and then the two flags,
	/// under its own labels.
	/// </summary>
	private string ToDebugString()
	{
		return Invariant($"Brightness: {Left()}, Contrast: {Top()}, ColorType: {Width()}, Saturation: {Height()}, IsBrightnessOrContrastChanged: {BoundsChanged()}, IsColorTypeOrSaturationChanged: {SizeChanged()}");
	}
}
