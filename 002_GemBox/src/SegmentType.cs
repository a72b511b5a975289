/// <summary>
/// Specifies the type of a point in a <see cref="T:System.Drawing.Drawing2D.GraphicsPath"/>
/// object.
/// </summary>
internal enum SegmentType : byte {

	/// <summary>
	/// Stored as a byte; Line is 0, CubicBezier 1 and Segment 2.
	/// </summary>
	Line,

	CubicBezier,

	Segment
}
