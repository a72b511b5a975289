/*
 * Codec parameters for the CurveSet strategy that hold an array of curve sets. Equality compares
 * the base parameters first, then the arrays element by element.
 */
using System;
using System.Diagnostics;

internal sealed class CurveSetGroup : CodecParameters, IEquatable<CurveSetGroup?>
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly CurveSet[] curveSets;

	public CurveSetGroup(CurveSet[] curveGroups)
		: base(CompressionStrategy.CurveSet, (curveGroups != null) ? curveGroups.Length : 1, (curveGroups != null) ? curveGroups.Length : 1)
	{
		curveSets = curveGroups ?? throw new ArgumentNullException(StringResources.GetString(1104305712));
	}

	public CurveSet[] GetCurveSets()
	{
		// Returns the stored array itself, so changes to its elements change this object's
		// equality.
		return curveSets;
	}

	public override bool Equals(CodecParameters? other)
	{
		// SequenceEqual is order-sensitive. The same curve sets in a different order compare
		// unequal.
		if (base.Equals(other) && other is CurveSetGroup group && GetCurveSets().AsSpan().SequenceEqual(group.GetCurveSets()))
		{
			return true;
		}
		return false;
	}

	public bool Equals(CurveSetGroup? other)
	{
		return Equals((CodecParameters?)other);
	}
}
