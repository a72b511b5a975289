/*
 * Tests whether a point lies inside a triangular mesh element and returns its barycentric weights.
 * The base class receives the triangle's bounding box, taken from the min and max of the three
 * vertices. The fast path uses scaled cross products. Only points within the 1E-15 tolerance of an
 * edge fall back to the exact side test in IsInside, which accepts either vertex winding.
 */
using System;
using System.Runtime.CompilerServices;

internal abstract class BarycentricTriangle : MeshElement
{
	private readonly double scale;
	private readonly double x0;
	private readonly double y0;
	private readonly double x1;
	private readonly double y1;
	private readonly double x2;
	private readonly double y2;
	private readonly double edge0Dx;
	private readonly double edge1Dx;
	private readonly double edge2Dx;
	private readonly double edge0Dy;
	private readonly double edge1Dy;
	private readonly double edge2Dy;

	protected BarycentricTriangle(double scale, double x0, double y0, double x1, double y1, double x2, double y2, double edge0Dx, double edge2Dx, double edge0Dy, double edge2Dy) : base(Math.Min(Math.Min(x0, x1), x2), Math.Min(Math.Min(y0, y1), y2), Math.Max(Math.Max(x0, x1), x2), Math.Max(Math.Max(y0, y1), y2))
	{
		this.scale = scale;
		this.x0 = x0;
		this.y0 = y0;
		this.x1 = x1;
		this.y1 = y1;
		this.x2 = x2;
		this.y2 = y2;
		this.edge0Dx = edge0Dx;
		this.edge1Dx = x2 - x1;
		this.edge2Dx = edge2Dx;
		this.edge0Dy = edge0Dy;
		this.edge1Dy = y2 - y1;
		this.edge2Dy = edge2Dy;
	}

	/// <summary>
	/// u and v are scale times the doubled signed areas of the sub-triangles opposite vertices 0
	/// and 1, and w is taken as 1 - u - v, so scale must be the reciprocal of the triangle's
	/// doubled signed area. Example: for (0,0),(1,0),(0,1) with scale 1 and the point (0.25,0.25),
	/// u = 0.75*0.75 - 0.25*0.25 = 0.5, v = 0.0625 + 0.1875 = 0.25 and w = 0.25. When the point is
	/// rejected early, the weights not yet computed are NaN.
	/// </summary>
	protected bool TryGetBarycentric(double x, double y, out double u, out double v, out double w)
	{
		u = this.scale * ((this.x1 - x) * (this.y2 - y) - (this.x2 - x) * (this.y1 - y));
		if (u < -1E-15)
		{
			v = (w = double.NaN);
			return false;
		}
		v = this.scale * ((this.x2 - x) * (this.y0 - y) - (this.x0 - x) * (this.y2 - y));
		if (v < -1E-15)
		{
			w = double.NaN;
			return false;
		}
		w = 1.0 - u - v;
		return w >= -1E-15 && ((u >= 1E-15 && v >= 1E-15 && w >= 1E-15) || this.IsInside(x, y));
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	protected static double Dot(double a, double b, double c, double d, double e, double f)
	{
		return a * d + b * e + c * f;
	}

	/// <summary>
	/// Each side value is the cross product of an edge vector with the vector from that edge's
	/// start vertex to the point. A zero counts as inside, so a point lying on an edge is accepted.
	/// </summary>
	private bool IsInside(double x, double y)
	{
		double side0 = this.edge0Dx * (y - this.y0) - this.edge0Dy * (x - this.x0);
		double side1 = this.edge1Dx * (y - this.y1) - this.edge1Dy * (x - this.x1);
		double side2 = this.edge2Dx * (y - this.y2) - this.edge2Dy * (x - this.x2);
		return (side0 >= 0.0 && side1 >= 0.0 && side2 >= 0.0) || (side0 <= 0.0 && side1 <= 0.0 && side2 <= 0.0);
	}
}
