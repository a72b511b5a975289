/// <summary>
/// Tracks color bounds. The names are swapped in practice: "min" fields grow to the largest value
/// seen and "max" fields shrink to the smallest.
/// </summary>
internal sealed class ColorBounds
{
	private const double Epsilon = 0.000001d;

	private double minX;
	private double maxX;
	private double minY;
	private double maxY;
	private double minZ;
	private double maxZ;

	/// <summary>
	/// The starting values 0 and MaxValue let the first points set both bounds.
	/// </summary>
	public ColorBounds()
	{
		SetMinX( 0 );
		SetMaxX( double.MaxValue );
		SetMinY( 0 );
		SetMaxY( double.MaxValue );
		SetMinZ( 0 );
		SetMaxZ( double.MaxValue );
	}

	/// <summary>Gets the accumulated max of the X coordinate.</summary>
	public double GetMinX() { return minX; }
	public void SetMinX( double value ) { minX = value; }

	/// <summary>Gets the accumulated min of the X coordinate.</summary>
	public double GetMaxX() { return maxX; }
	public void SetMaxX( double value ) { maxX = value; }

	/// <summary>Gets the accumulated max of the Y coordinate.</summary>
	public double GetMinY() { return minY; }
	public void SetMinY( double value ) { minY = value; }

	/// <summary>Gets the accumulated min of the Y coordinate.</summary>
	public double GetMaxY() { return maxY; }
	public void SetMaxY( double value ) { maxY = value; }

	/// <summary>Gets the accumulated max of the Z coordinate.</summary>
	public double GetMinZ() { return minZ; }
	public void SetMinZ( double value ) { minZ = value; }

	/// <summary>Gets the accumulated min of the Z coordinate.</summary>
	public double GetMaxZ() { return maxZ; }
	public void SetMaxZ( double value ) { maxZ = value; }

	/// <summary>Aggregates min and max for each coordinate.</summary>
	public void Include( ColorPoint value )
	{
		if( GetMinX() < value.GetX() )
			SetMinX( value.GetX() );
		if( GetMaxX() > value.GetX() )
			SetMaxX( value.GetX() );

		if( GetMinY() < value.GetY() )
			SetMinY( value.GetY() );
		if( GetMaxY() > value.GetY() )
			SetMaxY( value.GetY() );

		if( GetMinZ() < value.GetZ() )
			SetMinZ( value.GetZ() );
		if( GetMaxZ() > value.GetZ() )
			SetMaxZ( value.GetZ() );
	}

	/// <summary>
	/// Combines three per-axis bins into one index: (x * d + y) * d + z, giving a range of 0 to d³
	/// - 1.
	/// </summary>
	public int GetBinIndex( ColorPoint value, int dimension )
	{
		return (Scale( GetMaxX(), GetMinX(), value.GetX(), dimension )* dimension + Scale( GetMaxY(), GetMinY(), value.GetY(), dimension )) * dimension + Scale( GetMaxZ(), GetMinZ(), value.GetZ(), dimension );
	}

	private static int Scale( double max, double min, double value, int dimension )
	{
		// Here dif is the largest value minus the smallest. If it is zero or less, everything goes
		// in bin 0.
		double dif = min - max;
		if( dif > 0 )
		{
			double newValue = value - max;
			// Subtracting epsilon keeps the largest value inside bin d - 1; for example with d =
			// 4, value - smallest = dif gives 3.
			return (int)( ( dimension - Epsilon ) * newValue / dif );
		}
		return 0;
	}
}
