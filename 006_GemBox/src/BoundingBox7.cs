/// <summary>
/// Builds an axis-aligned box around 3D points and maps a point to a flat cell index in a grid of
/// divisions cubed cells over that box. Call Expand for every point before ComputeIndex, because
/// ComputeIndex scales each coordinate by the extent found so far.
/// </summary>
internal sealed class BoundingBox7
{
	double maxX;
	double minX;
	double maxY;
	double minY;
	double maxZ;
	double minZ;

	/// <summary>
	/// Minimums start at double.MaxValue, so the first point always lowers them. Maximums start at
	/// 0.0, so a set made only of negative coordinates keeps a maximum of 0.
	/// </summary>
	public BoundingBox7()
	{
		SetMaxX(0.0);
		SetMinX(double.MaxValue);
		SetMaxY(0.0);
		SetMinY(double.MaxValue);
		SetMaxZ(0.0);
		SetMinZ(double.MaxValue);
	}

	public double GetMaxX()
	{
		return maxX;
	}

	public void SetMaxX(double value)
	{
		maxX = value;
	}

	public double GetMinX()
	{
		return minX;
	}

	public void SetMinX(double value)
	{
		minX = value;
	}

	public double GetMaxY()
	{
		return maxY;
	}

	public void SetMaxY(double value)
	{
		maxY = value;
	}

	public double GetMinY()
	{
		return minY;
	}

	public void SetMinY(double value)
	{
		minY = value;
	}

	public double GetMaxZ()
	{
		return maxZ;
	}

	public void SetMaxZ(double value)
	{
		maxZ = value;
	}

	public double GetMinZ()
	{
		return minZ;
	}

	public void SetMinZ(double value)
	{
		minZ = value;
	}

	public void Expand(SpatialPoint point)
	{
        if (GetMaxX() < point.twc())
        {
            this.SetMaxX(point.twc());
        }
        if (this.GetMinX() > point.twc())
        {
            this.SetMinX(point.twc());
        }
        if (this.GetMaxY() < point.twe())
        {
            this.SetMaxY(point.twe());
        }
        if (this.GetMinY() > point.twe())
        {
            this.SetMinY(point.twe());
        }
        if (this.GetMaxZ() < point.twg())
        {
            this.SetMaxZ(point.twg());
        }
        if (this.GetMinZ() > point.twg())
        {
            this.SetMinZ(point.twg());
        }
	}

	public int ComputeIndex(SpatialPoint point, int divisions)
	{
		int x = ComputeCell(this.GetMinX(), this.GetMaxX(), point.twc(), divisions);
		int y = ComputeCell(this.GetMinY(), this.GetMaxY(), point.twe(), divisions);
		int z = ComputeCell(this.GetMinZ(), this.GetMaxZ(), point.twg(), divisions);
		// Flattens the three cells in row-major order with z varying fastest. For example, with
		// divisions 4 and cells x=1, y=2, z=3, the index is 1*16 + 2*4 + 3 = 27, inside 0..63.
		return x * divisions * divisions + y * divisions + z;
	}

	/// <summary>
	/// Subtracting 1e-6 from divisions keeps a value equal to max in the last cell instead of one
	/// past it. For example, with min 0, max 10, value 10 and divisions 4, (4 - 1e-6) * 10 / 10
	/// truncates to 3.
	/// </summary>
	static int ComputeCell(double min, double max, double value, int divisions)
	{
		double range = max - min;
		if (range > 0.0)
		{
			double offset = value - min;
			return (int)((divisions - 1.0E-06) * offset / range);
		}
		// An axis with no positive extent puts every point in cell 0, which also avoids dividing
		// by zero.
		return 0;
	}
}
