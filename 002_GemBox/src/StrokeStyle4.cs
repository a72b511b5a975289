/// <summary>
/// Describes how the ends of lines are joined when the line being drawn has this object
/// as an attribute.
/// </summary>
internal enum StrokeStyle4 {

	/// <summary>
	/// Values are implicit from 0, so Polygon is the default and reordering renumbers members.
	/// </summary>
	Polygon,

	Joined,

	Butt,

	Square,

	Round
}
