/*
 * Read-only view over a ClipRegion that exposes its edges and size and derives half sizes, center
 * and shorter side from them; for left 10, width 40 and height 30, center X is 30 and the shorter
 * side is 30.
 */
using System;

internal sealed class RectangleInfo
{
	private readonly ClipRegion region;

	public RectangleInfo(ClipRegion region)
	{
		this.region = region;
	}

	public double GetLeft()
	{
		return region.GetLeft();
	}

	public double GetTop()
	{
		return region.GetTop();
	}

	public double GetRight()
	{
		return region.GetRight();
	}

	public double GetBottom()
	{
		return region.GetBottom();
	}

	public double GetWidth()
	{
		return region.GetWidth();
	}

	public double GetHeight()
	{
		return region.GetHeight();
	}

	public double GetHalfWidth()
	{
		return GetWidth() / 2d;
	}

	public double GetHalfHeight()
	{
		return GetHeight() / 2d;
	}

	public double GetCenterX()
	{
		return GetLeft() + GetHalfWidth();
	}

	public double GetCenterY()
	{
		return GetTop() + GetHalfHeight();
	}

	public double GetMinSide()
	{
		return Math.Min(GetWidth(), GetHeight());
	}
}
