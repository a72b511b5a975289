/*
 * Maps a 2-D point to output values. A subclass first turns the point into a parameter t; the
 * value that the range derives from t is then passed through a one-input transform. Parameters
 * below 0 or above 1 are filled only when the matching extension flag is set, and those edge
 * outputs are computed once per instance and then reused.
 */
using System;

#nullable enable

internal abstract class BoundedFiller : ComparisonState
{
	private readonly ComponentKind range;
	private readonly ColorTransform transform;
	protected readonly bool extendsBelow;
	protected readonly bool extendsAbove;

	private double[]? belowValues, aboveValues;
	private bool belowResult, aboveResult;

	public BoundedFiller(Background bounds, ColorTransform transform, bool extendsBelow, bool extendsAbove)
	{
		// The range is built from the bounds' two values and supplies the fixed edge inputs btve
		// and btvf as well as the in-range mapping btvl.
		this.range = new ComponentKind(bounds.bkrr(), bounds.bkrs(), true);
		this.transform = transform;
		this.extendsBelow = extendsBelow;
		this.extendsAbove = extendsAbove;
	}

	protected abstract bool TryComputeBound(double x, double y, out double t);

	public sealed override bool __n9dffe95083a0a9854ea91e2b(double x, double y, Span<double> result)
	{
		if (TryComputeBound(x, y, out var u))
		{
			if (u < 0)
			{
				if (extendsBelow)
				{
					if (belowValues is null)
					{
						belowValues = new double[result.Length];
						// The cache is sized from the first caller's span; a later call with a
						// shorter span makes CopyTo throw.
						belowResult = EvaluateAt(range.btve, belowValues);
					}

					belowValues.CopyTo(result);
					return belowResult;
				}
			}
			else if (u > 1)
			{
				if (extendsAbove)
				{
					if (aboveValues is null)
					{
						aboveValues = new double[result.Length];
						aboveResult = EvaluateAt(range.btvf, aboveValues);
					}

					aboveValues.CopyTo(result);
					return aboveResult;
				}
			}
			else
			{
				// This in-range case is evaluated fresh on every call, because only the two edge
				// cases are cached.
				return EvaluateAt(range.btvl(u), result);
			}

		}

		// Reached when no parameter could be computed, or when t lies outside 0 to 1 and that side
		// does not extend.
		return false;
	}

	private bool EvaluateAt(double a, Span<double> b)
	{
		Span<double> p = stackalloc double[1];
		p[0] = a;
		// A true return from the transform counts as failure here, which is why the result is
		// inverted.
		if (transform.__n21ef6cd03a01e725ded4a15c(p, b, out _))
		{
			return false;
		}

		return true;
	}
}
