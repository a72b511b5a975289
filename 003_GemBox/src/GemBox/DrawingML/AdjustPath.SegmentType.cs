/*
 * Defines the segment kinds and the packing that stores a kind and a closed flag together in one
 * byte.
 */
using System.Diagnostics;

namespace GemBox.DrawingML;

partial class AdjustPath
{
	#region Static

	#region Fields

	/// <summary>
	/// Points stored per kind, indexed by kind value; slot 0 is unused.
	/// </summary>
	[ DebuggerBrowsable( DebuggerBrowsableState.Never ) ]
	static readonly int[] segmentParameterCount = { 0, 1, 1, 2, 3, 2 };

	#endregion

	#endregion

	#region Nested Classes

	public enum SegmentType : byte
	{
		Figure = 1,
		Line = 2,
		QuadraticBezier = 3,
		Bezier = 4,
		Arc = 5,
	}

	[ DebuggerBrowsable( DebuggerBrowsableState.Never ) ]
	const SegmentType
		SegmentTypeMask = (SegmentType) 0xF,
		IsClosedFlag = (SegmentType) 0x80;

	#endregion
}
