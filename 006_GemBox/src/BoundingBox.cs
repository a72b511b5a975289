using System.Diagnostics;

/// <summary>
/// Represents a bounding rectangle.
/// </summary>
internal struct BoundingBox
{
	/// <summary>
	/// The minumum X coordinate of the bounds.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public double MinX;

	/// <summary>
	/// The minumum Y coordinate of the bounds.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public double MinY;

	/// <summary>
	/// The maximum X coordinate of the bounds.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public double MaxX;

	/// <summary>
	/// The maximum Y coordinate of the bounds.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public double MaxY;

	/// <summary>
	/// Initializes a new instance of the <see cref="BoundingBox"/> structure.
	/// </summary>
	/// <param name="minX">The minimum X coordinate of the bounds.</param>
	/// <param name="minY">The minimum Y coordinate of the bounds.</param>
	/// <param name="maxX">The maximum X coordinate of the bounds.</param>
	/// <param name="maxY">The maximum Y coordinate of the bounds.</param>
	public BoundingBox(double minX, double minY, double maxX, double maxY)
	{
		this.MinX = minX;
		this.MinY = minY;
		this.MaxX = maxX;
		this.MaxY = maxY;
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="BoundingBox"/> structure.
	/// </summary>
	/// <param name="value">A <see cref="BoundingBox"/> structure to be used as a source of the values to prepopulate this structure with.</param>
	public BoundingBox(BoundingBox value)
	{
		this.MinX = value.MinX;
		this.MinY = value.MinY;
		this.MaxX = value.MaxX;
		this.MaxY = value.MaxY;
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="BoundingBox"/> structure.
	/// </summary>
	/// <param name="smallest"><b>true</b> if all the values are set to zero; <b>false</b> if all the values are set to highest value possible.</param>
	public BoundingBox(bool smallest)
	{
		// With false the box is inverted (Min at MaxValue, Max at MinValue). IsEmpty is then true
		// and Width is negative until real extents are set.
		if (smallest)
		{
			this.MinX = this.MinY = this.MaxX = this.MaxY = 0d;
		}
		else
		{
			this.MinX = this.MinY = double.MaxValue;
			this.MaxX = this.MaxY = double.MinValue;
		}
	}

	/// <summary>
	/// Gets the width of the bounds.
	/// </summary>
	public readonly double Width()
	{
		return this.MaxX - this.MinX;
	}

	/// <summary>
	/// MinX stays fixed and MaxX moves. A negative value makes the box empty.
	/// </summary>
	public void SetWidth(double value)
	{
		MaxX = MinX + value;
	}

	/// <summary>
	/// Gets the height of the bounds.
	/// </summary>
	public readonly double Height()
	{
		return this.MaxY - this.MinY;
	}

	public void SetHeight(double value)
	{
		MaxY = MinY + value;
	}

	/// <summary>
	/// Gets a value indicating whether the bounds are empty.
	/// </summary>
	public readonly bool IsEmpty()
	{
		// A box with zero width or height counts as empty, including the one from new
		// BoundingBox(true).
		return this.MaxY <= this.MinY || this.MaxX <= this.MinX;
	}

	/// <summary>
	/// Gets a value indicating the center of the bounds.
	/// </summary>
	public readonly PointValue Center()
	{
		return new PointValue((this.MinX + this.MaxX) / 2d, (this.MinY + this.MaxY) / 2d, 0L);
	}

	/// <summary>
	/// Returns a value indicating whether the specified position is contained within the current bounds.
	/// </summary>
	/// <param name="p">A <see cref="PointValue" /> instance.</param>
	public readonly bool ContainsPoint(PointValue p)
	{
		// The test is strict, so a point on an edge is not contained. ContainsBox, by contrast,
		// accepts shared edges.
		return p.x > this.MinX && p.x < this.MaxX && p.y > this.MinY && p.y < this.MaxY;
	}

	/// <summary>
	/// Returns a value indicating whether the specified bounds are contained within the current bounds.
	/// </summary>
	/// <param name="b">A <see cref="BoundingBox" /> instance.</param>
	public readonly bool ContainsBox(BoundingBox b)
	{
		return b.MinX >= this.MinX && b.MaxX <= this.MaxX && b.MinY >= this.MinY && b.MaxY <= this.MaxY;
	}

	/// <summary>
	/// Edges that only touch do not count. For [0,2] and [2,4], max 2 &lt; min 2 is false.
	/// </summary>
	public readonly bool Intersects(BoundingBox b)
	{
		return System.Math.Max(MinX, b.MinX) < System.Math.Min(MaxX, b.MaxX) &&
			System.Math.Max(MinY, b.MinY) < System.Math.Min(MaxY, b.MaxY);
	}

	/// <summary>
	/// Returns a value indicating the points of the bounds.
	/// </summary>
	public readonly ShapeGeometry ToPolygon()
	{
		// Corners go MinX/MinY, MaxX/MinY, MaxX/MaxY, MinX/MaxY, one loop around the box.
		return new ShapeGeometry(4) { new PointValue(this.MinX, this.MinY, 0L), new PointValue(this.MaxX, this.MinY, 0L), new PointValue(this.MaxX, this.MaxY, 0L), new PointValue(this.MinX, this.MaxY, 0L) };
	}
}
