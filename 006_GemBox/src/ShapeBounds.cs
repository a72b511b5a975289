using System;

/// <summary>
/// Wraps a Bounds value and exposes its edges and size through the Bounds accessors. Derived values
/// are recomputed on each call: CenterX is Left plus half of Width, so Left 10 and Width 40 give
/// 30. MinDimension returns the smaller of Width and Height.
/// </summary>
internal sealed class ShapeBounds
{
	private readonly Bounds addresses;

	public ShapeBounds(Bounds addresses)
	{
		this.addresses = addresses;
	}

	public double Left()
	{
		return addresses.baii();
	}

	public double Top()
	{
		return addresses.baij();
	}

	public double Right()
	{
		return addresses.baik();
	}

	public double Bottom()
	{
		return addresses.bail();
	}

	public double Width()
	{
		return addresses.bahy();
	}

	public double Height()
	{
		return addresses.baia();
	}

	public double HalfWidth()
	{
		return Width() / 2;
	}

	public double HalfHeight()
	{
		return Height() / 2;
	}

	public double CenterX()
	{
		return Left() + HalfWidth();
	}

	public double CenterY()
	{
		return Top() + HalfHeight();
	}

	public double MinDimension()
	{
		return Math.Min(Width(), Height());
	}
}
