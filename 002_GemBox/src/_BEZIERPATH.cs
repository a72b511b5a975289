/// <summary>
/// Holds the sixteen control points of a bicubic Bézier patch, which Evaluate maps from a (t, u)
/// parameter pair to a point. Subdivide cuts out a smaller patch by de Casteljau splits of each
/// cubic, first along t and then along u. TryIntersect passes the patch to a CubicBezierSolver once
/// it tests flat or index reaches a limit. Flatness compares every non-corner control point with
/// where it would sit on a bilinear patch through the four corners.
/// </summary>
internal readonly struct PatchGeometry {
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	public readonly Vector2D ControlPoint00;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	public readonly Vector2D ControlPoint01;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	public readonly Vector2D ControlPoint02;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	public readonly Vector2D ControlPoint03;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	public readonly Vector2D ControlPoint10;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	public readonly Vector2D ControlPoint11;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	public readonly Vector2D ControlPoint12;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	public readonly Vector2D ControlPoint13;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	public readonly Vector2D ControlPoint20;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	public readonly Vector2D ControlPoint21;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	public readonly Vector2D ControlPoint22;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	public readonly Vector2D ControlPoint23;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	public readonly Vector2D ControlPoint30;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	public readonly Vector2D ControlPoint31;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	public readonly Vector2D ControlPoint32;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	public readonly Vector2D ControlPoint33;

	/// <summary>
	/// Arguments fill the grid row by row: p1 to p4 become ControlPoint00 to ControlPoint03, p5 to
	/// p8 the 1x row, and so on up to pG for ControlPoint33.
	/// </summary>
	public PatchGeometry(
		Vector2D p1, Vector2D p2, Vector2D p3, Vector2D p4,
		Vector2D p5, Vector2D p6, Vector2D p7, Vector2D p8,
		Vector2D p9, Vector2D pA, Vector2D pB, Vector2D pC,
		Vector2D pD, Vector2D pE, Vector2D pF, Vector2D pG) {
		this.ControlPoint00 = p1; this.ControlPoint01 = p2; this.ControlPoint02 = p3; this.ControlPoint03 = p4;
		this.ControlPoint10 = p5; this.ControlPoint11 = p6; this.ControlPoint12 = p7; this.ControlPoint13 = p8;
		this.ControlPoint20 = p9; this.ControlPoint21 = pA; this.ControlPoint22 = pB; this.ControlPoint23 = pC;
		this.ControlPoint30 = pD; this.ControlPoint31 = pE; this.ControlPoint32 = pF; this.ControlPoint33 = pG;
	}

	/// <summary>
	/// Sums each control point times the cubic Bernstein weight of t for its first digit and of u
	/// for its second; each set of four weights adds up to 1. At t = 0.5 the t weights are 0.125,
	/// 0.375, 0.375 and 0.125, and at t = u = 0 the result is exactly ControlPoint00.
	/// </summary>
	public Vector2D Evaluate(double t, double u) {
		double v = 1D - t;
		double w = 1D - u;
		double vv = v * v;
		double ww = w * w;
		double tt = t * t;
		double uu = u * u;

		double bt0 = vv * v, bt1 = 3D * t * vv, bt2 = 3D * tt * v, bt3 = tt * t;
		double bu0 = ww * w, bu1 = 3D * u * ww, bu2 = 3D * uu * w, bu3 = uu * u;

		return bt0 * bu0 * this.ControlPoint00 + bt0 * bu1 * this.ControlPoint01 + bt0 * bu2 * this.ControlPoint02 + bt0 * bu3 * this.ControlPoint03
			+ bt1 * bu0 * this.ControlPoint10 + bt1 * bu1 * this.ControlPoint11 + bt1 * bu2 * this.ControlPoint12 + bt1 * bu3 * this.ControlPoint13
			+ bt2 * bu0 * this.ControlPoint20 + bt2 * bu1 * this.ControlPoint21 + bt2 * bu2 * this.ControlPoint22 + bt2 * bu3 * this.ControlPoint23
			+ bt3 * bu0 * this.ControlPoint30 + bt3 * bu1 * this.ControlPoint31 + bt3 * bu2 * this.ControlPoint32 + bt3 * bu3 * this.ControlPoint33;
	}

	/// <summary>
	/// Builds the patch covering only the t range index1 and the u range index2. Each column of
	/// four points with the same second digit is first cut to the t range, then each resulting row
	/// is cut to the u range. Cutting in the other order would give the same patch.
	/// </summary>
	public PatchGeometry Subdivide(ColorConstants index1, ColorConstants index2) {
		System.Span<Vector2D> point1 = stackalloc Vector2D[4], point2 = stackalloc Vector2D[4];
		System.Span<Vector2D> point3 = stackalloc Vector2D[4], point4 = stackalloc Vector2D[4];

		SubdivideCurve(this.ControlPoint00, this.ControlPoint10, this.ControlPoint20, this.ControlPoint30, index1, out point1[0], out point2[0], out point3[0], out point4[0]);
		SubdivideCurve(this.ControlPoint01, this.ControlPoint11, this.ControlPoint21, this.ControlPoint31, index1, out point1[1], out point2[1], out point3[1], out point4[1]);
		SubdivideCurve(this.ControlPoint02, this.ControlPoint12, this.ControlPoint22, this.ControlPoint32, index1, out point1[2], out point2[2], out point3[2], out point4[2]);
		SubdivideCurve(this.ControlPoint03, this.ControlPoint13, this.ControlPoint23, this.ControlPoint33, index1, out point1[3], out point2[3], out point3[3], out point4[3]);

		// Inputs are copied into value parameters before any out write, so results can go back
		// into the same span slots.
		SubdivideCurve(point1[0], point1[1], point1[2], point1[3], index2, out point1[0], out point1[1], out point1[2], out point1[3]);
		SubdivideCurve(point2[0], point2[1], point2[2], point2[3], index2, out point2[0], out point2[1], out point2[2], out point2[3]);
		SubdivideCurve(point3[0], point3[1], point3[2], point3[3], index2, out point3[0], out point3[1], out point3[2], out point3[3]);
		SubdivideCurve(point4[0], point4[1], point4[2], point4[3], index2, out point4[0], out point4[1], out point4[2], out point4[3]);

		return new PatchGeometry(
			point1[0], point1[1], point1[2], point1[3],
			point2[0], point2[1], point2[2], point2[3],
			point3[0], point3[1], point3[2], point3[3],
			point4[0], point4[1], point4[2], point4[3]);
	}

	/// <summary>
	/// Extracts the piece of one cubic from time.isd to time.ise. The first split at isd keeps the
	/// right piece (r1, s5, s1, p4), and the second split keeps the left part of that piece up to
	/// where ise falls. For isd 0.25 and ise 0.75 the second split is at 0.5 / 0.75 = 2/3.
	/// </summary>
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
	private static void SubdivideCurve(
		Vector2D p1, Vector2D p2, Vector2D p3, Vector2D p4, ColorConstants time,
		out Vector2D r1, out Vector2D r2, out Vector2D r3, out Vector2D r4) {
		Vector2D s1, s2, s3, s4, s5;
		SplitCurve(p1, p2, p3, p4, time.isd, out s2, out s3, out s1, out s4, out s5, out r1);
		SplitCurve(r1, s5, s1, p4, (time.ise - time.isd) / (1D - time.isd), out r2, out s4, out s3, out r3, out s2, out r4);
	}

	/// <summary>
	/// Performs one de Casteljau step: p1, r11, r41, r52 form the left piece and r52, r51, r31, p4
	/// the right one, with r52 the curve's point at time.
	/// </summary>
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
	private static void SplitCurve(Vector2D p1, Vector2D p2, Vector2D p3, Vector2D p4, double time,
		out Vector2D r11, out Vector2D r21, out Vector2D r31, out Vector2D r41, out Vector2D r51, out Vector2D r52) {
		r11 = Vector2D.Lerp(p1, p2, time); r21 = Vector2D.Lerp(p2, p3, time);
		r31 = Vector2D.Lerp(p3, p4, time); r41 = Vector2D.Lerp(r11, r21, time);
		r51 = Vector2D.Lerp(r21, r31, time); r52 = Vector2D.Lerp(r41, r51, time);
	}

	/// <summary>
	/// range1 is built from the smallest and largest control-point X and range2 from the smallest
	/// and largest Y. When GetBounds returns true, both get ColorConstants.isc instead and the
	/// method returns true.
	/// </summary>
	public bool GetParameterRanges(out ColorConstants range1, out ColorConstants range2) {
		double temp1, temp2, temp3, temp4;
		if (this.GetBounds(out temp1, out temp2, out temp3, out temp4)) {
			range2 = range1 = ColorConstants.isc;
			return true;
		}

		range1 = new ColorConstants(temp1, temp3, true);
		range2 = new ColorConstants(temp2, temp4, true);
		return false;
	}

	/// <summary>
	/// Grows an axis-aligned box of the control points from point 0. A Bézier patch lies in the
	/// convex hull of its control points, so the box contains the whole patch; ax and ay are the
	/// minima, bx and by the maxima.
	/// </summary>
	private bool GetBounds(out double ax, out double ay, out double bx, out double by) {
		double xx, yy;
		System.Span<Vector2D> points = stackalloc Vector2D[16];
		this.CopyControlPoints(points);

		var point = points[0];
		xx = point.X; yy = point.Y;
		bx = ax = xx;
		@by = ay = yy;

		for (int i = 1; i < points.Length; i++) {
			point = points[i];
			xx = point.X;
			yy = point.Y;
			if (xx < ax) ax = xx;
			if (xx > bx) bx = xx;
			if (yy < ay) ay = yy;
			if (yy > @by) @by = yy;
		}

		return ax > bx && ay > @by;
	}

	private void CopyControlPoints(System.Span<Vector2D> points) {
		points[0] = this.ControlPoint00; points[1] = this.ControlPoint01;
		points[2] = this.ControlPoint02; points[3] = this.ControlPoint03;

		points[4] = this.ControlPoint10; points[5] = this.ControlPoint11;
		points[6] = this.ControlPoint12; points[7] = this.ControlPoint13;

		points[8] = this.ControlPoint20; points[9] = this.ControlPoint21;
		points[10] = this.ControlPoint22; points[11] = this.ControlPoint23;

		points[12] = this.ControlPoint30; points[13] = this.ControlPoint31;
		points[14] = this.ControlPoint32; points[15] = this.ControlPoint33;
	}

	/// <summary>
	/// Once index reaches settings.ahfm, or IsFlat passes with settings.ahfn, a CubicBezierSolver
	/// for this patch goes into the slot settings.ahfq.pzz returns by reference, which also sets
	/// spline. Otherwise spline is -1 and nothing is stored.
	/// </summary>
	public bool TryIntersect(PatchParameters settings, int index, out int spline) {
		if (index >= settings.ahfm || this.IsFlat(settings.ahfn)) {
			settings.ahfq.pzz(out spline) = new CubicBezierSolver(in this);
			return true;
		} else {
			spline = -1;
			return false;
		}
	}

	/// <summary>
	/// Each edge curve must keep its inner points near the points one and two thirds along its
	/// chord. The squared distance may be at most the chord's squared length times flatness. For a
	/// chord from (0,0) to (3,0) and flatness 0.01 the limit is 0.09, so ControlPoint10 must lie
	/// within 0.3 of (1,0). The first failed test returns false.
	/// </summary>
	private bool IsFlat(double flatness) {
		Vector2D a1, a2, b1, b2, c1, c2, d1, d2;
		var delta = this.ControlPoint10 - (a1 = (2D * this.ControlPoint00 + this.ControlPoint30) / 3D);
		double distance1 = delta.LengthSquared();
		delta = this.ControlPoint30 - this.ControlPoint00;
		double tolerance1;
		// A zero-length edge gives a tolerance of zero, so its inner points must match the corners
		// exactly.
		if (distance1 <= (tolerance1 = delta.LengthSquared() * flatness)) {
			delta = this.ControlPoint20 - (a2 = (this.ControlPoint00 + 2D * this.ControlPoint30) / 3D);
			if (delta.LengthSquared() <= tolerance1) {
				delta = this.ControlPoint01 - (b1 = (2D * this.ControlPoint00 + this.ControlPoint03) / 3D);
				double distance2 = delta.LengthSquared();
				delta = this.ControlPoint03 - this.ControlPoint00;
				double tolerance2;
				if (distance2 <= (tolerance2 = delta.LengthSquared() * flatness)) {
					delta = this.ControlPoint02 - (b2 = (this.ControlPoint00 + 2D * this.ControlPoint03) / 3D);
					if (delta.LengthSquared() <= tolerance2) {
						delta = this.ControlPoint13 - (c1 = (2D * this.ControlPoint03 + this.ControlPoint33) / 3D);
						double distance3 = delta.LengthSquared();
						delta = this.ControlPoint33 - this.ControlPoint03;
						double tolerance3;
						if (distance3 <= (tolerance3 = delta.LengthSquared() * flatness)) {
							delta = this.ControlPoint23 - (c2 = (this.ControlPoint03 + 2D * this.ControlPoint33) / 3D);
							if (delta.LengthSquared() <= tolerance3) {
								delta = this.ControlPoint31 - (d1 = (2D * this.ControlPoint30 + this.ControlPoint33) / 3D);
								double distance4 = delta.LengthSquared();
								delta = this.ControlPoint33 - this.ControlPoint30;
								double tolerance4;
								if (distance4 <= (tolerance4 = delta.LengthSquared() * flatness)) {
									delta = this.ControlPoint32 - (d2 = (this.ControlPoint30 + 2D * this.ControlPoint33) / 3D);
									if (delta.LengthSquared() <= tolerance4) {
										// Interior points are checked against thirds between the
										// edge third-points, which is where they would sit on a
										// bilinear patch through the corners. Each uses the
										// shorter of the two chords crossing it, so ControlPoint11
										// is limited by the b1 to d1 and a1 to c1 chords.
										delta = this.ControlPoint11 - (2D * b1 + d1) / 3D;
										double distance5 = delta.LengthSquared();
										delta = d1 - b1;
										double length1 = delta.LengthSquared();
										delta = c1 - a1;
										double length2;
										if (distance5 <= System.Math.Min(length1, length2 = delta.LengthSquared()) * flatness) {
											delta = this.ControlPoint21 - (b1 + 2D * d1) / 3D;
											double distance6 = delta.LengthSquared();
											delta = c2 - a2;
											double length3;
											if (distance6 <= System.Math.Min(length1, length3 = delta.LengthSquared()) * flatness) {
												delta = this.ControlPoint12 - (2D * b2 + d2) / 3D;
												double distance7 = delta.LengthSquared();
												delta = d2 - b2;
												double length4;
												if (distance7 <= System.Math.Min(length4 = delta.LengthSquared(), length2) * flatness) {
													delta = this.ControlPoint22 - (b2 + 2D * d2) / 3D;
													return delta.LengthSquared() <= System.Math.Min(length4, length3) * flatness;
												}
											}
										}
									}
								}
							}
						}
					}
				}
			}
		}

		return false;
	}

	/// <summary>
	/// Runs the same tests as IsFlat, but all edge points share one tolerance from the shortest
	/// edge and all interior points one from the shortest inner chord. For the same non-negative
	/// flatness no limit exceeds IsFlat's, so a patch that passes here also passes IsFlat.
	/// </summary>
	private bool IsFlatStrict(double flatness) {
		Vector2D a1, a2, b1, b2, c1, c2, d1, d2;
		var delta = this.ControlPoint10 - (a1 = (2D * this.ControlPoint00 + this.ControlPoint30) / 3D);
		double distance1 = delta.LengthSquared();
		delta = this.ControlPoint30 - this.ControlPoint00;
		double edge1 = delta.LengthSquared();
		delta = this.ControlPoint03 - this.ControlPoint00;
		double edge2 = System.Math.Min(edge1, delta.LengthSquared());
		delta = this.ControlPoint33 - this.ControlPoint03;
		double edge3 = delta.LengthSquared();
		delta = this.ControlPoint33 - this.ControlPoint30;
		double tolerance;
		if (distance1 <= (tolerance = System.Math.Min(edge2, System.Math.Min(edge3, delta.LengthSquared())) * flatness)) {
			delta = this.ControlPoint20 - (a2 = (this.ControlPoint00 + 2D * this.ControlPoint30) / 3D);
			if (delta.LengthSquared() <= tolerance) {
				delta = this.ControlPoint01 - (b1 = (2D * this.ControlPoint00 + this.ControlPoint03) / 3D);
				if (delta.LengthSquared() <= tolerance) {
					delta = this.ControlPoint02 - (b2 = (this.ControlPoint00 + 2D * this.ControlPoint03) / 3D);
					if (delta.LengthSquared() <= tolerance) {
						delta = this.ControlPoint13 - (c1 = (2D * this.ControlPoint03 + this.ControlPoint33) / 3D);
						if (delta.LengthSquared() <= tolerance) {
							delta = this.ControlPoint23 - (c2 = (this.ControlPoint03 + 2D * this.ControlPoint33) / 3D);
							if (delta.LengthSquared() <= tolerance) {
								delta = this.ControlPoint31 - (d1 = (2D * this.ControlPoint30 + this.ControlPoint33) / 3D);
								if (delta.LengthSquared() <= tolerance) {
									delta = this.ControlPoint32 - (d2 = (this.ControlPoint30 + 2D * this.ControlPoint33) / 3D);
									if (delta.LengthSquared() <= tolerance) {
										delta = this.ControlPoint11 - (2D * b1 + d1) / 3D;
										double distance2 = delta.LengthSquared();
										delta = d1 - b1;
										double inner1 = delta.LengthSquared();
										delta = c1 - a1;
										double inner2 = System.Math.Min(inner1, delta.LengthSquared());
										delta = d2 - b2;
										double inner3 = delta.LengthSquared();
										delta = c2 - a2;
										double innerTolerance;
										if (distance2 <= (innerTolerance = System.Math.Min(inner2, System.Math.Min(inner3, delta.LengthSquared())) * flatness)) {
											delta = this.ControlPoint21 - (b1 + 2D * d1) / 3D;
											if (delta.LengthSquared() <= innerTolerance) {
												delta = this.ControlPoint12 - (2D * b2 + d2) / 3D;
												if (delta.LengthSquared() <= innerTolerance) {
													delta = this.ControlPoint22 - (b2 + 2D * d2) / 3D;
													return delta.LengthSquared() <= innerTolerance;
												}
											}
										}
									}
								}
							}
						}
					}
				}
			}
		}

		return false;
	}
}
