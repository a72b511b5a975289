/*
 * Holds an immutable record of one interval: its two bounds, depth, rule, children and leaf and
 * final flags. The constructor also stores two boundary links and a layout marker.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;

#nullable enable

internal partial struct IntervalState
{
	#region Fields

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public readonly double LowerBound;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public readonly double UpperBound;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public readonly int Depth;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public readonly blu Rule;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public readonly ReadOnlyCollection<jin> Children;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public readonly bool IsLeaf;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public readonly bool IsFinal;

	#endregion
	#region Constructors

	public IntervalState(BoundaryLink lowerLink, BoundaryLink upperLink, double lowerBound, double upperBound, int depth, blu rule, IList<jin> children, bool isLeaf, LayoutMarker marker, bool isFinal)
	{
		mhs = lowerLink;
		mht = upperLink;
		LowerBound = lowerBound;
		UpperBound = upperBound;
		Depth = depth;
		Rule = rule;
		// Copying into an array first means later changes to the caller's list never show through;
		// a null list throws.
		Children = new ReadOnlyCollection<jin>(children.ToArray());
		IsLeaf = isLeaf;
		mib = marker;
		IsFinal = isFinal;
	}

	#endregion
}
