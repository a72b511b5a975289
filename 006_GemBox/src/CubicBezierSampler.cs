/*
 * Computes one sample at a point. When bkqr and arom both accept (x, y), arom supplies u and v,
 * and CurveSampler.aron combines u, v, their complements and the four stored values into one
 * number. That one-element span is then mapped into output by transform.
 */
using System;

internal sealed class CubicBezierSampler : CurveSampler
{
	private readonly double value0;

	private readonly double value1;

	private readonly double value2;

	private readonly double value3;

	private readonly ColorTransform transform;

	public CubicBezierSampler(ComponentKind firstPoint, ComponentKind lastPoint, in BezierPatch rotationCenter, ComponentTable effectExtent, double fixedRotationAngle, double x1, double y1, double x2, ColorTransform r)
		: base(firstPoint, lastPoint, in rotationCenter, effectExtent)
	{
		value0 = fixedRotationAngle;
		value1 = x1;
		value2 = y1;
		value3 = x2;
		transform = r;
	}

	public override bool __n9dffe95083a0a9854ea91e2b(double x, double y, Span<double> output)
	{
		if (bkqr(x, y) && arom(x, y, out var u, out var v))
		{
			Span<double> span = stackalloc double[1];
			span[0] = CurveSampler.aron(u, v, 1.0 - u, 1.0 - v, value0, value1, value2, value3);
			Exception ex;
			// Returns true only when the transform call returns false. If either check fails, it
			// returns false without touching output.
			return !transform.__n21ef6cd03a01e725ded4a15c(span, output, out ex);
		}
		return false;
	}
}
