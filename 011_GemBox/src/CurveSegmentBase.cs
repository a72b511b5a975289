/*
 * Base for curve segments that solve points against a Bezier patch through a shading patch built
 * from the start and end ranges.
 */
using System;
using System.Runtime.CompilerServices;

internal abstract class CurveSegmentBase : CurveBase
{
	private readonly BezierPatch patch;
	private readonly HitContext context;
	private ShadingPatch shading;

	protected CurveSegmentBase(DecodeRange start, DecodeRange end, in BezierPatch patch, HitContext context) : base(start.Min, end.Min, start.Max, end.Max) {
		this.patch = patch;
		this.context = context;
		shading = new ShadingPatch(start, end, DecodeRange.Default, DecodeRange.Default);
	}

	protected Boolean TrySolve(Double x, Double y, out Double resultX, out Double resultY) {
		return shading.Evaluate(x, y, in patch, context, 0, out resultX, out resultY);
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	protected static Double Blend(Double u, Double v, Double uComplement, Double vComplement, Double p00, Double p01, Double p11, Double p10) {
		return vComplement * (uComplement * p00 + u * p10) + v * (uComplement * p01 + u * p11);
	}
}
