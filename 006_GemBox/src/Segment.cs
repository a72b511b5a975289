/*
 * Abstract base whose Equals treats two segments as equal when both carry the same CurveType,
 * after a null check and a reference shortcut.
 */
using System;
using System.Diagnostics;

internal abstract class Segment : IEquatable<Segment>
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly CurveType curveType;

	protected Segment(CurveType curveType)
	{
		this.curveType = curveType;
	}

	public CurveType GetKey()
	{
		return curveType;
	}

	public virtual bool Equals(Segment other)
	{
		if (other == null)
		{
			return false;
		}
		if (this == other)
		{
			return true;
		}
		return GetKey() == other.GetKey();
	}
}
